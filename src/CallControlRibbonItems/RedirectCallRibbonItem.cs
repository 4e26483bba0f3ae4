/*
 * Defines the ribbon button that redirects the current call. The constructor sets its feature
 * name, localized caption and icon. OnAction forwards the CallId from currentCallControlInfo to
 * the call manager's RedirectCall. UpdateLanguage refreshes the caption whenever the language
 * changes.
 */
using System;
using System.Reflection;

using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.CallControlRibbonItems
{
    /// <summary>
    /// This class represents the Redirect Button.
    /// </summary>
    public class RedirectCallRibbonItem : InspectorRibbonItems.AbstractCallControlRibbonItem
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RedirectCallRibbonItem"/> class
        /// </summary>
        /// <param name="ribbonTab">The ribbon tab that own this ribbon item.</param>
        public RedirectCallRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.Redirect)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            this.FeatureName = "Call.Control.Redirect";
            this.Caption = OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.RedirectCall;
            this.Image = Properties.Resources.redirect_png32;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Implemented abstract members of AbstractControlRibbonItem

        public override void OnAction()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // The redirect runs only when call information is present and carries a non-empty
                // CallId; an empty or missing id makes the click a no-op.
                if (this.currentCallControlInfo != null && !string.IsNullOrEmpty(this.currentCallControlInfo.CallId))
                {
                    // The call manager is reached by walking
                    // WrappedInspector.Manager.ThisAddIn.Controller, and a null at any step raises
                    // the NullReferenceException caught below.
                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.RedirectCall(this.currentCallControlInfo.CallId);
                }
            }
            catch (NullReferenceException nullEx)
            {
                // Null references are logged as warnings and all other exceptions as errors, so a
                // failed redirect never propagates out of the button action.
                ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(), nullEx.Message, nullEx);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Override Methods

        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The caption is reloaded from the language controller because the value captured in
            // the constructor does not follow later language switches.
            this.Caption = OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.RedirectCall;
            base.UpdateLanguage();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
