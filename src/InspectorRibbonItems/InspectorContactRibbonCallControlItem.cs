/*
 * Drives a contact ribbon item from the state of one tracked call. The item is enabled and
 * supported only while no call is tracked. An activation request from the wrapped inspector starts
 * tracking a call. Call control commands for that call replace the tracked state, and an idle
 * status or a log-out stops tracking. ConnectEvents and DisconnectEvents add and remove the three
 * subscriptions behind this, after the base class handles its own.
 */
using System;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using System.Reflection;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Login;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems
{
    public class InspectorContactRibbonCallControlItem : InspectorContactRibbonItem
    {

        /// <summary>
        /// The call bound to this item. Null means no call is tracked, which is the only state in
        /// which CheckEnabled and CheckSupported return true.
        /// </summary>
        protected CallControlInfo currentCallControlInfo;

        // Constructor

        public InspectorContactRibbonCallControlItem(AbstractInspectorRibbonTab ribbonTab) : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }


        // Controlling events

        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Base subscriptions come first. An exception below, including a null anywhere along
            // the Manager.ThisAddIn.Controller chain, is logged and swallowed, so any
            // subscriptions made before the failing line stay in place.
            base.ConnectEvents();

            try
            {
                if (WrappedInspector != null)
                {
                    WrappedInspector.ActivateCallControlRequest += Activate;
                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived += OnCallControlCommandReceived;              
                    WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged += AccountManagerLoginStatusChanged;
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Removing a handler that was never added does nothing for C# events, so this is
            // harmless if ConnectEvents stopped partway.
            base.DisconnectEvents();

            try
            {
                if (WrappedInspector != null)
                {
                    WrappedInspector.ActivateCallControlRequest -= Activate;
                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived -= OnCallControlCommandReceived;
                    WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged -= AccountManagerLoginStatusChanged;
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }


        // Controlling availability and supporting functions

        protected override void UpdateAvailability()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // An idle call is cleared before the base recomputes, so the base sees null and the
            // item becomes enabled again. The match against "Idle" is exact and case-sensitive.
            if (currentCallControlInfo != null)
            {
                if (currentCallControlInfo.CallStatus == "Idle")
                {
                    Deactivate();
                }
            }

            base.UpdateAvailability();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected override Boolean CheckEnabled()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            Boolean rv = false;

            // A tracked call in any status, even one just activated, disables the item until it is
            // cleared.
            if (currentCallControlInfo == null)
            {
                rv = true;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());

            return rv;
        }

        protected override Boolean CheckSupported()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            Boolean rv = false;

            // Uses the same test as CheckEnabled, so support and enablement always change
            // together.
            if (currentCallControlInfo == null)
            {
                rv = true;
            }
            
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());

            return rv;
        }


        // Event handlers

        private void Activate(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // A null request is ignored and keeps any call already tracked. A non-null one
            // replaces it outright, with no call id check.
            if (callControlInfo != null)
            {
                currentCallControlInfo = callControlInfo;

                UpdateAvailability();
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void Deactivate()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Clearing the field does not refresh availability by itself. When called from
            // UpdateAvailability, the base call that follows picks up the null.
            currentCallControlInfo = null;

            if (WrappedInspector != null)
            {
                // Subscribes to ActivateCallControlRequest again, dropping the earlier
                // subscription first so that DisconnectEvents removes the only one.
                WrappedInspector.ActivateCallControlRequest -= Activate;
                WrappedInspector.ActivateCallControlRequest += Activate;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void OnCallControlCommandReceived(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Commands are ignored until Activate has bound a call.
            if (currentCallControlInfo != null)
            {
                if (callControlInfo != null)
                {
                    // A command is accepted when its CallId equals the tracked one or it is
                    // flagged IsCallIdChanged, which lets tracking follow a new id. Commands for
                    // other calls are dropped.
                    if ((currentCallControlInfo.CallId == callControlInfo.CallId) || (callControlInfo.IsCallIdChanged))
                    {
                        // Only a command that CompareTo reports as different triggers
                        // UpdateAvailability. An equal one still replaces the stored object, so
                        // the latest instance is kept.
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
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void AccountManagerLoginStatusChanged(string loginStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // This is an exact string match. The tracked call is cleared, but availability is not
            // recomputed here, so the change only shows at the next UpdateAvailability.
            if (loginStatus == "Log Out")
            {
                Deactivate();
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

    }
}
