/*
 * Ribbon button that parks the call tracked by its call-control base class. It sets a feature key,
 * caption and image when built, sends the tracked call id to the call manager when pressed, and
 * refreshes its caption when the language changes.
 */
using System;

using Lorvolin.LoggerIF;

using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Language;

using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Lorvolin.CA.OutlookIntegration2007.Properties;

using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegration2007.CallControlRibbonItems
{
    public class CallParkRibbonItem : AbstractCallControlRibbonItem
    {
        public CallParkRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.Park)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Key passed to FeatureManager in the base UpdateAvailability; together with the Park
            // entry of the call's button map it decides visibility and enablement.
            FeatureName = "Call.Control.Park";
            Caption     = OILanguageController.GetInstance.Call.ParkCall;
            Image       = Resources.callpark_png32;

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public override void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Nothing is sent until Activate or a matching command has set the tracked call,
                // and an empty call id is skipped too.
                if ((currentCallControlInfo != null) && (String.IsNullOrEmpty(currentCallControlInfo.CallId) == false))
                {
                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.ParkCall(currentCallControlInfo.CallId);
                }
            }
            catch (NullReferenceException ex)
            {
                // A null link in the chain to the call manager is logged as a warning, anything
                // else as an error; neither escapes to the caller.
                ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // The caption is re-read before the base call invalidates the ribbon, so GetLabel
            // returns the new text.
            Caption = OILanguageController.GetInstance.Call.ParkCall;
            base.UpdateLanguage();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
    }
}
