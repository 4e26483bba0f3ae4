/*
 * Drives a ribbon item that records the current call to video mail from the per-button flags in
 * currentCallControlInfo.CallControlButton. The item is built with the VideoMail button type.
 * CheckSupported and CheckEnabled combine the StopVideoMail and VideoMail entries. UpdateUI
 * switches the image and caption to the stop-recording form whenever the StopVideoMail entry is
 * visible. A click passes the current call id to CallManager.RecordToVM. Initialize,
 * UpdateLanguage and DisableUI all end in UpdateUI, which re-posts itself to the UI thread when
 * called from another thread.
 */
using System;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegration2007.CallControlRibbonItems
{
    /// <summary>
    /// Class:Record to VM ribbonItem
    /// </summary>
    internal class RecordToVMRibbonItem : AbstractCallControlRibbonItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ribbonTab"><see cref="Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab.AbstractInspectorRibbonTab"/>. Which owns this ribbon item</param>
        public RecordToVMRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.VideoMail)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.FeatureName = "Call.Control.RecordToVM";

            this.Caption = OILanguageController.GetInstance.Call.RecordToVM;
            this.Image = Resources.recordToVM_png32;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            base.Initialize();
            if (this.WrappedInspector != null)
            {
                // This goes through UpdateLanguage rather than UpdateUI directly, so the base
                // language handling also runs after the display refresh.
                this.UpdateLanguage();
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Clicked the ribbonItem
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // With no call info or an empty call id, the click does nothing. A null anywhere
                // in the WrappedInspector-to-CallManager chain throws NullReferenceException,
                // which is logged as a warning; other failures are logged as errors, and both are
                // swallowed.
                if (this.currentCallControlInfo != null && !string.IsNullOrEmpty(this.currentCallControlInfo.CallId))
                {
                    this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.RecordToVM(this.currentCallControlInfo.CallId);
                }
            }
            catch (NullReferenceException e)
            {
                ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), e.Message, e);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update UI of language
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // The display is refreshed from the button state before the base class handles the
            // language change.
            this.UpdateUI();
            base.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Check item enabled
        /// </summary>
        /// <returns>True if enabled, else false</returns>
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            bool result = false;
            // A null info object or a null button map leaves the item disabled.
            if (this.currentCallControlInfo != null &&
                this.currentCallControlInfo.CallControlButton != null)
            {
                bool isStopButtonEnabled = false;
                // The StopVideoMail entry counts only when it is present and visible; its Enabled
                // flag then decides its part of the result.
                if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.StopVideoMail) &&
                    this.currentCallControlInfo.CallControlButton[CallControlButtonType.StopVideoMail].Visible)
                {
                    isStopButtonEnabled = this.currentCallControlInfo.CallControlButton[CallControlButtonType.StopVideoMail].Enabled;
                }

                bool isRecordButtonEnabled = false;
                if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.VideoMail) &&
                    this.currentCallControlInfo.CallControlButton[CallControlButtonType.VideoMail].Visible)
                {
                    isRecordButtonEnabled = this.currentCallControlInfo.CallControlButton[CallControlButtonType.VideoMail].Enabled;
                }

                // This equals stop-enabled OR record-enabled. For example, stop visible and
                // enabled gives true at once. Stop visible but disabled, with record visible and
                // enabled, also gives true. Stop absent and record hidden gives false.
                result = isStopButtonEnabled ? true : isRecordButtonEnabled;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return result;
        }

        /// <summary>
        /// Check item supported
        /// </summary>
        /// <returns>True if enabled, else false</returns>
        protected override bool CheckSupported()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            bool result = false;
            if (this.currentCallControlInfo != null &&
                this.currentCallControlInfo.CallControlButton != null)
            {
                bool isVisibleStopButton = false;
                // Unlike CheckEnabled, only visibility matters here: a missing key counts as
                // hidden, and either visible entry makes the item supported.
                if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.StopVideoMail))
                {
                    isVisibleStopButton = this.currentCallControlInfo.CallControlButton[CallControlButtonType.StopVideoMail].Visible;
                }

                bool isVisibleRecordButton = false;
                if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.VideoMail))
                {
                    isVisibleRecordButton = this.currentCallControlInfo.CallControlButton[CallControlButtonType.VideoMail].Visible;
                }

                result = isVisibleStopButton ? true : isVisibleRecordButton;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return result;
        }

        /// <summary>
        /// Update UI of item
        /// </summary>
        protected override void UpdateUI()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // With no wrapped inspector, the image and caption are left as they are.
            if (this.WrappedInspector != null)
            {
                // Calls from other threads are re-posted to the UI thread, and this call returns
                // without touching the item.
                if (this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(
                        new System.Windows.Forms.MethodInvoker(() => { this.UpdateUI(); }));
                    return;
                }

                if (this.currentCallControlInfo != null &&
                    this.currentCallControlInfo.CallControlButton != null)
                {
                    // The stop form wins when both entries are visible. If neither is visible, or
                    // the map is null, the image and caption keep their last values.
                    if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.StopVideoMail) &&
                        this.currentCallControlInfo.CallControlButton[CallControlButtonType.StopVideoMail].Visible)
                    {
                        this.Image = Resources.stopRecordToVM_png32;
                        this.Caption = OILanguageController.GetInstance.Call.StopRecording;
                    }
                    else if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.VideoMail) &&
                             this.currentCallControlInfo.CallControlButton[CallControlButtonType.VideoMail].Visible)
                    {
                        this.Image = Resources.recordToVM_png32;
                        this.Caption = OILanguageController.GetInstance.Call.RecordToVM;
                    }
                }
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Enable or Disable UI of item. Clear UI if disable.
        /// </summary>
        protected override void DisableUI()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Disabling does not blank the item; it refreshes through UpdateUI, so the image and
            // caption still follow the current button state.
            this.UpdateUI();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
    }
}
