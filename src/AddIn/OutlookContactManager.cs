/*
 * Keeps an in-memory list of the contacts in Outlook's default Contacts folder and uses it to
 * answer the contact connector's queries for the name that matches a caller number.
 * GetOutlookContacts opens the folder, shows a modeless progress box and starts a background STA
 * thread running LoadOutlookContacts. That thread converts contact items into OutlookContactInfo
 * until MaxOutlookContactItems is reached, stores them, and posts work to the UI thread that joins
 * the thread and closes the box. After loading, the add, change and move handlers keep the list in
 * step with the folder. Deinitialize stops the loader and clears the list before it releases the
 * shared COM fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvolin.LoggerIF;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Common.MessageBox;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
	public partial class OutlookContactManager : AbstractOutlookContactManager
    {
        #region --- FIELDS ---
        /// <summary>
        /// Supplies the Outlook Application and the Controller whose UIThreadAccessor runs the
        /// loader's follow-up work on the UI thread; Deinitialize sets it to null.
        /// </summary>
        private ThisAddIn thisAddIn;
        /// <summary>
        /// Default Contacts folder, set by GetOutlookContacts; while it is null,
        /// GetOutlookContactItemByEntryId returns null without a lookup.
        /// </summary>
        private Folder contactFolder;
        /// <summary>
        /// Items collection of the folder, kept in a field because the loader thread reads it by
        /// index after GetOutlookContacts has returned.
        /// </summary>
        private Items contactItems;
        private Microsoft.Office.Interop.Outlook.Application outlookApplication;
        /// <summary>
        /// Non-null from the start of loading until the UI-thread callback joins it and clears it;
        /// UnloadOutlookContacts checks it to decide whether to abort.
        /// </summary>
        private Thread retrieveContactThread;
		#endregion
        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Only stores the add-in; no Outlook object is touched until GetOutlookContacts runs.
        /// </summary>
        public OutlookContactManager(ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            this.thisAddIn = thisAddIn;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
        #region --- METHODS ---

        /// <summary>
        /// DisconnectEvents runs first so handlers cannot change the in-memory list while it is
        /// cleared. Unloading, which also stops the loader thread, happens before contactItems is
        /// released because that thread reads it. The server's name queries are let go before the
        /// releases, which throw when loading never got the folder.
        /// </summary>
        public override void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                DisconnectEvents();
                UnloadOutlookContacts();

                DataConnectorManager.Instance.ContactConnector.NotifyGetOutlookContactName -= ContactConnector_NotifyGetOutlookContactName;
                DataConnectorManager.Instance.ContactConnector.NotifyGetOutlookContactNameList -= ContactConnector_NotifyGetOutlookContactNameList;

                // Items is released before the folder it came from; if any release throws, the
                // remaining releases and null assignments are skipped and the exception is only
                // logged.
                Marshal.ReleaseComObject(contactItems);
                contactItems = null;
                Marshal.ReleaseComObject(contactFolder);
                contactFolder = null;
                Marshal.ReleaseComObject(outlookApplication);
                outlookApplication = null;
                thisAddIn = null;
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Resolves the entry id in the store that holds the Contacts folder; returns null when the
        /// folder is not loaded, when the item is not a ContactItem, or when the lookup throws.
        /// </summary>
        public override object GetOutlookContactItemByEntryId(string entryId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                if (contactFolder != null)
                {
                    // The as-cast yields null for items of other types in the folder, such as
                    // distribution lists, so callers get null rather than an exception.
                    ContactItem contactItem = thisAddIn.Application.Session.GetItemFromID(
                        entryId, contactFolder.StoreID) as ContactItem;

                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return contactItem;
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return null;
        }

        #region --- GLOBAL ACCESSIBLE METHODS ---

        /// <summary>
        /// A null recipient gives an empty OutlookContactInfo; otherwise only the name and the
        /// first e-mail address are filled, both taken from the address entry.
        /// </summary>
        public static OutlookContactInfo Convert(Recipient recipient)
        {
            OutlookContactInfo outlookContactInfo = new OutlookContactInfo();

            if (recipient != null)
            {
                outlookContactInfo.Name = recipient.AddressEntry.Name;
                outlookContactInfo.Email1 = ConvertEmailAddressToSMTPType(recipient.Application,
                    recipient.AddressEntry.Type, recipient.AddressEntry.Address);
            }

            return outlookContactInfo;
        }

        /// <summary>
        /// Name prefers FileAs and falls back to FullName only when FileAs is null or empty; with
        /// FileAs "" and FullName "Ann Lee" the name is "Ann Lee". Saved is set to true because the
        /// data comes from an item that already exists in Outlook.
        /// </summary>
        public static OutlookContactInfo Convert(_ContactItem contactItem)
        {
            OutlookContactInfo outlookContactInfo = new OutlookContactInfo();

            if (contactItem != null)
            {
                outlookContactInfo.EntryId = contactItem.EntryID;
                outlookContactInfo.Name = !string.IsNullOrEmpty(contactItem.FileAs) ?
                    contactItem.FileAs : contactItem.FullName;
                outlookContactInfo.Email1 = ConvertEmailAddressToSMTPType(contactItem.Application,
                    contactItem.Email1AddressType, contactItem.Email1Address);
                outlookContactInfo.Email2 = ConvertEmailAddressToSMTPType(contactItem.Application,
                    contactItem.Email2AddressType, contactItem.Email2Address);
                outlookContactInfo.Email3 = ConvertEmailAddressToSMTPType(contactItem.Application,
                    contactItem.Email3AddressType, contactItem.Email3Address);
                outlookContactInfo.PhoneAssistant = contactItem.AssistantTelephoneNumber;
                outlookContactInfo.PhoneBusiness = contactItem.BusinessTelephoneNumber;
                outlookContactInfo.PhoneBusiness2 = contactItem.Business2TelephoneNumber;
                outlookContactInfo.PhoneCallback = contactItem.CallbackTelephoneNumber;
                outlookContactInfo.PhoneCar = contactItem.CarTelephoneNumber;
                outlookContactInfo.PhoneCompanyMain = contactItem.CompanyMainTelephoneNumber;
                outlookContactInfo.PhoneHome = contactItem.HomeTelephoneNumber;
                outlookContactInfo.PhoneHome2 = contactItem.Home2TelephoneNumber;
                outlookContactInfo.PhoneISDNNumber = contactItem.ISDNNumber;
                outlookContactInfo.PhoneMobile = contactItem.MobileTelephoneNumber;
                outlookContactInfo.PhoneOther = contactItem.OtherTelephoneNumber;
                outlookContactInfo.PhonePrimary = contactItem.PrimaryTelephoneNumber;
                outlookContactInfo.CreationTime = contactItem.CreationTime;
                outlookContactInfo.Saved = true;
            }

            return outlookContactInfo;
        }

        /// <summary>
        /// Each address is passed through ExchangeServerWrapper along with its type, so the stored
        /// value depends on that wrapper's conversion.
        /// </summary>
        public static string ConvertEmailAddressToSMTPType(Microsoft.Office.Interop.Outlook.Application application,
            string emailAddressType, string emailAddress)
        {
            return ExchangeServerWrapper.Instance.ConvertToSMTP(application, emailAddressType, emailAddress);
        }

        #endregion
        #region --- LOCAL ACCESSIBLE METHODS ---

        /// <summary>
        /// Runs on the calling thread. The folder, its Items and the item count are fetched here,
        /// and the list capacity is set from that count before the loader thread starts.
        /// </summary>
        private void GetOutlookContacts()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // The box stays open until the loader's finally block posts its close, or until
                // the catch below closes it when setup fails.
                MessageBoxManager.Instance.ShowModelessMessageBox(OILanguageController.GetInstance.InfoMessage.Category,
                OILanguageController.GetInstance.InfoMessage.RetrievingContact,
                OILanguageController.GetInstance.Common.LorvolinPBX);

                // Get Outlook contacts
                contactFolder =
                    thisAddIn.Application.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderContacts) as Folder;
                contactItems = contactFolder.Items;
                SetOutlookContactItemsCapacity(contactItems.Count);
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "Contacts folder has total " + contactItems.Count.ToString() + " items");

                // STA apartment for the COM calls the loader makes; as a background thread it does
                // not keep the process running when Outlook exits.
                retrieveContactThread = new Thread(() => LoadOutlookContacts());
                retrieveContactThread.SetApartmentState(ApartmentState.STA);
                retrieveContactThread.IsBackground = true;
                retrieveContactThread.Start();
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
                // If an exception is thrown before the loader starts, nothing else would close the
                // progress box.
                MessageBoxManager.Instance.CloseModelessMessageBox();
            }
            finally
            {
                // ConnectEvents runs whenever contactItems holds a collection, even when a later
                // step threw; if the folder or its Items could not be obtained, it is skipped.
                if (contactItems != null)
                {
                    ConnectEvents();
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Body of the loader thread, which reads contactItems by index and stores the results
        /// through the base class.
        /// </summary>
        private void LoadOutlookContacts()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                List<IContactContextMenu> contactInfos = new List<IContactContextMenu>(MaxOutlookContactItems);
                // Outlook Items are indexed from 1 to Count. Items that are not ContactItem are
                // skipped and do not count toward the cap; with a cap of 1000 and 1500 contacts,
                // only the first 1000 are stored and the limit notice follows.
                for (int i = 1; contactInfos.Count < MaxOutlookContactItems && i <= contactItems.Count; ++i)
                {
                    ContactItem contactItem = contactItems[i] as ContactItem;
                    if (contactItem != null)
                    {
                        contactInfos.Add(Convert(contactItem));
                    }
                }

                // The list is stored in one call after the loop, not item by item.
                SetOutlookContactItems(contactInfos);
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(),
                    "Total contacts loaded into memory = " + TotalOutlookContactItems().ToString() + " items");

                // Posted to the UI thread so that the join and the clearing of the field happen
                // where UnloadOutlookContacts also reads retrieveContactThread.
                thisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(() =>
                    {
                        retrieveContactThread.Join();
                        retrieveContactThread = null;
                    }));
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            finally
            {
                // Always posted, even after an exception, so the progress box opened in
                // GetOutlookContacts is closed. The limit notice is shown only when the stored
                // total has reached MaxOutlookContactItems.
                thisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(() =>
                    {
                        MessageBoxManager.Instance.CloseModelessMessageBox();

                        //check if contact limit is reached
                        if (TotalOutlookContactItems() >= MaxOutlookContactItems)
                        {
                            MessageBoxManager.Instance.ShowModalMessageBox(OILanguageController.GetInstance.InfoMessage.Category,
                                OILanguageController.GetInstance.InfoMessage.ContactLimitReached,
                                MessageBoxForm.ButtonType.OK, MessageBoxForm.IconType.Information);
                        }
                    }));
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Removes the first in-memory entry with the moved contact's EntryID. Cancel is left
        /// unchanged, so the move itself goes ahead.
        /// </summary>
        private void ContactFolder_BeforeItemMove(object Item, MAPIFolder MoveTo, ref bool Cancel)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                ContactItem contactItem = Item as ContactItem;

                if (contactItem != null)
                {
                    RemoveFirstOutlookContactItemByEntryId(contactItem.EntryID);
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Converts the whole changed item again and replaces the first entry whose EntryID
        /// matches.
        /// </summary>
        private void ContactItems_ItemChange(object Item)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                ContactItem contactItem = Item as ContactItem;

                if (contactItem != null)
                {
                    OutlookContactInfo outlookContactInfo = Convert(contactItem);
                    UpdateFirstOutlookContactItemByEntryId(outlookContactInfo.EntryId, outlookContactInfo);
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// A new item is converted and appended; a false result from AddOutlookContactItem is
        /// logged as a warning that the buffer is full, and the contact is not kept.
        /// </summary>
        private void ContactItems_ItemAdd(object Item)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                ContactItem contactItem = Item as ContactItem;

                if (contactItem != null)
                {
                    OutlookContactInfo outlookContactInfo = Convert(contactItem);
                    if (!AddOutlookContactItem(outlookContactInfo))
                    {
                        ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(),
                            "Outlook contacts buffer is full, not able to add the new contact");
                    }
                    else
                    {
                        DebugLog.Instance.Info(MethodBase.GetCurrentMethod(),
                            "Contact (" + outlookContactInfo.Name + ") added into memory");
                    }
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Aborts the loader if it is still running and waits for it, then clears the in-memory
        /// list, so the loader cannot fill it again. The loader's finally block still runs on abort
        /// and posts the close of the progress box.
        /// </summary>
        private void UnloadOutlookContacts()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                if (retrieveContactThread != null && retrieveContactThread.IsAlive)
                {
                    retrieveContactThread.Abort();
                    retrieveContactThread.Join();
                }

                ClearOutlookContactItems();
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
        #region --- EMPTY_IMPLEMENTATIONS ---

        /// <summary>
        /// Inspector and explorer tracking needs no work in this manager, so these overrides do
        /// nothing.
        /// </summary>
        public override void AddInspector(object wrappedInspector)
        {
        }

        public override void RemoveInspector(Guid wrappedInspectorGuid)
        {
        }

        public override void AddExplorer(object wrappedExplorer)
        {
        }

        public override void RemoveExplorer(Guid wrappedExplorerGuid)
        {
        }

        #endregion

        #region --- EVENTS ---

        /// <summary>
        /// Always sends a response, with an empty name when no stored contact matches, so each
        /// query gets an answer.
        /// </summary>
        private void ContactConnector_NotifyGetOutlookContactName(string callerNumber)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Retrieve the first matched contact name
            IContactContextMenu iContactContextMenu = GetFirstOutlookContactInfoByNumber(callerNumber);
            if (iContactContextMenu != null)
            {
                DataConnectorManager.Instance.ContactConnector.GetOutlookContactNameResponse(callerNumber,
                    iContactContextMenu.Name);
            }
            else
            {
                DataConnectorManager.Instance.ContactConnector.GetOutlookContactNameResponse(callerNumber,
                    string.Empty);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// ContactConnector_NotifyGetOutlookContactNameList
        /// </summary>
        /// <param name="callerNumbers"></param>
        private void ContactConnector_NotifyGetOutlookContactNameList(List<string> callerNumbers)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // callerNumbers must not be null. Duplicates are looked up once, so ["100", "200",
            // "100"] yields a dictionary with two keys.
            List<string> distinctCallerNumbers = callerNumbers.Distinct().ToList();
            Dictionary<string, string> dicCallerNameList = new Dictionary<string, string>();
            foreach (string number in distinctCallerNumbers)
            {
                // Retrieve the first matched contact name for the number
                IContactContextMenu iContactContextMenu = GetFirstOutlookContactInfoByNumber(number);
                if (iContactContextMenu != null)
                {
                    dicCallerNameList[number] = iContactContextMenu.Name;
                }
                else
                {
                    dicCallerNameList[number] = string.Empty;
                }
            }

            // The whole batch is answered in one response, keyed by number.
            DataConnectorManager.Instance.ContactConnector.GetOutlookContactNameListResponse(dicCallerNameList);

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }


        #endregion
        #endregion
    }
}
