/*
 * Builds the unified-messaging ribbon tab for one inspector window, doing all of its work once in
 * the constructor. It checks the open item's X-Mailer header for "NS1000", asks the attachment
 * manager for the message type, and gathers the attached sound and fax files for that type. It
 * then fills the ribbon item collection with seven items, each given this tab. Items can then read
 * the public state: FilePathCollection, MessageType and IsNS1000Visible.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.LoggerIF;

using Microsoft.Office.Core;

using LIF = Lorvolin.LoggerIF;
using Marshal = System.Runtime.InteropServices.Marshal;
using Outlook = Microsoft.Office.Interop.Outlook;
using InspectorNS1000ContactRibbonDropDownItem = Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.InspectorContactRibbonNS1000Item;
using NS1000PlayBackWithPhoneWithMenuItem      = Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems.PlayBackWithPhoneWithMenuRibbonItem;
using NS1000PlayBackWithPCWithMenuItem         = Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems.PlayBackWithPCWithMenuRibbonItem;
using NS1000PlayBackWithPhoneWithoutMenuItem   = Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems.PlayBackWithPhoneWithoutMenuRibbonItem;
using NS1000PlayBackWithPCWithoutMenuItem      = Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems.PlayBackWithPCWithoutMenuRibbonItem;
using NS1000ViewFaxItem                        = Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems.ViewFaxRibbonItem;
using NS1000SettingsItem                       = Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems.NS1000RibbonItems.SettingsRibbonItem;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab
{
    public class InspectorNS1000RibbonTab : AbstractInspectorRibbonTab
    {
        #region "変数"

        /// <summary>
        /// Stays false unless the open item is a MailItem whose X-Mailer header contains "NS1000".
        /// </summary>
        private bool isNS1000;
        /// <summary>
        /// Stays null if the constructor returns early or throws before the dictionary is created.
        /// </summary>
        private Dictionary<FileType, List<FileInfo>> filePathCollection;
        #endregion

        #region "プロパティ"
        /// <summary>
        /// 音声ファイル、PDF ファイルのパスの取得
        /// キーは FileType の値
        /// </summary>
        public Dictionary<FileType, List<FileInfo>> FilePathCollection
        {
            // Hands out the tab's own dictionary, so a caller that changes it changes what every
            // ribbon item sees.
            get { return this.filePathCollection; }
        }

        /// <summary>
        /// Set once by the constructor. Assigning a new value later does not rebuild
        /// FilePathCollection.
        /// </summary>
        public MessageType MessageType { get; set; }
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// ユニファイドメッセージング機能のタブを生成する
        /// </summary>
        public InspectorNS1000RibbonTab(
            Inspector.WrappedInspector wrappedInspector,
            Microsoft.Office.Core.IRibbonUI ribbon)
            : base(wrappedInspector, ribbon)
        {
            Logger log = LIF.DebugLog.Instance;
            log.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // Returning here leaves Name unset, MessageType at its default and
                // FilePathCollection null, and adds no ribbon items.
                if (wrappedInspector == null)
                {
                    return;
                }

                this.Name = "Unified Messaging";

                // The as cast gives null for any item that is not a MailItem, so isNS1000 stays
                // false. MessageType and the attachment paths below are still read from the same
                // CurrentItem.
                Outlook.MailItem msg = wrappedInspector.Inspector.CurrentItem as Outlook.MailItem;
                if (msg != null)
                {
                    // MailItem から NS1000 由来のものかを判別
                    string xmailer =
                        Lorvolin.CA.OutlookIntegration2007.Helper.ExtendedMapiHelper.Instance.ReadMessageHeader(msg, "X-Mailer" );
                    // Contains is an ordinal, case-sensitive match, so "NS1000 Voice Mail" sets
                    // the flag but "ns1000" does not.
                    if ( !string.IsNullOrEmpty(xmailer) && xmailer.Contains("NS1000"))
                    {
                        this.isNS1000 = true;
                    }
                    
                }
                msg = null;

                this.MessageType =
                    wrappedInspector.Manager.ThisAddIn.EmailManager.AttachmentManager.GetMessageType(
                            wrappedInspector.Inspector.CurrentItem);

                // Only the keys for the message type are present: Sound and DoubleSound give Sound,
                // Fax gives Fax, FaxWithSound gives both, and any other type leaves the dictionary empty.
                // Readers must check for the key, since the indexer throws when it is absent.
                this.filePathCollection = new Dictionary<FileType, List<FileInfo>>();
                // DoubleSound still yields a single Sound entry, holding whatever list
                // GetAttachedSoundPath returns.
                if (this.MessageType == MessageType.Sound ||
                    this.MessageType == MessageType.FaxWithSound ||
                    this.MessageType == MessageType.DoubleSound)
                {
                    // 添付ファイルから音声ファイルのパスを取得
                 this.filePathCollection[FileType.Sound]=
                        wrappedInspector.Manager.ThisAddIn.EmailManager.AttachmentManager.GetAttachedSoundPath(
                             wrappedInspector.Inspector.CurrentItem);                               
                }
                if (this.MessageType == MessageType.Fax ||
                    this.MessageType == MessageType.FaxWithSound)
                {
                    // 添付ファイルから PDF ファイルのパスを取得
                    this.filePathCollection[FileType.Fax] =
                        wrappedInspector.Manager.ThisAddIn.EmailManager.AttachmentManager.GetAttachedFaxPath(
                            wrappedInspector.Inspector.CurrentItem);
                }

                // Clearing first leaves only the seven items added below in the collection.
                this.RibbonItemCollection.Clear();
                // Each item is built with this tab, so it can reach the file lists and message
                // type set above.
                this.RibbonItemCollection.Add("Contact",
                    new InspectorNS1000ContactRibbonDropDownItem(this));
                this.RibbonItemCollection.Add("ViewFax",
                    new NS1000ViewFaxItem(this));
                this.RibbonItemCollection.Add("PlayBackWithPhoneWithMenu",
                    new NS1000PlayBackWithPhoneWithMenuItem(this));
                this.RibbonItemCollection.Add("PlayBackWithPCWithMenu",
                    new NS1000PlayBackWithPCWithMenuItem(this));
                this.RibbonItemCollection.Add("PlayBackWithPhoneWithoutMenu",
                    new NS1000PlayBackWithPhoneWithoutMenuItem(this));
                this.RibbonItemCollection.Add("PlayBackWithPCWithoutMenu",
                    new NS1000PlayBackWithPCWithoutMenuItem(this));
                this.RibbonItemCollection.Add("Settings",
                     new NS1000SettingsItem(this));
                this.Invalidate();
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the constructor returns normally with whatever
                // state it had reached. For example, a throw from GetAttachedFaxPath keeps the
                // Sound entry but adds no ribbon items.
                LIF.ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
            }
            log.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region "メソッド"
        /// <summary>
        /// 音声機能タブ表示フラグを取得します。
        /// </summary>
        /// <returns>true: 音声機能タブ表示済み/false: 音声機能タブ未表示</returns>
        public bool IsNS1000Visible()
        {
             // Returns the header-check flag fixed in the constructor. Nothing here looks at the
             // ribbon's current display.
             Logger log = LIF.DebugLog.Instance;
             log.Enter(MethodBase.GetCurrentMethod());
             log.Exit(MethodBase.GetCurrentMethod());
             
             return this.isNS1000;
        }
        #endregion
    }
}
