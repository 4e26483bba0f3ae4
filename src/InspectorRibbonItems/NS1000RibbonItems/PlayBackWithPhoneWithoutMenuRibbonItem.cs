// --------------------------------------------------------------------------
// 機能概要:録音再生ボタンのカスタマイズ処理
// 注記事項:なし
// --------------------------------------------------------------------------

using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems
{
    /// <summary>
    /// 音声再生ボタンの機能クラス
    /// </summary>
    class PlayBackWithPhoneWithoutMenuRibbonItem : AbstractNS1000RibbonItem
    {
        #region フィールド

        /// <summary>
        /// 音声ファイルパスリスト
        /// </summary>
        private List<FileInfo> soundPathList;
        #endregion

        #region メソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ribbonTab">リボン</param>
        internal PlayBackWithPhoneWithoutMenuRibbonItem(InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            this.FeatureName = "NS1000.PlayBackWithPhoneWithoutMenu";
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPhone;
            this.Image = Resources.playbackphone_png32;
            // If the tab is null, has no path collection, or has no sound entry, soundPathList
            // stays null, and OnAction then does nothing on click.
            if (ribbonTab != null && ribbonTab.FilePathCollection != null
                && ribbonTab.FilePathCollection.ContainsKey(FileType.Sound))
            {
                // The field refers to the same list object that the tab's collection holds, so
                // later changes to that list are seen here.
                this.soundPathList = ribbonTab.FilePathCollection[FileType.Sound];
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// 再生ボタンのクリックイベント
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // A null or empty list makes the click a no-op; when several sound files exist, only
            // the first one is used.
            if (this.soundPathList != null && this.soundPathList.Count > 0)
            {
                // FileInfo.Name gives just the file name without its directory, so CallUma
                // receives a name such as "a.wav" rather than a full path.
                WrappedInspector.Manager.ThisAddIn.Controller.UmaManager.CallUma(this.soundPathList[0].Name);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// 言語アップデートする。
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // The caption is read again from the language controller so the button text follows a
            // language switch, and it is set before the base update runs.
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPhone;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }
        #endregion
    }
}
