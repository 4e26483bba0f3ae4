/*
 * Turns a ribbon button press into a request that the call manager send the current call to voice
 * mail. The constructor sets the feature name, the localized caption and the image. OnAction reads
 * the call id from the inherited currentCallControlInfo and passes it to CallManager.TransferToVM.
 * UpdateLanguage rereads the caption whenever the language changes.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Reflection;

using Microsoft.Office.Core;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems;

namespace Lorvolin.CA.OutlookIntegration2007.CallControlRibbonItems
{
    /// <summary>
    /// Represents a 'Transfer to VM' button.
    /// </summary>
    public class TransferVmCallRibbonItem : AbstractCallControlRibbonItem
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="ribbonTab">The ribbon tab.</param>
        public TransferVmCallRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.TransferToVm)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The feature name identifies this button as the transfer-to-voice-mail control.
            FeatureName = "Call.Control.TransferToVM";

            Caption = OILanguageController.GetInstance.Call.TransferToVM;
            Image = Resources.transfertoVM_png32;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #region IEvent implementation
        /// <summary>
        /// Wrapped inspector executes this method to notify that this item is pressed.
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // With no call info, or with a null or empty call id, the press is ignored and no
                // transfer request is sent.
                if (currentCallControlInfo != null && !String.IsNullOrEmpty(currentCallControlInfo.CallId))
                {
                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.TransferToVM(currentCallControlInfo.CallId);
                }
            }
            catch (NullReferenceException e)
            {
                // A NullReferenceException anywhere along the
                // WrappedInspector.Manager.ThisAddIn.Controller.CallManager chain is only logged
                // as a warning. Any other exception is logged as an error. Neither exception
                // leaves the handler.
                ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Language implementation
        /// <summary>
        /// Updates the language.
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The caption is set before the base call, so the new text is already in place when
            // the base update runs.
            Caption = OILanguageController.GetInstance.Call.TransferToVM;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
