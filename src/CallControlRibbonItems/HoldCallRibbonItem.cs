/*
 * A ribbon button that acts as either "hold" or "retrieve" for the current call, depending on
 * which of those two call-control buttons the current call info shows as visible. UpdateUI reads
 * currentCallControlInfo and sets the caption, the image and the isHold flag. OnAction then reads
 * isHold to send either HoldCall or RetrieveCall to the call manager. CheckSupported and
 * CheckEnabled combine the hold and retrieve entries with OR, so the single item stands for both.
 * UpdateUI moves itself onto the UI thread when needed, so it can be called from any thread.
 */
using System;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems;

namespace Lorvolin.CA.OutlookIntegration2007.CallControlRibbonItems
{
    /// <summary>
    /// Represents hold call ribbon item.
    /// This ribbon item is for hold call if current call is for active
    /// or retrieve call if current call is for hold.
    /// </summary>
    public class HoldCallRibbonItem : AbstractCallControlRibbonItem
    {
        /// <summary>
        /// True means a click sends HoldCall and false means it sends RetrieveCall; it starts true
        /// to match the hold caption and image set in the constructor and is changed only by
        /// UpdateUI.
        /// </summary>
        private bool isHold;
        /// <summary>
        /// Constructor of HoldCallRibbonItem
        /// </summary>
        /// <param name="ribbonTab">Ribbon tab</param>
        public HoldCallRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.HoldCall)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // The item starts in the hold state; the first UpdateUI may switch it to retrieve once
            // call info is present.
            FeatureName = "Call.Control.Hold";
            Caption = OILanguageController.GetInstance.Call.HoldCall;
            Image = Resources.onhold_png32;
            isHold = true;

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Enter initialize of the hold call ribbon item
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            base.Initialize();
            // UpdateLanguage goes through UpdateUI, which reaches the UI thread accessor through
            // WrappedInspector.Manager, so it is skipped until an inspector is attached.
            if (WrappedInspector != null)
            {
                UpdateLanguage();
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Implementation if this button is pressed or clicked. 
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                // A click does nothing unless the call has both a status and an id; an empty
                // string in either counts as missing.
                if ((currentCallControlInfo != null) &&
                    !string.IsNullOrEmpty(currentCallControlInfo.CallStatus) &&
                    !string.IsNullOrEmpty(currentCallControlInfo.CallId))
                {
                    // isHold holds the mode chosen by the most recent UpdateUI run, so the action
                    // always matches the caption the user last saw.
                    if (isHold)
                    {
                        WrappedInspector.Manager.ThisAddIn.Controller.CallManager.HoldCall(currentCallControlInfo.CallId);
                    }
                    else
                    {
                        WrappedInspector.Manager.ThisAddIn.Controller.CallManager.RetrieveCall(currentCallControlInfo.CallId);
                    }
                }
            }
            catch (NullReferenceException nrex)
            {
                // A null anywhere in the WrappedInspector-to-CallManager chain ends up here and is
                // logged as a warning rather than as an error.
                ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), nrex.Message, nrex);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update the language in the hold call ribbon item. 
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // UpdateUI reads the hold or retrieve caption again from OILanguageController, so the
            // item's caption picks up the current language.
            UpdateUI();
            base.UpdateLanguage();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Check whether this button can be enable.
        /// Application should check CallControlButton visible and enable.
        /// </summary>
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            bool enabled = false;
            if ((currentCallControlInfo != null) && (currentCallControlInfo.CallControlButton != null))
            {
                bool rEnabled = false;
                // An entry counts only when it exists and is visible; only then does its own
                // Enabled flag matter.
                if (currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.RetrieveCall) &&
                    currentCallControlInfo.CallControlButton[CallControlButtonType.RetrieveCall].Visible)
                {
                    rEnabled = currentCallControlInfo.CallControlButton[CallControlButtonType.RetrieveCall].Enabled;
                }

                bool hEnabled = false;
                if (currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.HoldCall) &&
                    currentCallControlInfo.CallControlButton[CallControlButtonType.HoldCall].Visible)
                {
                    hEnabled = currentCallControlInfo.CallControlButton[CallControlButtonType.HoldCall].Enabled;
                }
                // For example, if retrieve is visible and enabled and hold is absent, the result
                // is true; if both entries exist but neither is visible, the result is false
                // whatever their Enabled flags say.
                enabled = rEnabled || hEnabled;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return enabled;
        }

        /// <summary>
        /// Check whether this button is supported or not.
        /// This button is supported if the hold call or retrieve call
        /// button of the current call is visible.
        /// </summary>
        protected override bool CheckSupported()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            bool supported = false;
            if ((currentCallControlInfo != null) && (currentCallControlInfo.CallControlButton != null))
            {
                bool rSupported = false;
                // Support depends on visibility alone, so a visible but disabled button makes the
                // item supported but not enabled.
                if (currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.RetrieveCall))
                {
                    rSupported = currentCallControlInfo.CallControlButton[CallControlButtonType.RetrieveCall].Visible;
                }
                bool hSupported = false;
                if (currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.HoldCall))
                {
                    hSupported = currentCallControlInfo.CallControlButton[CallControlButtonType.HoldCall].Visible;
                }
                // With both keys missing or the dictionary null, the item is reported as
                // unsupported.
                supported = rSupported || hSupported;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return supported;
        }

        /// <summary>
        /// Update the UI for holc call ribbon item
        /// </summary>
        protected override void UpdateUI()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                // Off the UI thread, the method queues a copy of itself with BeginInvoke and
                // returns at once, skipping the exit log here; the queued call then runs the else
                // branch on the UI thread.
                if (WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(new System.Windows.Forms.MethodInvoker(delegate
                    {
                        UpdateUI();
                    }));
                    return;
                }
                else
                {
                    if ((currentCallControlInfo != null) && (currentCallControlInfo.CallControlButton != null))
                    {
                        // Retrieve wins when both retrieve and hold are visible, which puts the
                        // item in retrieve mode with isHold false.
                        if (currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.RetrieveCall) &&
                        currentCallControlInfo.CallControlButton[CallControlButtonType.RetrieveCall].Visible)
                        {
                            Image = Resources.retrieve_png32;
                            Caption = OILanguageController.GetInstance.Call.RetrieveCall;
                            isHold = false;
                        }
                        else if (currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.HoldCall) &&
                                currentCallControlInfo.CallControlButton[CallControlButtonType.HoldCall].Visible)
                        {
                            Image = Resources.onhold_png32;
                            Caption = OILanguageController.GetInstance.Call.HoldCall;
                            isHold = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disable the UI of the hold call ribbon item
        /// </summary>
        protected override void DisableUI()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // Disabling only re-runs UpdateUI, which refreshes the caption, image and mode; it
            // sets no enabled state here.
            UpdateUI();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

    }
}
