/*
 * Shows the state of the current call as an item on an inspector's call-control ribbon tab. It
 * picks an image and a localized caption from the status string in currentCallControlInfo. The
 * constructor starts the item with the ringing image and the caption that UpdateUI also uses for
 * "OutgoingRinging". Initialize and UpdateLanguage both refresh the display through UpdateUI,
 * which first moves itself onto the UI thread when needed. CheckEnabled and CheckSupported both
 * return true exactly when call info is present, so the item is shown and active only while a call
 * is known.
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
    /// Class:Call status ribbonItem
    /// </summary>
    public class CallStatusRibbonItem : AbstractCallControlRibbonItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ribbonTab"><see cref="Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab.AbstractInspectorRibbonTab"/>. Which owns this ribbon item</param>
        public CallStatusRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.Status)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.FeatureName = "Call.Control.Status";

            // Until UpdateUI sees a status, the item keeps this ringing image and caption.
            this.Caption = OILanguageController.GetInstance.Call.StatusRinging;
            this.Image = Resources.ringing_png32;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            base.Initialize();
            // UpdateUI dereferences WrappedInspector with no null check, so it runs only once
            // base.Initialize has left an inspector in place. Without this check it would throw
            // inside UpdateUI's try block and be logged as an error.
            if (this.WrappedInspector != null)
            {
                this.UpdateUI();
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update UI of language
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // The caption is recomputed from the current status before the base language handling
            // runs, so a language switch shows the new localized text.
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
            // Any non-null call info enables the item, whatever its status or button map holds;
            // null leaves it disabled.
            if (this.currentCallControlInfo != null)
            {
                result = true;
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
            // This is the same test as CheckEnabled: support follows the presence of call info,
            // not the button dictionary.
            if (this.currentCallControlInfo != null)
            {
                result = true;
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
            try
            {
                // Off the UI thread, the same call is queued on the UI thread with BeginInvoke and
                // this one returns at once, so the rest of the method only runs on the UI thread.
                // Exit is logged here because the early return skips the log at the end.
                if (this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(new System.Windows.Forms.MethodInvoker(() => { this.UpdateUI(); }));
                    DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                    return;
                }

                System.Drawing.Image image = null;
                string caption = string.Empty;
                // Null info, an empty status or an unlisted status leaves image null and
                // caption empty, so the previous image and caption stay.
                if (this.currentCallControlInfo != null && !string.IsNullOrEmpty(this.currentCallControlInfo.CallStatus))
                {
                    // Matching is an exact, case-sensitive string compare. "IncomingRinging",
                    // "OutgoingRinging" and "Recall" share the ringing image but get different
                    // captions. "Talking" and "Conferenced" share the connected caption but differ
                    // in image.
                    switch (this.currentCallControlInfo.CallStatus)
                    {
                        case "IncomingRinging":
                            image = Resources.ringing_png32;
                            caption = OILanguageController.GetInstance.Call.StatusIncoming;
                            break;
                        case "OutgoingRinging":
                            image = Resources.ringing_png32;
                            caption = OILanguageController.GetInstance.Call.StatusRinging;
                            break;
                        case "Recall":
                            image = Resources.ringing_png32;
                            caption = OILanguageController.GetInstance.Call.StatusRecall;
                            break;
                        case "Talking":
                            image = Resources.busy_png32;
                            caption = OILanguageController.GetInstance.Call.StatusConnected;
                            break;
                        case "Hold":
                            image = Resources.onhold_png32;
                            caption = OILanguageController.GetInstance.Call.StatusHold;
                            break;
                        case "Conferenced":
                            image = Resources.conference_status_png32;
                            caption = OILanguageController.GetInstance.Call.StatusConnected;
                            break;
                    }
                }

                // Image and caption are applied separately, so if a localized caption is empty the
                // image still changes while the old caption stays.
                if (image != null)
                {
                    this.Image = image;
                }

                if (!string.IsNullOrEmpty(caption))
                {
                    this.Caption = caption;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, including ones from the thread check or
                // the resources, and the item keeps its last display.
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
    }
}
