using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// The calls of this extension: sends the call requests to the PBX and reports its call events.
    /// </summary>
    public class CallManager
    {
        /// <summary>
        /// The buttons each call status offers; a status not listed offers none.
        /// </summary>
        private static readonly Dictionary<string, CallControlButtonType[]> buttonTable = new Dictionary<string, CallControlButtonType[]>
        {
            { "IncomingRinging", new[] { CallControlButtonType.Status, CallControlButtonType.Answer, CallControlButtonType.Redirect, CallControlButtonType.TransferToVm } },
            { "Recall", new[] { CallControlButtonType.Status, CallControlButtonType.Answer, CallControlButtonType.HangUp, CallControlButtonType.Redirect, CallControlButtonType.TransferToVm } },
            { "OutgoingRinging", new[] { CallControlButtonType.Status, CallControlButtonType.HangUp } },
            { "Talking", new[] { CallControlButtonType.Status, CallControlButtonType.HangUp, CallControlButtonType.Transfer, CallControlButtonType.HoldCall,
                CallControlButtonType.Park, CallControlButtonType.VideoMail, CallControlButtonType.TransferToVm, CallControlButtonType.Memo } },
            { "Hold", new[] { CallControlButtonType.Status, CallControlButtonType.HangUp, CallControlButtonType.RetrieveCall, CallControlButtonType.Transfer,
                CallControlButtonType.Park, CallControlButtonType.Memo } },
            { "Conferenced", new[] { CallControlButtonType.Status, CallControlButtonType.HangUp, CallControlButtonType.Memo } }
        };

        private readonly Controller.Controller controller;
        private readonly Hashtable callList = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Guards records and history.
        /// </summary>
        private readonly object sync = new object();

        /// <summary>
        /// The history entries of the active calls by call id.
        /// </summary>
        private readonly Dictionary<string, CallRecord> records = new Dictionary<string, CallRecord>();

        /// <summary>
        /// This run's calls, newest first.
        /// </summary>
        private readonly List<CallRecord> history = new List<CallRecord>();

        private CallHistoryForm historyForm;

        /// <summary>
        /// Creates the manager and listens to the connection.
        /// </summary>
        public CallManager(Controller.Controller controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            DataConnectorManager.Instance.LineReceived += this.OnLineReceived;
            DataConnectorManager.Instance.ConnectionClosed += this.OnConnectionClosed;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Raised for every call event of the server, on the connection's thread.
        /// </summary>
        public event CallControlDelegateEventHandler CallControlCommandReceived;

        /// <summary>
        /// Raised when the list of active calls changed, on the connection's thread.
        /// </summary>
        public event CallAvailabilityEventHandler CallAvailabiltyUpdated;

        /// <summary>
        /// The calls not yet idle: call id to CallControlInfo.
        /// </summary>
        public Hashtable CallList
        {
            get { return this.callList; }
        }

        /// <summary>
        /// True while a call is not idle.
        /// </summary>
        public bool HasActiveCalls
        {
            get { return this.callList.Count > 0; }
        }

        /// <summary>
        /// Stops listening to the connection.
        /// </summary>
        public void Deinitialize()
        {
            DataConnectorManager.Instance.LineReceived -= this.OnLineReceived;
            DataConnectorManager.Instance.ConnectionClosed -= this.OnConnectionClosed;
        }

        /// <summary>
        /// Calls the number, an Outlook number or typed text: only digits, '+', '*' and '#' are dialled.
        /// </summary>
        public void MakeCall(string number)
        {
            this.SendWithNumber("MAKECALL", null, number);
        }

        /// <summary>
        /// Answers the call; an empty id means this extension's current call.
        /// </summary>
        public void AnswerCall(string callId)
        {
            DataConnectorManager.Instance.Send("ANSWER", callId ?? string.Empty);
        }

        /// <summary>
        /// Hangs up the call; an empty id means this extension's current call.
        /// </summary>
        public void HangUpCall(string callId)
        {
            DataConnectorManager.Instance.Send("HANGUP", callId ?? string.Empty);
        }

        /// <summary>
        /// Holds the call.
        /// </summary>
        public void HoldCall(string callId)
        {
            DataConnectorManager.Instance.Send("HOLD", callId ?? string.Empty);
        }

        /// <summary>
        /// Retrieves the held call.
        /// </summary>
        public void RetrieveCall(string callId)
        {
            DataConnectorManager.Instance.Send("RETRIEVE", callId ?? string.Empty);
        }

        /// <summary>
        /// Parks the call.
        /// </summary>
        public void ParkCall(string callId)
        {
            DataConnectorManager.Instance.Send("PARK", callId ?? string.Empty);
        }

        /// <summary>
        /// Asks the user for a destination in a dialog and redirects the call there. Call on the UI thread.
        /// </summary>
        public void RedirectCall(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            CallLanguage language = OILanguageController.GetInstance.Call;
            using (CallInputForm form = new CallInputForm(language.RedirectCall, language.RedirectTo, string.Empty, false))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.SendWithNumber("REDIRECT", callId, form.Value);
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Transfers the call to the destination; a destination without digits does nothing.
        /// </summary>
        public void TransferCall(string callId, string destination)
        {
            this.SendWithNumber("TRANSFER", callId, destination);
        }

        /// <summary>
        /// Sends the call to this extension's voicemail.
        /// </summary>
        public void TransferToVM(string callId)
        {
            DataConnectorManager.Instance.Send("TRANSFERVM", callId ?? string.Empty);
        }

        /// <summary>
        /// Starts or stops recording the call into the voicemail box.
        /// </summary>
        public void RecordToVM(string callId)
        {
            DataConnectorManager.Instance.Send("RECORDVM", callId ?? string.Empty);
        }

        /// <summary>
        /// Opens the memo of the call (an empty id: the newest active call) in a dialog. Call on the UI thread.
        /// </summary>
        public void WriteMemo(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            CallRecord record;
            lock (this.sync)
            {
                record = string.IsNullOrEmpty(callId)
                    ? this.history.FirstOrDefault(entry => this.records.ContainsValue(entry))
                    : (this.records.ContainsKey(callId) ? this.records[callId] : null);
            }
            if (record != null)
            {
                using (CallInputForm form = new CallInputForm(OILanguageController.GetInstance.Call.WriteMemo, record.Number, record.Memo, true))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        record.Memo = form.Value;
                        if (this.historyForm != null && !this.historyForm.IsDisposed)
                        {
                            this.historyForm.SetRows(this.HistoryRows());
                        }
                    }
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Picks up the call parked last, else parks this extension's talking call.
        /// </summary>
        public void ParkRetrieve()
        {
            DataConnectorManager.Instance.Send("PARKRETRIEVE");
        }

        /// <summary>
        /// Opens (or brings to the front, refreshed) the window listing this run's calls. Call on the UI thread.
        /// </summary>
        public void ShowCallHistoryWindow()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (this.historyForm == null || this.historyForm.IsDisposed)
            {
                this.historyForm = new CallHistoryForm();
            }
            this.historyForm.SetRows(this.HistoryRows());
            this.historyForm.Show();
            this.historyForm.Activate();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Sends the request with the call id (none when null) and the number reduced to the
        /// characters a phone dials; nothing when no such character is left.
        /// </summary>
        private void SendWithNumber(string request, string callId, string number)
        {
            string dialled = new string((number ?? string.Empty).Where(c => char.IsDigit(c) || c == '+' || c == '*' || c == '#').ToArray());
            if (dialled.Length > 0)
            {
                if (callId == null)
                {
                    DataConnectorManager.Instance.Send(request, dialled);
                }
                else
                {
                    DataConnectorManager.Instance.Send(request, callId, dialled);
                }
            }
        }

        /// <summary>
        /// The history as rows of time, direction, number, contact name and memo.
        /// </summary>
        private List<string[]> HistoryRows()
        {
            CallLanguage language = OILanguageController.GetInstance.Call;
            IOutlookContactManager contacts = this.controller.AddIn.OutlookContactManager;
            List<CallRecord> entries;
            lock (this.sync)
            {
                entries = new List<CallRecord>(this.history);
            }
            return entries.Select(entry =>
            {
                IContactContextMenu contact = (contacts == null) ? null : contacts.GetAllOutlookContactInfoByNumber(entry.Number).FirstOrDefault();
                return new[]
                {
                    entry.Time.ToString("yyyy-MM-dd HH:mm:ss"), entry.Incoming ? language.Incoming : language.Outgoing, entry.Number,
                    (contact == null) ? string.Empty : contact.Name, entry.Memo
                };
            }).ToList();
        }

        /// <summary>
        /// CALL id status number flags oldid updates a call; ERROR is logged.
        /// </summary>
        private void OnLineReceived(string[] fields)
        {
            if (fields[0] == "CALL" && fields.Length > 2)
            {
                this.Update(fields[1], fields[2], Field(fields, 3), Field(fields, 4) == "recording", Field(fields, 5));
            }
            else if (fields[0] == "ERROR")
            {
                ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(), string.Join(" ", fields));
            }
        }

        /// <summary>
        /// The server went away: every active call ends.
        /// </summary>
        private void OnConnectionClosed()
        {
            foreach (CallControlInfo info in this.callList.Values.Cast<CallControlInfo>().ToList())
            {
                this.Update(info.CallId, "Idle", info.CallerNumber, false, string.Empty);
            }
        }

        /// <summary>
        /// Applies one call event: keeps CallList and the history, raises the events, opens the
        /// caller's card for a new ringing call and ends it when the call goes idle.
        /// </summary>
        private void Update(string callId, string status, string number, bool recording, string oldCallId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            CallControlInfo info = new CallControlInfo
            {
                CallId = callId,
                OldCallId = oldCallId,
                CallStatus = status,
                CallerNumber = number,
                IsRecording = recording,
                CallControlButton = Buttons(status, recording)
            };
            bool idle = status == "Idle";
            bool listChanged = false;
            bool showUi = false;
            bool endUi = false;
            bool answered = false;
            lock (this.sync)
            {
                CallRecord record;
                if (oldCallId.Length > 0 && this.records.TryGetValue(oldCallId, out record))
                {
                    info.IsCallIdChanged = true;
                    this.records.Remove(oldCallId);
                    this.callList.Remove(oldCallId);
                    this.records[callId] = record;
                    listChanged = true;
                    showUi = record.HasUi;
                }
                else if (!this.records.TryGetValue(callId, out record) && !idle)
                {
                    record = new CallRecord { Time = DateTime.Now, Incoming = status != "OutgoingRinging", Number = number };
                    this.records[callId] = record;
                    this.history.Insert(0, record);
                    listChanged = true;
                    showUi = record.HasUi = status == "IncomingRinging";
                }

                if (record != null)
                {
                    record.Answered |= status == "Talking" || status == "Hold" || status == "Conferenced";
                    if (idle)
                    {
                        this.records.Remove(callId);
                        this.callList.Remove(callId);
                        listChanged = true;
                        endUi = record.HasUi;
                        answered = record.Answered;
                    }
                    else
                    {
                        this.callList[callId] = info;
                    }
                }
            }

            CallControlDelegateEventHandler received = this.CallControlCommandReceived;
            if (received != null)
            {
                received(info);
            }
            CallAvailabilityEventHandler updated = this.CallAvailabiltyUpdated;
            if (listChanged && updated != null)
            {
                updated();
            }
            if (showUi)
            {
                this.OnUiThread(callUi => callUi.InitializeCallUi(info.IsCallIdChanged ? info : (this.callList[callId] as CallControlInfo ?? info)));
            }
            if (endUi)
            {
                this.OnUiThread(callUi => callUi.DeinitializeCallUi(info, answered));
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Runs the work with the add-in's call UI manager on Outlook's UI thread.
        /// </summary>
        private void OnUiThread(Action<ICallUiManager> work)
        {
            this.controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    ICallUiManager callUiManager = this.controller.AddIn.CallUiManager;
                    if (callUiManager != null)
                    {
                        work(callUiManager);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
                }
            }));
        }

        /// <summary>
        /// The button table of a status: each button it offers, shown and usable; recording
        /// turns Record into Stop Recording.
        /// </summary>
        private static Dictionary<CallControlButtonType, CallControlButtonState> Buttons(string status, bool recording)
        {
            CallControlButtonType[] shown;
            if (!buttonTable.TryGetValue(status, out shown))
            {
                shown = new CallControlButtonType[0];
            }
            return shown.ToDictionary(
                button => (recording && button == CallControlButtonType.VideoMail) ? CallControlButtonType.StopVideoMail : button,
                button => new CallControlButtonState(true, true));
        }

        private static string Field(string[] fields, int index)
        {
            return (fields.Length > index) ? fields[index] : string.Empty;
        }

        /// <summary>
        /// One call of this run as the history shows it.
        /// </summary>
        private class CallRecord
        {
            public DateTime Time;
            public bool Incoming;
            public string Number;
            public string Memo = string.Empty;
            public bool Answered;
            public bool HasUi;
        }
    }
}
