using System.Collections.Generic;
using System.Reflection;

using Microsoft.Office.Core;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using System.IO;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems
{
    /// <summary>
    /// Represents a 'Play back with PC' button.
    /// </summary>
    class PlayBackWithPCWithoutMenuRibbonItem : AbstractNS1000RibbonItem
    {
        /// <summary>
        /// The sound path list.
        /// </summary>
        List<FileInfo> soundPathList;

        #region Constructors
        /// <summary>
        /// The constructor.
        /// </summary>
        internal PlayBackWithPCWithoutMenuRibbonItem(InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            FeatureName = "NS1000.PlayBackWithPCWithoutMenu";

            Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPC;
            Image = Resources.playbackPC_png32;

            // The list stays null when the tab or its collection is missing or has no Sound entry.
            // OnAction then does nothing instead of showing an error.
            if(ribbonTab != null && ribbonTab.FilePathCollection != null && ribbonTab.FilePathCollection.ContainsKey(FileType.Sound))
            {
                this.soundPathList = ribbonTab.FilePathCollection[FileType.Sound];
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region IEvent implementation
        /// <summary>
        /// Wrapped inspector executes this method to notify that this item is pressed.
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The file list is captured once at construction, so files added to the collection
            // later are not seen by this button.
            if(soundPathList != null)
            {
                // Only the first file is played. An empty list is skipped without a message, and
                // the error box appears only when starting the default player returns false.
                if ((soundPathList.Count > 0) && 
                    (ProcessHelper.Instance.StartDefaultApplication(soundPathList[0].FullName) == false))
                {
                    OutlookIntegrationCommon.AddIn.MessageBoxManager.Instance.ShowModalMessageBox(OILanguageController.GetInstance.ErrorMessage.Category, OILanguageController.GetInstance.ErrorMessage.ErrorFailedToPlaySound);
                }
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
            Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPC;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
