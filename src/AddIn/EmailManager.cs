/*
 * Opens a new Outlook mail item through the add-in's application object, adds each given email
 * address as a To recipient, and shows the message in a non-modal compose window. The constructor
 * stores the add-in and creates an attachment manager. Deinitialize drops the add-in reference,
 * after which Compose only logs a warning. AddRecipient is called once per entry and returns the
 * same mail item it was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
    public class EmailManager : IMessageManager
    {
        #region Private Member

        /// <summary>
        /// Set by the constructor and cleared by Deinitialize; Compose checks it for null before
        /// any Outlook call.
        /// </summary>
        private ThisAddIn thisAddIn = null;
        private IAttachmentManager attachmentManager;
        #endregion

        #region Property
        public IAttachmentManager AttachmentManager
        {
            get { return attachmentManager; }
        }

        #endregion
        #region Public Method
        public EmailManager(ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.thisAddIn = thisAddIn;
            attachmentManager = new AttachmentManager();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (thisAddIn != null)
            {
                thisAddIn = null;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #region IMessageManager メンバ

        /// <summary>
        /// インターフェースを実装する
        /// </summary>
        public void Compose(List<EmailInfo> emailInfoList)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                if (thisAddIn != null && thisAddIn .Application != null )
                {
                    // The cast assumes CreateItem with olMailItem yields a MailItem; if it throws,
                    // the catch below logs it and no window appears.
                    MailItem outgoingMail = (MailItem)thisAddIn.Application.CreateItem(OlItemType.olMailItem);
         
                    // A null list still opens an empty compose window.
                    if(emailInfoList != null)
                    {
                        foreach (var emailInfo in emailInfoList)
                        {
                            // The address is passed as the name too, so the fallback in
                            // AddRecipient re-adds the same string.
                            outgoingMail = AddRecipient(outgoingMail, emailInfo, emailInfo.Email);                            
                        }
                    }
                    // Display(false) opens the window non-modally, so Compose returns before the
                    // user sends; the local COM reference is then released.
                    outgoingMail.Display(false);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(outgoingMail);
                    outgoingMail = null;
                }
                else
                {
                    ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(), "thisAddin object is null");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including COM errors from Outlook, is logged and swallowed, so
                // callers get no exception.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #endregion

        #region Private Method

        /// <summary>
        /// email id を outlook Reciptientsに設定する。
        /// </summary>
        private static MailItem AddRecipient(MailItem outgoingMail, EmailInfo emailInfo, string name)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Recipient objRecipient = outgoingMail.Recipients.Add(name);

            if (objRecipient != null)
            {
                // If Outlook cannot resolve the entry, the recipient just added is removed by its
                // 1-based index (Count) and the raw email is added in its place; with two
                // recipients already present, Count is 3 and index 3 is removed.
                if (!(objRecipient.Resolve()))
                {
                    outgoingMail.Recipients.Remove(outgoingMail.Recipients.Count);
                    objRecipient = outgoingMail.Recipients.Add(emailInfo.Email);
                }
                // Every entry goes on the To line; ResolveAll then re-checks all recipients, so
                // each call resolves the whole list again.
                objRecipient.Type = (int)OlMailRecipientType.olTo;
                outgoingMail.Recipients.ResolveAll();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());

            return outgoingMail;
        }

        #endregion
    }
}
