/*
 * Ribbon menu item for playing back sound files by phone: it takes the tab's sound file list at
 * construction and, when its dynamic menu content is requested, builds RibbonX XML with one button
 * per file, each carrying that file's name.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using DebugLog = Lorvolin.LoggerIF.DebugLog;
using ErrorLog = Lorvolin.LoggerIF.ErrorLog;

using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.Properties;  



namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems {
    /// <summary>
    /// Playback Wave File Ribbon
    /// </summary>
    internal class PlayBackWithPhoneWithMenuRibbonItem : AbstractNS1000RibbonItem{

        #region Private Field
        /// <summary>
        /// Null when the tab has no sound entry; otherwise the same list object the tab holds.
        /// </summary>
        private List<FileInfo> soundPathList;
        #endregion

        #region Constructar
        internal PlayBackWithPhoneWithMenuRibbonItem(InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab) {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // FeatureName is the key CheckSupported passes to OutlookWindowManager.
            FeatureName = "NS1000.PlayBackWithPhoneWithMenu";
            Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPhone;
            Image = Resources.playbackphone_png32;
            // A null tab, a null collection or no Sound key leaves the list null, which makes the
            // menu content an empty string.
            if (ribbonTab != null && ribbonTab.FilePathCollection != null && ribbonTab.FilePathCollection.ContainsKey(FileType.Sound)) {
                soundPathList = ribbonTab.FilePathCollection[FileType.Sound];
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }   
        #endregion

        #region Override Method
        protected override void UpdateLanguage() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Reloads the caption from the current language before the base update runs.
            Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPhone;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        /// <summary>
        /// GetContentが呼ばれるとき呼ばれる
        /// </summary>
        /// <returns>動的に生成されたメニューのXMLを返す</returns>
        public override string GetContent() {
            // The exit entry is logged before the menu is built, because building happens in the
            // return expression.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return this.CreateDynamicMenu();
        }

        /// <summary>
        /// Create Dynamic Menu
        /// </summary>
        /// <returns>Menu XML Description</returns>
        private string CreateDynamicMenu() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Stays empty when there are no sound files, so the content returned is an empty
            // string.
            StringBuilder returnValue = new StringBuilder(string.Empty);
            try {
                if (soundPathList != null && soundPathList.Count > 0) {
                    // Two files, say a.wav and b.wav, give the menu start, two buttons and the
                    // menu end, in list order.
                    returnValue.Append(RibbonXControls.GetRibbonXmlMenuInitialize);
                    foreach (FileInfo item in soundPathList) {
                        
                        // Only the name of each file, without its folder, goes into the button;
                        // the label and click callback names are the same for every button.
                        returnValue.Append(RibbonXControls.CreateRibbonXmlButtonWithCallbackLabel(
                            RibbonXControls.GetButtonId,
                            "GetPlaybackWithPhoneAndPCRibbonLabel",
                             "true",
                             "true",
                             "PlayBackWithPhoneRibbonMenuItemClicked",
                             item.Name));                        
                    }
                    returnValue.Append(RibbonXControls.GetRibbonXmlMenuEnd);
                }
            } catch (Exception ex) {
                // On an exception the error is logged, and whatever was appended before it is
                // still returned.
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return returnValue.ToString();
        }

        #endregion
    }
}
