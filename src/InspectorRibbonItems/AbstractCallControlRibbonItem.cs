/*
 * Base class for ribbon buttons that act on one call shown in an inspector. It holds the call
 * state the button follows, which starts empty: an activation request from the inspector sets it,
 * call-control commands for the same call id (or a changed id) replace it, and an Idle status or a
 * logout clears it. Visibility and enablement come from this button type's entry in that state's
 * button map, which the base UpdateAvailability combines with the feature checks. Events are
 * hooked in ConnectEvents and unhooked in DisconnectEvents, which the base Initialize and
 * Deinitialize call.
 */
using System;

using Lorvolin.LoggerIF;

using Lorvolin.CA.OutlookIntegrationCommon;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Login;

using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems
{
    public abstract class AbstractCallControlRibbonItem : AbstractInspectorRibbonItem
    {
        #region - private fields -

        /// <summary>
        /// Call the button currently follows; null means no call, which makes CheckSupported and
        /// CheckEnabled return false.
        /// </summary>
        protected CallControlInfo currentCallControlInfo;
        /// <summary>
        /// Key into the call's button map that selects this button's Visible and Enabled flags.
        /// </summary>
        protected CallControlButtonType callControlButtonType;
        #endregion

        #region - public properties -

        #endregion


        #region - static constructors -

        #region - constructors -

        public AbstractCallControlRibbonItem(AbstractInspectorRibbonTab ribbonTab, CallControlButtonType callControlButtonType)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.callControlButtonType = callControlButtonType;

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        #endregion


        #region - private methods -

        /// <summary>
        /// イベント登録
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                // Without an inspector nothing is subscribed, including the base feature and
                // language events, because base.ConnectEvents sits inside this check.
                if (WrappedInspector != null)
                {
                    WrappedInspector.ActivateCallControlRequest += new CallControlDelegateEventHandler(Activate);

                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived +=
                        new CallControlDelegateEventHandler(OnCallControlCommandReceived);
                    WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged +=
                        new LoginStatusChangeEventHandler(AccountManager_LoginStatusChanged);

                    base.ConnectEvents();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// イベント解除
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                if (WrappedInspector != null)
                {
                    // A new delegate with the same target and method equals the one added earlier,
                    // so this removes it.
                    WrappedInspector.ActivateCallControlRequest -= new CallControlDelegateEventHandler(Activate);

                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived -=
                        new CallControlDelegateEventHandler(OnCallControlCommandReceived);
                    WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged -=
                        new LoginStatusChangeEventHandler(AccountManager_LoginStatusChanged);

                    base.DisconnectEvents();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

        }

        /// <summary>
        /// 有効性をコントロールします
        /// </summary>
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            Boolean enabled = false;
            // Returns false unless there is a tracked call, it has a button map and the map holds
            // this button's type; for example, a Park item whose call has no Park entry stays
            // disabled.
            if (currentCallControlInfo != null)
            {
                if (currentCallControlInfo.CallControlButton != null &&
                    currentCallControlInfo.CallControlButton.ContainsKey(callControlButtonType) == true)
                {
                    enabled = currentCallControlInfo.CallControlButton[callControlButtonType].Enabled;
                }
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            return enabled;
        }

        protected override bool CheckSupported()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            Boolean visible = false;
            // Same lookup as CheckEnabled but reading Visible, so with no tracked call the base
            // UpdateAvailability hides the button.
            if (currentCallControlInfo != null)
            {
                if (currentCallControlInfo.CallControlButton != null &&
                    currentCallControlInfo.CallControlButton.ContainsKey(callControlButtonType) == true)
                {
                    visible = currentCallControlInfo.CallControlButton[callControlButtonType].Visible;
                }
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            return visible;
        }

        protected override void UpdateAvailability()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // An Idle call is dropped before the base check runs, so CheckSupported then sees
            // null: CallStatus "Idle" leads to currentCallControlInfo null, then visible false,
            // then the ribbon is invalidated with the button hidden.
            if ((this.currentCallControlInfo != null) && (currentCallControlInfo.CallStatus == "Idle"))
            {
                Deactivate();
            }

            base.UpdateAvailability();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }


        private void Activate(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // A null request is ignored and leaves the current call as it was.
            if(callControlInfo != null)
            { 
                currentCallControlInfo = callControlInfo;
                UpdateAvailability();
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        /// <summary>
        /// Clears the tracked call but does not recompute the button state itself; the ribbon keeps
        /// its flags until the next UpdateAvailability.
        /// </summary>
        private void Deactivate()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            currentCallControlInfo = null;

            if (WrappedInspector != null)
            {
                // The earlier subscription is dropped first, so one request calls Activate once.
                WrappedInspector.ActivateCallControlRequest -= new CallControlDelegateEventHandler(Activate);
                WrappedInspector.ActivateCallControlRequest += new CallControlDelegateEventHandler(Activate);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        private void OnCallControlCommandReceived(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Commands are ignored until Activate has set a call, so this handler only updates
            // tracking and never starts it.
            if (currentCallControlInfo != null && callControlInfo != null)
            {
                // Accepted when the ids are equal (string.Compare also treats two nulls as equal)
                // or the command marks the id as changed; for example, current "A" and incoming
                // "B" with IsCallIdChanged true is adopted, and the button follows "B" from then
                // on.
                if (string.Compare(currentCallControlInfo.CallId, callControlInfo.CallId) == 0 || callControlInfo.IsCallIdChanged == true)
                {
                    // The state is refreshed only when CompareTo reports a difference; an equal
                    // command still replaces the stored object, but without redrawing.
                    if (callControlInfo.CompareTo(currentCallControlInfo) != 0)
                    {
                        currentCallControlInfo = callControlInfo;
                        UpdateAvailability();
                    }
                    else
                    {
                        currentCallControlInfo = callControlInfo;
                    }
                }
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        private void AccountManager_LoginStatusChanged(string loginStatus)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // Only the exact status string "Log Out" clears the call; any other status leaves it.
            if(loginStatus == "Log Out")
            {
                Deactivate();
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

    }
}
