/*
 * Shows the call-control ribbon tab for one inspector, with eleven items, and tracks at most one
 * call at a time through currentCallControlInfo. While that field is null, the tab waits on the
 * inspector's ActivateCallControlRequest and keeps the first non-null info it receives. It then
 * stops listening to that event. CallManager updates replace the stored info only when they are
 * for the same call id, or when they are flagged as a call id change. An "Idle" call status or a
 * "Log Out" login status clears the call and subscribes the tab to activation requests again.
 * Invalidate follows every change so the ribbon redraws.
 */
using System;
using System.Reflection;

using Microsoft.Office.Core;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegration2007.CallControlRibbonItems;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.CA.OutlookIntegrationCommon.Login;
using Lorvolin.CA.OutlookIntegrationCommon.Call;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab
{
    /// <summary>
    /// This ribbon tab displays the call control buttons.
    /// </summary>
    class InspectorCallControlRibbonTab : AbstractInspectorRibbonTab
    {
        /// <summary>
        /// Store the incoming call information.
        /// </summary>
        private CallControlInfo currentCallControlInfo;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="wrappedInspector">The wrapped inspector.</param>
        /// <param name="ribbon">The Ribbon.</param>
        public InspectorCallControlRibbonTab(WrappedInspector wrappedInspector, IRibbonUI ribbon)
            : base(wrappedInspector, ribbon)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Name = "Call Control";
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Clearing first means a repeated Initialize starts from an empty collection instead
            // of adding the same keys a second time.
            RibbonItemCollection.Clear();
            RibbonItemCollection.Add("Contact", new InspectorContactRibbonCallControlItem(this));
            RibbonItemCollection.Add("CallStatus", new CallStatusRibbonItem(this));
            RibbonItemCollection.Add("Answer", new AnswerCallRibbonItem(this));
            RibbonItemCollection.Add("RedirectCall", new RedirectCallRibbonItem(this));
            RibbonItemCollection.Add("HangUp", new HangUpCallRibbonItem(this));
            RibbonItemCollection.Add("TransferCallComboBox", new TransferCallComboBoxRibbonItem(this));
            RibbonItemCollection.Add("HoldCall", new HoldCallRibbonItem(this));
            RibbonItemCollection.Add("ParkCall", new CallParkRibbonItem(this));
            RibbonItemCollection.Add("RecordToVM", new RecordToVMRibbonItem(this));
            RibbonItemCollection.Add("TransferToVM", new TransferVmCallRibbonItem(this));
            RibbonItemCollection.Add("WriteMemo", new MemoRibbonItem(this));

            // All items are added before base.Initialize runs, so they are in the collection when
            // the base initialization executes.
            base.Initialize();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Connects the event.
        /// </summary>
        protected override void ConnectEvent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // If one subscription throws, the error is logged and the subscriptions made
                // before it stay in place.
                WrappedInspector.ActivateCallControlRequest += new CallControlDelegateEventHandler(Activate);
                WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived += new CallControlDelegateEventHandler(OnCallControlCommandReceived);
                WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged += new LoginStatusChangeEventHandler(LoginStatusChanged);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnects the event.
        /// </summary>
        protected override void DisconnectEvent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // Removing a newly created delegate works because C# matches delegates by method
                // and target, so it detaches the handler that ConnectEvent attached.
                WrappedInspector.ActivateCallControlRequest -= new CallControlDelegateEventHandler(Activate);
                WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived -= new CallControlDelegateEventHandler(OnCallControlCommandReceived);
                WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged -= new LoginStatusChangeEventHandler(LoginStatusChanged);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Activates the ribbon tab based on the incoming call information.
        /// </summary>
        /// <param name="callControlInfo">The incoming call information.</param>
        private void Activate(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Only the first non-null info is taken while no call is tracked. Info that arrives
            // later through this event cannot replace it, because the handler is detached below.
            if (currentCallControlInfo == null && callControlInfo != null)
            {
                currentCallControlInfo = callControlInfo;
                // Example: if the info already has CallStatus "Idle", UpdateUI calls Deactivate.
                // That clears the call and adds a second Activate subscription, and the removal
                // below takes it back to one. The tab therefore stays in the waiting state.
                UpdateUI();

                // Deactivate adds this subscription back, so activation can happen again after the
                // call ends.
                WrappedInspector.ActivateCallControlRequest -= new CallControlDelegateEventHandler(Activate);

                Invalidate();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deactivates the ribbon tab.
        /// </summary>
        private void Deactivate()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Re-subscribing only when a call was tracked keeps repeated deactivations, such as a
            // log out while idle, from attaching Activate more than once.
            if (currentCallControlInfo != null)
            {
                currentCallControlInfo = null;
                WrappedInspector.ActivateCallControlRequest += new CallControlDelegateEventHandler(Activate);
            }

            Invalidate();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Called when the call control command has been received.
        /// </summary>
        /// <param name="callControlInfo">The call control information.</param>
        private void OnCallControlCommandReceived(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (currentCallControlInfo != null && callControlInfo != null)
            {
                // IsCallIdChanged lets the tracked call move to a new call id. Updates for other
                // calls are not stored.
                if (string.Compare(callControlInfo.CallId, currentCallControlInfo.CallId) == 0 || callControlInfo.IsCallIdChanged)
                {
                    // When CompareTo reports a difference, UpdateUI runs and may deactivate the
                    // tab. Otherwise the newer object is still stored, but UpdateUI is skipped.
                    if (callControlInfo.CompareTo(currentCallControlInfo) != 0)
                    {
                        currentCallControlInfo = callControlInfo;
                        UpdateUI();
                    }
                    else
                    {
                        currentCallControlInfo = callControlInfo;
                    }
                }
                // Invalidate runs for every update that arrives while a call is tracked, including
                // updates for other call ids.
                Invalidate();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Updates the user interface based on the incoming call information.
        /// </summary>
        private void UpdateUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (currentCallControlInfo != null)
            {
                string callStatus = currentCallControlInfo.CallStatus;
                if (!string.IsNullOrEmpty(callStatus))
                {
                    // Only "Idle" is acted on. Any other status, for example one received during
                    // an active call, leaves the tab tracking the call.
                    switch (callStatus)
                    {
                        case "Idle":
                            Deactivate();
                            break;
                    }
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Called when the login status has been changed.
        /// </summary>
        /// <param name="loginStatus">Current login status.</param>
        private void LoginStatusChanged(string loginStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Only the exact string "Log Out" deactivates the tab. Every other login status is
            // ignored.
            if (loginStatus == "Log Out")
            {
                Deactivate();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
