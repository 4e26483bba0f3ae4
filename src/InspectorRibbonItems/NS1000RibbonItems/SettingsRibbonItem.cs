using System;
using System.Reflection;

using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems
{
    /// <summary>
    /// This class represents Settings button on Inspector tab 
    /// of NS1000.
    /// </summary>
    internal class SettingsRibbonItem :
        AbstractNS1000RibbonItem
    {
        /// <summary>
        /// Initializes a new instance of the SettingsRibbonItem class.
        /// </summary>
        /// <param name="ribbonTab">Inspector tab.</param>
        internal SettingsRibbonItem(InspectorNS1000RibbonTab ribbonTab) :
                                  base(ribbonTab)
        {
            // The feature name, caption and image are fixed here; later language changes update
            // only the caption.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Set feature name.
            FeatureName = "NS1000.Settings";

            // Set label of button.
            Caption = OILanguageController.GetInstance.NS1000.Settings;

            // Set image of button.
            Image = Properties.Resources.setting_png32;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Invokes Settings-related process if this button is clicked.
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Show web maintenance console.
                string url =
                    WrappedInspector.Manager.ThisAddIn.Controller.SettingsManager.GetWebMCUrl;
                // A false result means the browser could not be started for this URL, which is
                // treated as the console being unavailable.
                if (!ProcessHelper.Instance.StartDefaultBrowser(url))
                {
                    // Only the failed start is reported to the user; exceptions go to the error
                    // log without a message box.
                    MessageBoxManager.Instance.ShowModalMessageBox(OILanguageController.GetInstance.ErrorMessage.Category,
                        OILanguageController.GetInstance.ErrorMessage.ErrorWebMcURLNotAvailable);
                }
            }
            catch (Exception ex)
            {
                // Swallowed after logging so a failed click never propagates out of the ribbon
                // callback.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update language setting at run time
        /// of Settings button.
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The caption is reset before the base update, so the base class sees the label in the
            // newly chosen language.
            Caption = OILanguageController.GetInstance.NS1000.Settings;
            base.UpdateLanguage();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
