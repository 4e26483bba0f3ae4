/*
 * Ribbon button that opens a fax file: it takes the tab's fax file list at construction and, on
 * click, hands the first file's full path to the default application, showing a modal error
 * message when that launch reports failure.
 */
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.LoggerIF;


namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems {
    internal class ViewFaxRibbonItem : AbstractNS1000RibbonItem {

        #region Private Field
        /// <summary>
        /// Null when the tab has no Fax entry; otherwise the tab's own list object.
        /// </summary>
        private List<FileInfo> faxFilePath;
        #endregion

        #region Constructar
        internal ViewFaxRibbonItem(InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab) {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            FeatureName = "NS1000.ViewFax";
            Caption = OILanguageController.GetInstance.NS1000.ViewFax;
            Image = Resources.fax_png32;
            // A null tab, a null collection or a missing Fax key leaves the list null, so OnAction
            // does nothing.
            if (ribbonTab != null && ribbonTab.FilePathCollection != null && ribbonTab.FilePathCollection.ContainsKey(FileType.Fax)) {
                faxFilePath = ribbonTab.FilePathCollection[FileType.Fax];
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Override Method
        public override void OnAction() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Only the first file is opened, even when several are listed; an empty list does
            // nothing.
            if (faxFilePath != null && faxFilePath.Count > 0) {
                // A false result from StartDefaultApplication is the only failure shown to the
                // user.
                if(!ProcessHelper.Instance.StartDefaultApplication(faxFilePath[0].FullName)) {
                    MessageBoxManager.Instance.ShowModalMessageBox(OILanguageController.GetInstance.ErrorMessage.Category, OILanguageController.GetInstance.ErrorMessage.ErrorFailedToViewFax);
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion
        #region Overwrite
        protected override void UpdateLanguage() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // The caption is reloaded from the current language before the base update runs.
            Caption = OILanguageController.GetInstance.NS1000.ViewFax;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
