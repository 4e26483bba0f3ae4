/*
 * Ties each call to an Outlook contact window. InitializeCallUi builds a CallUi for an incoming
 * call, using a saved contact found by caller number or a new blank unsaved one. It stores the
 * CallUi in the base class's CallUiList under the call id and then shows it. ShowCallUi and
 * ActivateCallUi attach call control to a contact's inspector, mark the CallUi occupied and record
 * the owning call in the contact info's CustomEntryId. DeinitializeCallUi closes the window of an
 * unanswered call and removes the entry; contact events are unhooked before any COM release.
 */
using System;
using System.Reflection;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegrationCommon.Features.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;
using System.Linq;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
    /// <summary>
    /// CallUiManager is manage the call UI show (Create new contact when status is incomming call or close contact item when status is not in use)
    /// </summary>
    public partial class CallUiManager : OutlookIntegrationCommon.AddIn.AbstractCallUiManager
    {
        /// <summary>
        /// Add-in host that supplies the Outlook application, inspector manager, contact manager
        /// and call list; Deinitialize sets it to null, so the methods that read it need to run
        /// between construction and Deinitialize.
        /// </summary>
        ThisAddIn thisAddIn;

        public CallUiManager(ThisAddIn thisAddIn)
            : base()
        {
            this.thisAddIn = thisAddIn;
        }

        public override void Initialize()
        {

        }

        public override void Deinitialize()
        {
            if (this.thisAddIn != null)
            {
                this.thisAddIn = null;
            }
        }

        /// <summary>
        /// Initialize call ui
        /// </summary>
        /// <param name="callControlInfo"></param>
        public override void InitializeCallUi(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                bool isExist = false;
                // IsContactItemExist reports through isExist, and a new CallUi is built only when
                // it returns false and IsCallIdUpdated also returns false; because of the && the
                // second check is skipped whenever the first returns true.
                if (!IsContactItemExist(callControlInfo, ref isExist) && !IsCallIdUpdated(callControlInfo))
                {
                    CallUi callUi = CreateCallUi(callControlInfo);

                    if (callUi != null)
                    {
                        AddCallUi(callControlInfo.CallId, callUi);
                    }
                }
                // When isExist was set, the contact is shown with checkSetting false, which
                // displays it and attaches call control without consulting the occupied flag or
                // the toolbar setting; otherwise both checks apply. The show runs whether or not a
                // CallUi was just created.
                if (isExist)
                {
                    ShowCallUi(callControlInfo, false);
                }
                else
                {
                    ShowCallUi(callControlInfo,true);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is logged and does not reach the caller; the exit trace still runs.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitialize call ui
        /// </summary>
        /// <param name="callControlInfo"></param>
        /// <param name="callAnswered"></param>
        public override void DeinitializeCallUi(CallControlInfo callControlInfo, bool callAnswered)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Nothing happens when no CallUi is registered for the call.
            CallUi callUi = GetCallUi(callControlInfo);

            if (callUi != null)
            {
                // An answered call leaves the contact window open; only unanswered calls try to
                // close it, and CloseCallUi closes nothing unless the window is occupied and
                // shown.
                if (!callAnswered)
                {
                    DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), callControlInfo, " Close Outlook contact");

                    CloseCallUi(callUi);
                }
                // The entry is removed whether or not the call was answered, with disposal of the
                // contact item requested.
                RemoveCallUi(callControlInfo, true);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public override string GetCallUiName(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Stays empty when there is no CallUi or its contact item is not an Outlook
            // ContactItem.
            string name = String.Empty;

            CallUi callUi = GetCallUi(callControlInfo);
            if (callUi != null)
            {
                ContactItem contactItem = callUi.ContactItem as ContactItem;
                if (contactItem != null)
                {
                    // FileAs is preferred and FullName is the fallback; for example FileAs "" with
                    // FullName "A B" gives "A B".
                    name = (!String.IsNullOrEmpty(contactItem.FileAs)) ? contactItem.FileAs : contactItem.FullName;
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return name;
        }

        /// <summary>
        /// Show Call UI
        /// </summary>
        /// <param name="callControlInfo"></param>
        /// <param name="checkSetting"></param>
        public override void ShowCallUi(CallControlInfo callControlInfo, bool checkSetting)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            CallUi callUi = GetCallUi(callControlInfo);

            // A CallUi without ContactInfo is not shown, since both the blank-contact path and the
            // toolbar check read it.
            if ((callUi != null) && (callUi.ContactInfo != null))
            {
                ContactItem contactItem = callUi.ContactItem as ContactItem;
                // The contact may have been closed or released since the call UI was made, so a
                // new blank one is created from the saved info and kept in the call UI.
                if (contactItem == null)
                {
                    contactItem = CreateNewContactItem(callUi.ContactInfo);
                    callUi.ContactItem = contactItem;
                    SubscribeContactItemEvents(callUi);
                }

                try
                {
                    // Read once, so both checks below see the same occupied state even though the
                    // second block may set it to true.
                    bool isContactItemOccupied = callUi.IsContactItemOccupied;
                    // If call control is not active or call control is active,
                    // but call control's toolbar is not displayed(e.g PC1 calls PC2, PC2 auto-rejects, when PC2 answers this call again, PC2 shouldn't display contact)
                    if ((!checkSetting) || (checkSetting && !isContactItemOccupied && DisplayCallControlToolBar(thisAddIn, callControlInfo, callUi.ContactInfo.Saved)))
                    {
                        DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), callControlInfo, " Display Outlook contact");

                        // Display(false) opens the inspector non-modally, so the call continues
                        // while the contact is open.
                        contactItem.Display(false);
                    }

                    // Unlike the display test, this one leaves out the toolbar setting, so an
                    // unoccupied contact is still linked to the call and given call control even
                    // when this call did not display its window.
                    if ((!checkSetting) || (checkSetting && !isContactItemOccupied))
                    {
                        // CustomEntryId is the key ActivateCallUi reads back for an unsaved
                        // contact held by this CallUi.
                        callUi.ContactInfo.CustomEntryId = callControlInfo.CallId;
                        Inspector.WrappedInspector wrappedInspector = thisAddIn.InspectorManager.GetWrappedInspector(contactItem);
                        // With no wrapped inspector the item is not marked occupied, so a later
                        // ShowCallUi with checkSetting true can still take it.
                        if (wrappedInspector != null)
                        {
                            wrappedInspector.ActivateCallControl(callControlInfo);
                            callUi.IsContactItemOccupied = true;
                        }
                    }
                }
                catch (System.Exception ex)
                {
						  // COM failures here are logged only as warnings and not rethrown.
						  ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(), ex.Message);
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Active call ui
        /// </summary>
        /// <param name="outlookInspector"></param>
        public override void ActivateCallUi(object outlookInspector)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Anything that is not an Outlook inspector, or an inspector whose item is not a
            // contact, is ignored.
            Microsoft.Office.Interop.Outlook.Inspector outInspector = outlookInspector as Microsoft.Office.Interop.Outlook.Inspector;
            if (outInspector != null)
            {
                ContactItem contactItem = outInspector.CurrentItem as ContactItem;

                if (contactItem != null)
                {
                    try
                    {
                        CallControlInfo activeCallControlInfo = null;

                        // A new unsaved contact has no EntryID, and every unsaved item reports the
                        // same placeholder creation time, so the call UI holding this very item
                        // gives the key; the creation time is the fallback for any other item.
                        string callId = GetCallId(contactItem.EntryID);
                        if (String.IsNullOrEmpty(callId))
                        {
                            // The match compares each stored ContactItem with this inspector's
                            // item through object.Equals.
                            CallUi holder = CallUiList.Values.FirstOrDefault(item => object.Equals(item.ContactItem, contactItem));
                            callId = (holder != null) ? holder.ContactInfo.CustomEntryId : GetCallId(contactItem.CreationTime);
                        }
                        // The key counts only while the call is still in the controller's call
                        // list; otherwise the contact-data match below is tried.
                        if (!String.IsNullOrEmpty(callId) && this.thisAddIn.Controller.CallManager.CallList.Contains(callId))
                        {
                            activeCallControlInfo = this.thisAddIn.Controller.CallManager.CallList[callId] as CallControlInfo;
                        }

                        // If contact is for mail display we also need to activate the call control

												if (activeCallControlInfo == null)
												{
													// As a last resort every listed call is compared
													// with this contact's converted data, and the first
													// call GetCallControlInfoList returns is used.
													var callControls = GetCallControlInfoList(this.thisAddIn.Controller.CallManager.CallList.Values.Cast<CallControlInfo>().ToList(),
														OutlookContactManager.Convert(contactItem));

													if (callControls != null && callControls.Count > 0)
													{
														activeCallControlInfo = callControls.FirstOrDefault();
													}
												}

                        if (activeCallControlInfo != null)
                        {
                            Inspector.WrappedInspector wrappedInspector = thisAddIn.InspectorManager.GetWrappedInspector(outInspector);
                            if (wrappedInspector != null)
                            {
                                // This lookup uses the key found above, not the matched call's id;
                                // if a CallUi is found, it is relinked to the active call and
                                // marked occupied before call control is attached.
                                CallUi callUi = GetCallUi(callId);
                                if (callUi != null)
                                {
                                    callUi.ContactInfo.CustomEntryId = activeCallControlInfo.CallId;
                                    callUi.IsContactItemOccupied = true;
                                }

                                wrappedInspector.ActivateCallControl(activeCallControlInfo);
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
						  ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(), ex.Message);
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected override bool CloseCallUi(CallUi callUi)
        {
            try
            {
                // Only an occupied contact that is currently shown is closed; any other CallUi
                // returns false without touching Outlook.
                if ((callUi != null) && callUi.IsContactItemOccupied && callUi.IsShown)
                {
                    Microsoft.Office.Interop.Outlook.ContactItem contactItem = callUi.ContactItem as Microsoft.Office.Interop.Outlook.ContactItem;
                    if (contactItem != null)
                    {
                        // olDiscard closes the inspector without saving, so edits to the contact,
                        // including a blank one made for the call, are dropped.
                        contactItem.Close(OlInspectorClose.olDiscard);
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            // False also covers a failed close, which is logged.
            return false;
        }

        protected override void RemoveCallUi(string callId, bool disposeContactItem)
        {
            try
            {
                OutlookIntegrationCommon.Features.Call.CallUi callUi = GetCallUi(callId);
                if (callUi != null)
                {
                    try
                    {
                        // If contact item is closed, dont dispose contact item
                        if (callUi.ContactItem != null)
                        {
                            ContactItem contactItem = callUi.ContactItem as ContactItem;
                            if (contactItem != null)
                            {
                                // Events are unhooked before any release so that no handler stays
                                // attached to a released COM object.
                                UnsubscribeContactItemEvents(callUi);
                                // The COM reference is released only when disposal is requested
                                // and the item is not occupied; an occupied item has call control
                                // attached to its inspector.
                                if (disposeContactItem && !callUi.IsContactItemOccupied)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(contactItem);
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
                    }
                    // Runs even if unhooking or releasing failed, because the inner catch absorbs
                    // those errors, so a COM error there does not keep the entry in the list.
                    base.RemoveCallUi(callId, disposeContactItem);
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
        }

        #region Private function
        /// <summary>
        /// Create callUi
        /// </summary>
        /// <param name="callControlInfo"></param>
        /// <returns></returns>
        private CallUi CreateCallUi(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // A CallUi is returned even when the lookup or creation below fails, in which case
            // ContactInfo or ContactItem may still be null.
            CallUi callUi = new CallUi();

            callUi.CallControlInfo = callControlInfo;

            try
            {
                ContactItem callUiContactItem = null;
                // check contact item by callerdnumber
                if (!String.IsNullOrEmpty(callControlInfo.CallerNumber))
                {
                    // Only the first contact matching the caller number is used; its saved item is
                    // then fetched by EntryId.
                    callUi.ContactInfo = this.thisAddIn.OutlookContactManager.GetAllOutlookContactInfoByNumber(callControlInfo.CallerNumber).FirstOrDefault<IContactContextMenu>();

									if (callUi.ContactInfo != null)
                    {
											callUiContactItem = this.thisAddIn.OutlookContactManager.GetOutlookContactItemByEntryId(callUi.ContactInfo.EntryId) as ContactItem;
                    }

                    if (callUiContactItem != null)
                    {
                        // Each existing CallUi already holding the same contact, matched by
                        // EntryID ignoring case or by equal creation time, passes its Displayed,
                        // CustomEntryId and Occupied values to the new info and then takes that
                        // info object itself, so both entries share one ContactInfo. With several
                        // matches the copied values come from the last one.
                        foreach (var item in CallUiList)
                        {
                            ContactItem existingContactItem = item.Value.ContactItem as ContactItem;
	                        if (existingContactItem != null && (String.Compare(existingContactItem.EntryID, callUiContactItem.EntryID, StringComparison.OrdinalIgnoreCase) == 0 || DateTime.Compare(existingContactItem.CreationTime, callUiContactItem.CreationTime) == 0))
                            {
                                callUi.ContactInfo.Displayed = item.Value.ContactInfo.Displayed;
                                callUi.ContactInfo.CustomEntryId = item.Value.ContactInfo.CustomEntryId;
                                callUi.ContactInfo.Occupied = item.Value.ContactInfo.Occupied;
                                item.Value.ContactInfo = callUi.ContactInfo;
                            }
                        }
                    }
                }

                // if contact item is null create new contact item
                if (callUiContactItem == null)
                {
                    DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), " Create new Outlook contact");

                    callUi.ContactInfo = new OutlookIntegrationCommon.Contact.OutlookContactInfo();
                    callUi.ContactInfo.PhoneBusiness = callControlInfo.CallerNumber;

                    callUiContactItem = CreateNewContactItem(callUi.ContactInfo);
                }

                callUi.ContactItem = callUiContactItem;
                // Events are hooked only after ContactItem is set, the same order ShowCallUi uses
                // for a recreated contact.
                SubscribeContactItemEvents(callUi);
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());

            return callUi;
        }

        /// <summary>
        /// Create new Outlook contact item
        /// </summary>
        /// <param name="contactInfo"></param>
        /// <returns></returns>
        private ContactItem CreateNewContactItem(IContactContextMenu contactInfo)
        {
            // Stays null when contactInfo is null or Outlook fails to create the item; the caller
            // then holds a CallUi without a contact item.
            ContactItem contactItem = null;

            try
            {
                if (contactInfo != null)
                {
                    // The item is created but not saved, so it has no EntryID until it is saved.
                    contactItem = this.thisAddIn.Application.CreateItem(OlItemType.olContactItem) as ContactItem;
                    contactItem.BusinessTelephoneNumber = contactInfo.PhoneBusiness;
                    // The creation time is copied back because unsaved contacts have no EntryID;
                    // ActivateCallUi falls back to this time for an item no call UI holds.
                    contactInfo.CreationTime = contactItem.CreationTime;
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            return contactItem;
        }
		  #endregion PrivateFunction
    }
}
