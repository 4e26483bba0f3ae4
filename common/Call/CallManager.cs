using System;
using System.Collections;
using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// The calls of this extension: sends the call requests to the PBX and reports its call events.
    /// </summary>
    public class CallManager
    {
        private readonly Controller.Controller controller;
        private readonly Hashtable callList = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Creates the manager.
        /// </summary>
        public CallManager(Controller.Controller controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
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
        /// Calls the number.
        /// </summary>
        public void MakeCall(string number)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Answers the call; an empty id means this extension's current call.
        /// </summary>
        public void AnswerCall(string callId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Hangs up the call; an empty id means this extension's current call.
        /// </summary>
        public void HangUpCall(string callId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Holds the call.
        /// </summary>
        public void HoldCall(string callId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Retrieves the held call.
        /// </summary>
        public void RetrieveCall(string callId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Parks the call.
        /// </summary>
        public void ParkCall(string callId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Asks the user for a destination and redirects the call there.
        /// </summary>
        public void RedirectCall(string callId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Transfers the call to the destination.
        /// </summary>
        public void TransferCall(string callId, string destination)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sends the call to this extension's voicemail.
        /// </summary>
        public void TransferToVM(string callId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Starts or stops recording the call into the voicemail box.
        /// </summary>
        public void RecordToVM(string callId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens the memo of the call.
        /// </summary>
        public void WriteMemo(string callId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Picks up the call parked last, else parks this extension's talking call.
        /// </summary>
        public void ParkRetrieve()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens the window listing this run's calls.
        /// </summary>
        public void ShowCallHistoryWindow()
        {
            throw new NotImplementedException();
        }
    }
}
