using System;
using System.Collections.Generic;
using System.Linq;
using Lorvolin.CA.OutlookIntegrationCommon.Features.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// The contact cards opened for calls, keyed by call id, and the lookups on them. Used on the
    /// UI thread only.
    /// </summary>
    public abstract class AbstractCallUiManager : ICallUiManager
    {
        private readonly Dictionary<string, CallUi> callUiList = new Dictionary<string, CallUi>();

        /// <summary>
        /// The call UIs by call id.
        /// </summary>
        protected Dictionary<string, CallUi> CallUiList
        {
            get { return this.callUiList; }
        }

        /// <summary>
        /// Prepares the manager.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Releases the manager.
        /// </summary>
        public abstract void Deinitialize();

        /// <summary>
        /// Opens the caller's card for a new ringing call.
        /// </summary>
        public abstract void InitializeCallUi(CallControlInfo callControlInfo);

        /// <summary>
        /// Ends the card of a call that went idle.
        /// </summary>
        public abstract void DeinitializeCallUi(CallControlInfo callControlInfo, bool callAnswered);

        /// <summary>
        /// The name shown for the call's card, or empty.
        /// </summary>
        public abstract string GetCallUiName(CallControlInfo callControlInfo);

        /// <summary>
        /// Shows the call's card, checking the settings when checkSetting is true.
        /// </summary>
        public abstract void ShowCallUi(CallControlInfo callControlInfo, bool checkSetting);

        /// <summary>
        /// Binds an opened contact inspector to its active call.
        /// </summary>
        public abstract void ActivateCallUi(object outlookInspector);

        /// <summary>
        /// Closes the card; true when it was closed.
        /// </summary>
        protected abstract bool CloseCallUi(CallUi callUi);

        /// <summary>
        /// Removes the call's UI from the list.
        /// </summary>
        protected virtual void RemoveCallUi(string callId, bool disposeContactItem)
        {
            if (!string.IsNullOrEmpty(callId))
            {
                this.callUiList.Remove(callId);
            }
        }

        /// <summary>
        /// Removes the UI of the call.
        /// </summary>
        protected void RemoveCallUi(CallControlInfo callControlInfo, bool disposeContactItem)
        {
            if (callControlInfo != null)
            {
                this.RemoveCallUi(callControlInfo.CallId, disposeContactItem);
            }
        }

        /// <summary>
        /// Adds or replaces the call's UI.
        /// </summary>
        protected void AddCallUi(string callId, CallUi callUi)
        {
            this.callUiList[callId] = callUi;
        }

        /// <summary>
        /// The UI of the call, or null.
        /// </summary>
        protected CallUi GetCallUi(CallControlInfo callControlInfo)
        {
            return (callControlInfo == null) ? null : this.GetCallUi(callControlInfo.CallId);
        }

        /// <summary>
        /// The UI of the call id, or null for an unknown or empty id.
        /// </summary>
        protected CallUi GetCallUi(string callId)
        {
            CallUi callUi = null;
            if (!string.IsNullOrEmpty(callId))
            {
                this.callUiList.TryGetValue(callId, out callUi);
            }
            return callUi;
        }

        /// <summary>
        /// True when the call already has a UI. Sets isExist when a shown card belongs to a contact
        /// with the caller's number, so that card is shown again without the settings check.
        /// </summary>
        protected bool IsContactItemExist(CallControlInfo callControlInfo, ref bool isExist)
        {
            foreach (CallUi callUi in this.callUiList.Values)
            {
                if (callUi.IsShown && AbstractOutlookContactManager.HasNumber(callUi.ContactInfo, callControlInfo.CallerNumber))
                {
                    isExist = true;
                }
            }
            return this.GetCallUi(callControlInfo) != null;
        }

        /// <summary>
        /// When the server gave the call a new id, files its UI under the new id with the new
        /// state and returns true.
        /// </summary>
        protected bool IsCallIdUpdated(CallControlInfo callControlInfo)
        {
            CallUi callUi = callControlInfo.IsCallIdChanged ? this.GetCallUi(callControlInfo.OldCallId) : null;
            if (callUi == null)
            {
                return false;
            }
            this.callUiList.Remove(callControlInfo.OldCallId);
            this.callUiList[callControlInfo.CallId] = callUi;
            callUi.CallControlInfo = callControlInfo;
            if (callUi.ContactInfo != null && callUi.ContactInfo.CustomEntryId == callControlInfo.OldCallId)
            {
                callUi.ContactInfo.CustomEntryId = callControlInfo.CallId;
            }
            return true;
        }

        /// <summary>
        /// Whether the call's card opens by itself, for saved and unknown contacts alike: yes unless
        /// the setting ShowContactOnCall is "false".
        /// </summary>
        protected bool DisplayCallControlToolBar(IAddIn addIn, CallControlInfo callControlInfo, bool contactSaved)
        {
            return addIn.Controller.SettingsManager.GetData("ShowContactOnCall") != "false";
        }

        /// <summary>
        /// The call id of the card showing the contact with that entry id, or empty.
        /// </summary>
        protected string GetCallId(string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
            {
                return string.Empty;
            }
            return this.FindCallId(contact => string.Equals(contact.EntryId, entryId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The call id of the card showing the contact created at that time, or empty.
        /// </summary>
        protected string GetCallId(DateTime creationTime)
        {
            return this.FindCallId(contact => contact.CreationTime == creationTime);
        }

        /// <summary>
        /// The calls whose other party has one of the contact's numbers.
        /// </summary>
        protected List<CallControlInfo> GetCallControlInfoList(List<CallControlInfo> calls, IContactContextMenu contact)
        {
            return calls.Where(call => call != null && AbstractOutlookContactManager.HasNumber(contact, call.CallerNumber)).ToList();
        }

        /// <summary>
        /// The call id kept on the first contact that matches, or empty.
        /// </summary>
        private string FindCallId(Func<IContactContextMenu, bool> match)
        {
            CallUi callUi = this.callUiList.Values.FirstOrDefault(item => item.ContactInfo != null && match(item.ContactInfo));
            return (callUi == null) ? string.Empty : (callUi.ContactInfo.CustomEntryId ?? string.Empty);
        }
    }
}
