/*
 * Ribbon item on the NS1000 inspector tab that offers playback on the PC as a dynamic menu, with
 * one button for each sound file. The constructor sets the feature name, caption and image, and
 * takes the sound file list from the tab's FilePathCollection. GetContent builds the RibbonX menu
 * XML from that list each time it is requested, and UpdateLanguage refreshes the caption when the
 * language changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.LoggerIF;
using System.IO;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls;
using Lorvolin.CA.OutlookIntegration2007.Properties;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems
{
    internal class PlayBackWithPCWithMenuRibbonItem : AbstractNS1000RibbonItem
    {
        /// <summary>
        /// Stays null when the tab or its collection is missing or has no Sound entry, and then the
        /// menu is empty.
        /// </summary>
        private List<FileInfo> soundPathList;

        /// <summary>
        /// PlayBackWithPCWithMenuRibbonItem
        /// </summary>
        /// <param name="ribbonTab"></param>
        internal PlayBackWithPCWithMenuRibbonItem(InspectorRibbonTab.InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            
            FeatureName = "NS1000.PlayBackWithPCWithMenu";
            Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPC;
            Image = Resources.playbackPC_png32;
            if(ribbonTab != null && 
                ribbonTab.FilePathCollection != null && 
                ribbonTab.FilePathCollection.ContainsKey(FileType.Sound))
            {
                soundPathList = ribbonTab.FilePathCollection[FileType.Sound];
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }


        /// <summary>
        /// GetContent
        /// </summary>
        /// <returns></returns>
        public override string GetContent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // The XML is rebuilt on every call, so it reflects the list as it stands at that
            // moment.
            return CreateDynamicMenu();
        }

        /// <summary>
        /// Update Language
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPC;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #region "Private Method"


        /// <summary>
        /// Create Dynamic Menu
        /// </summary>
        /// <returns></returns>
        private String CreateDynamicMenu()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            StringBuilder strBuilder = new StringBuilder(string.Empty);

            try
            {
                // A missing or empty list returns an empty string, without even the menu start and
                // end tags.
                if (soundPathList != null &&
                    soundPathList.Count > 0)
                {
                    strBuilder.Append(RibbonXControls.GetRibbonXmlMenuInitialize);
                    foreach (FileInfo file in soundPathList)
                    {
                        // Each button gets an id from GetButtonId, its label from the
                        // GetPlaybackWithPhoneAndPCRibbonLabel callback and its click from
                        // PlayBackWithPCRibbonMenuItemClicked, and it carries the file's full
                        // path.
                        strBuilder.Append(RibbonXControls.CreateRibbonXmlButtonWithCallbackLabel(
                            RibbonXControls.GetButtonId,
                            "GetPlaybackWithPhoneAndPCRibbonLabel",
                            "true",
                            "true",
                            "PlayBackWithPCRibbonMenuItemClicked",
                            file.FullName));
                    }
                    strBuilder.Append(RibbonXControls.GetRibbonXmlMenuEnd);
                }
            }
            catch (Exception ex)
            {
                // Only logged; whatever XML was appended before the exception is still returned.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return strBuilder.ToString();
        }
        #endregion
    }
}
