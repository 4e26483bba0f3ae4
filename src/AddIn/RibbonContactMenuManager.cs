/*
 * Fills a ribbon contact menu with contact entries taken from an Outlook mail, contact or
 * distribution list item. PopulateContactMenu makes a fresh menu, gives it the add-in's
 * controller, and then picks a path by item type. Mail items go one of two ways: a caller path
 * driven by message headers, or a sender-and-recipient path that searches contacts by name and
 * addresses. The menu and the contactListItems and distListItems lists live in the base class, and
 * each path writes into them through the inherited insert helpers. PopulateContactMenuForContacts
 * is a separate entry point that appends to those lists instead of building a menu.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegration2007.Helper;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonContact;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
    public sealed class RibbonContactMenuManager : AbstractContactMenuManager
    {
        public RibbonContactMenuManager(ThisAddIn thisAddIn) : base(thisAddIn, typeof(RibbonContactMenu))
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Caller path: the Caller-ID header becomes the menu's phone number, and contacts found
        /// for that number are inserted as recipients, not senders. An empty header inserts nothing
        /// but still leaves PhoneNumber set to whatever the header read returned.
        /// </summary>
        void PopulateCallerContactMenu(MailItem mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (mailItem != null)
            {
                contactMenu.PhoneNumber = ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "Caller-ID");
                if (!String.IsNullOrEmpty(contactMenu.PhoneNumber))
                {
                    List<IContactContextMenu> outlookContactList = GetOutlookContacts(contactMenu.PhoneNumber);
                    InsertRecipientList(outlookContactList);
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Converts the sender address to SMTP form using its type, then passes the display name,
        /// the raw address and the SMTP address together to the search. The results go in as
        /// senders.
        /// </summary>
        void PopulateEmailContactMenuOfSender(MailItem mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (mailItem != null)
            {
                //Get Senders
                string senderSmtpAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(mailItem.Application, mailItem.SenderEmailType, mailItem.SenderEmailAddress);
                List<IContactContextMenu> senderContactList = SearchContactList(mailItem.SenderName, mailItem.SenderEmailAddress, senderSmtpAddress);
                InsertSenderList(senderContactList);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Only To, CC and BCC recipients are used; any other recipient type is skipped.
        /// </summary>
        void PopulateEmailContactMenuOfRecipients(MailItem mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (mailItem != null)
            {
                //Get Recipients
                foreach (Recipient recipient in mailItem.Recipients)
                {
                    if ((recipient.Type == (int)OlMailRecipientType.olTo) ||
                        (recipient.Type == (int)OlMailRecipientType.olCC) ||
                        (recipient.Type == (int)OlMailRecipientType.olBCC))
                    {
                        string recipientSmtpAddress = string.Empty;
                        List<IContactContextMenu> contextMenus = new List<IContactContextMenu>();

                        //Recipient.DisplayType
                        bool isDistList = false;
                        // If reading DisplayType throws, the recipient is handled as an ordinary
                        // address rather than a list.
                        try
                        {
                            isDistList = recipient.DisplayType == OlDisplayType.olDistList;
                        }
                        catch
                        {
                        }

                        if (isDistList)
                        {
                            bool isSuccessful = true;
                            AddressEntries entries = null;
                            // Expanding the members can throw; the flag records this so the list
                            // is then handled as one address.
                            try
                            {
                                entries = recipient.AddressEntry.Members;
                            }
                            catch (System.Exception)
                            {
                                isSuccessful = false;
                            }

                            if (isSuccessful == false) // Case 1: the members of the distribution list cannot be expanded
                            {
                                // Fallback: the list's own address entry is searched like a single
                                // recipient.
                                recipientSmtpAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(recipient.Application, recipient.AddressEntry.Type, recipient.AddressEntry.Address);
                                contextMenus = SearchContactList(recipient.AddressEntry.Name, recipient.AddressEntry.Address, recipientSmtpAddress);
                                InsertRecipientList(contextMenus);
                            }
                            else // Case 2:Normally, get expanded members' address
                            {
                                // Each expanded member is converted and searched separately, so a
                                // list of three members yields three searches and three inserts.
                                foreach (AddressEntry entry in entries)
                                {
                                    recipientSmtpAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(entry.Application, entry.Type, entry.Address);
                                    contextMenus = SearchContactList(entry.Name, entry.Address, recipientSmtpAddress);
                                    InsertRecipientList(contextMenus);
                                }
                            }
                        }
                        else
                        {
                            // Plain recipient: the same conversion and search as for the sender,
                            // but the results are inserted as recipients.
                            recipientSmtpAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(recipient.Application, recipient.AddressEntry.Type, recipient.AddressEntry.Address);
                            contextMenus = SearchContactList(recipient.AddressEntry.Name, recipient.AddressEntry.Address, recipientSmtpAddress);
                            InsertRecipientList(contextMenus);
                        }
                    }
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// A null item returns the contactMenu field as it stood before the call, without creating
        /// a new menu. Any other item gets a fresh menu with the controller set. Types other than
        /// mail, contact or distribution list return that fresh menu unfilled by this class.
        /// </summary>
        public override IContactMenu PopulateContactMenu(object outlookObject)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (outlookObject != null)
            {
                contactMenu = InstantiateContactMenu();
                contactMenu.SetController(thisAddIn.Controller);
                // Each helper returns the contactMenu field itself, so these assignments keep the
                // same reference the helper filled.
                if (outlookObject is MailItem)
                {
                    contactMenu = PopulateEmailContactMenu(outlookObject as MailItem);
                }
                else if (outlookObject is ContactItem)
                {
                    contactMenu = PopulateContactContactMenu(outlookObject as ContactItem);
                }
                else if (outlookObject is DistListItem)
                {
                    contactMenu = PopulateDistributionListContactMenu(outlookObject as DistListItem);
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return contactMenu;
        }

        IContactMenu PopulateEmailContactMenu(MailItem mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            ClearContextMenu();
            if (mailItem != null)
            {
                //If email is from Voice Mail extract info from email headers.
                //This way we save lot of time searching in Outlook
                string xMailerVersion = ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "X-Mailer");
                // A header containing NS1000 selects the caller path and skips the sender and
                // recipient lookups entirely. Without it, both of those run.
                if (!String.IsNullOrEmpty(xMailerVersion) && xMailerVersion.Contains("NS1000"))
                {
                    PopulateCallerContactMenu(mailItem);
                }
                else
                {
                    // The sender lookup needs a sender address; recipients are still processed
                    // when it is empty.
                    if (!String.IsNullOrEmpty(mailItem.SenderEmailAddress))
                    {
                        PopulateEmailContactMenuOfSender(mailItem);
                    }
                    if (mailItem.Recipients != null)
                    {
                        PopulateEmailContactMenuOfRecipients(mailItem);
                    }
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return contactMenu;
        }

        IContactMenu PopulateContactContactMenu(ContactItem contactItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            ClearContextMenu(); //Ungoing contact menu items are removed in order to populate new contact items
            if (contactItem != null)
            {
                // The single contact is converted and inserted as one recipient.
                InsertRecipient(OutlookContactManager.Convert(contactItem));
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return contactMenu;
        }

        IContactMenu PopulateDistributionListContactMenu(DistListItem distListItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            ClearContextMenu(); //Ungoing contact menu items are removed in order to populate new contact items
            if (distListItem != null)
            {
                int recipientCount = distListItem.MemberCount;
                // GetMember is 1-based, so the loop runs from 1 to MemberCount inclusive. With
                // MemberCount 3 it reads members 1, 2 and 3; with 0 it inserts nothing.
                for (int index = 1; index <= recipientCount; index++)
                {
                    Recipient recipient = distListItem.GetMember(index);
                    InsertRecipient(OutlookContactManager.Convert(recipient)); //conv display name is requried for the distribution list items
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return contactMenu;
        }

        /// <summary>
        /// Unlike PopulateContactMenu, this clears and creates nothing: each call appends one
        /// entry, so calling it for several items accumulates them. Other item types and null add
        /// nothing.
        /// </summary>
        public override void PopulateContactMenuForContacts(object outlookObject)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (outlookObject != null)
            {
                if (outlookObject is ContactItem)
                {
                    PopulateContextmenuForContacts(outlookObject as ContactItem);
                }
                else if (outlookObject is DistListItem)
                {
                    PopulateDummyDistributionListForContacts();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        void PopulateContextmenuForContacts(ContactItem contactItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (contactItem != null)
            {
                contactListItems.Add(OutlookContactManager.Convert(contactItem));
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// A distribution list is represented by a single placeholder entry with empty Name and
        /// Email1, whatever members the list has. The list item itself is not read.
        /// </summary>
        void PopulateDummyDistributionListForContacts()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            IContactContextMenu dummymenulistitem = new OutlookContactInfo();
            dummymenulistitem.Name = string.Empty;
            dummymenulistitem.Email1 = string.Empty;
            distListItems.Add(dummymenulistitem);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
