/*
 * Builds a contact menu for an Outlook item by checking the item's runtime type and filling the
 * inherited sender and recipient lists. PopulateContactMenu creates a fresh menu, gives it the
 * add-in controller, then hands mail, contact and distribution-list items to the matching private
 * method. Each of those methods clears the lists first and returns the shared contactMenu field. A
 * mail item takes one of two paths, chosen from its X-Mailer header: a caller path, or a
 * sender-and-recipients path that converts each address to SMTP form before searching contacts.
 * PopulateContactMenuForContacts feeds the separate contactListItems and distListItems collections
 * and never clears them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegration2007.Helper;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;
using Exception = System.Exception;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
    /// <summary>
    /// This class used to populate contact menu and contacts.
    /// </summary>
    public sealed class ContactMenuManager : AbstractContactMenuManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContactMenuManager"/> class.
        /// </summary>
        /// <param name="thisAddIn">This add-in.</param>
        public ContactMenuManager(ThisAddIn thisAddIn)
            : base(thisAddIn, typeof(ContactMenu))
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// This method populates context menu for Sender 
        /// </summary>
        /// <param name="mailItem">The Outlook.MailItem.</param>
        private void PopulateEmailContactMenuOfSender(MailItem mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (mailItem != null)
            {
                // The sender's raw address and its SMTP conversion are both passed to
                // SearchContactList along with the display name.
                string senderSmtpAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(mailItem.Application, mailItem.SenderEmailType, mailItem.SenderEmailAddress);

                List<IContactContextMenu> contactContextMenus = this.SearchContactList(mailItem.SenderName, mailItem.SenderEmailAddress, senderSmtpAddress);
                // Matches for the sender go to the sender list; recipients are handled separately
                // and go to the recipient list.
                this.InsertSenderList(contactContextMenus);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// This method populates context menu of recepients for an email. 
        /// </summary>
        /// <param name="mailItem">The Outlook.MailItem.</param>
        private void PopulateEmailContactMenuOfRecipients(MailItem mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (mailItem != null)
            {
                // Each addressee is converted, searched and inserted on its own, so results are
                // appended one recipient at a time.
                foreach (Recipient recipient in mailItem.Recipients)
                {
                    // Only To, CC and BCC recipients are processed; a recipient of any other type
                    // is skipped without a search.
                    if (recipient.Type == (int)OlMailRecipientType.olTo ||
                        recipient.Type == (int)OlMailRecipientType.olCC ||
                        recipient.Type == (int)OlMailRecipientType.olBCC)
                    {
                        string recipientSmtpAddress = string.Empty;
                        List<IContactContextMenu> contactContextMenus = new List<IContactContextMenu>();

                        // Convert EX address to SMTP. 
                        bool isDistributionList = false;
                        // Reading DisplayType can throw for some recipients; the failure is
                        // swallowed and the recipient is then handled as a single address.
                        try
                        {
                            isDistributionList = recipient.DisplayType == OlDisplayType.olDistList;
                        }
                        catch
                        {}
                        if (isDistributionList)
                        {
                            bool isDistributionListWithValidMembers = true;
                            AddressEntries addressEntries = null;

                            // If the list's members cannot be read, the flag drops to false and
                            // the list is searched as one address instead of being expanded.
                            try
                            {
                                addressEntries = recipient.AddressEntry.Members;
                            }
                            catch
                            {
                                isDistributionListWithValidMembers = false;
                            }

                            if (!isDistributionListWithValidMembers)
                            {
                                recipientSmtpAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(recipient.Application, recipient.AddressEntry.Type, recipient.AddressEntry.Address);
                                contactContextMenus = this.SearchContactList(recipient.AddressEntry.Name, recipient.AddressEntry.Address, recipientSmtpAddress);
                                this.InsertRecipientList(contactContextMenus);
                            }
                            else
                            {
                                // Each member of an expanded list is converted and searched
                                // separately, so a list with three members makes three searches
                                // and three inserts into the recipient list.
                                foreach (AddressEntry addressEntry in addressEntries)
                                {
                                    recipientSmtpAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(addressEntry.Application, addressEntry.Type, addressEntry.Address);
                                    contactContextMenus = this.SearchContactList(addressEntry.Name, addressEntry.Address, recipientSmtpAddress);
                                    this.InsertRecipientList(contactContextMenus);
                                }
                            }
                        }
                        else
                        {
                            // A plain recipient is converted from its AddressEntry type and
                            // address, the same path a distribution list takes when its members
                            // could not be read.
                            recipientSmtpAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(recipient.Application, recipient.AddressEntry.Type, recipient.AddressEntry.Address);
                            contactContextMenus = this.SearchContactList(recipient.AddressEntry.Name, recipient.AddressEntry.Address, recipientSmtpAddress);
                            this.InsertRecipientList(contactContextMenus);
                        }
                    }
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        /// <summary>
        /// This method populates the contact menu for the call's caller information. 
        /// Note: It does not support for the multi call or conference case yet.
        /// </summary>
        /// <param name="mailItem">The Outlook.MailItem.</param>
        private void PopulateCallerContactMenu(MailItem mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (mailItem != null)
            {
                // The phone number comes from the Caller-ID message header and is stored on the
                // menu before the check, so a missing or empty header leaves PhoneNumber null or
                // empty and no contact search runs.
                this.contactMenu.PhoneNumber = ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "Caller-ID");

                if (!string.IsNullOrEmpty(this.contactMenu.PhoneNumber))
                {
                    // Contacts matching the phone number are inserted as recipients; the caller
                    // path never fills the sender list.
                    List<IContactContextMenu> contactContextMenus = this.GetOutlookContacts(this.contactMenu.PhoneNumber);
                    this.InsertRecipientList(contactContextMenus);
                } 
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Populates the IContactMenu object.
        /// </summary>
        /// <returns>IContactMenu</returns>
        public override IContactMenu PopulateContactMenu(object outlookObject)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // A null item skips all work and returns whatever contactMenu already held, which may
            // be a menu from an earlier call or null.
            if (outlookObject != null)
            {
                // A fresh menu is created and given the controller before the type check, so an
                // item of any other type still yields an empty menu that already has its
                // controller.
                this.contactMenu = this.InstantiateContactMenu();
                this.contactMenu.SetController(this.thisAddIn.Controller);

                if (outlookObject is MailItem)
                {
                    // Each Populate method returns the same contactMenu field, so these
                    // assignments keep the instance created above.
                    this.contactMenu = this.PopulateEmailContactMenu(outlookObject as MailItem);
                } 
                else if (outlookObject is ContactItem) 
                {
                    this.contactMenu = this.PopulateContactContactMenu(outlookObject as ContactItem);
                }
                else if (outlookObject is DistListItem)
                {
                    this.contactMenu = this.PopulateDistributionListContactMenu(outlookObject as DistListItem);
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return this.contactMenu;
        }

        /// <summary>
        /// Populate the contact menu based upon the email recipients from Outlook.MailItem.
        /// </summary>
        /// <param name="mailItem">The Outlook.MailItem object.</param>
        /// <returns>IContactMenu</returns>
        private IContactMenu PopulateEmailContactMenu(MailItem mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The lists are cleared before the null check, so even a null mail item leaves them
            // empty.
            this.ClearContextMenu();

            if (mailItem != null)
            {
                string xMailerVersion = ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "X-Mailer");

                // CallerInfo 
                if (!string.IsNullOrEmpty(xMailerVersion) && xMailerVersion.Contains("NS1000"))
                {
                    this.PopulateCallerContactMenu(mailItem);
                }
                else
                {
                    // Sender SenderName
                    if (!string.IsNullOrEmpty(mailItem.SenderEmailAddress))
                    {
                        this.PopulateEmailContactMenuOfSender(mailItem);
                    }

                    // Recipients EmailAddress
                    if (mailItem.Recipients != null)
                    {
                        this.PopulateEmailContactMenuOfRecipients(mailItem);
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return this.contactMenu;
        }

        /// <summary>
        /// Populate the contact menu based upon the contact from Outlook.ContactItem.
        /// </summary>
        /// <param name="contactItem">The Outlook.ContactItem object.</param>
        /// <returns>IContactMenu</returns>
        private IContactMenu PopulateContactContactMenu(ContactItem contactItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.ClearContextMenu();

            if (contactItem != null)
            {
                // The contact itself is converted and inserted as the single recipient, with no
                // search.
                this.InsertRecipient(OutlookContactManager.Convert(contactItem));
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return this.contactMenu;
        }

        /// <summary>
        /// Populate the contact menu based upon the distribution list from Outlook.DistListItem.
        /// </summary>
        /// <param name="distListItem">The Outlook.DistListItem object.</param>
        /// <returns>IContactMenu</returns>
        private IContactMenu PopulateDistributionListContactMenu(DistListItem distListItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.ClearContextMenu();

            if (distListItem != null)
            {
                int memberCount = distListItem.MemberCount;
                // Outlook distribution-list members are indexed from 1, so the loop runs from 1
                // through MemberCount inclusive: a count of 3 fetches members 1, 2 and 3, and a
                // count of 0 runs no iterations.
                for (int i = 1; i <= memberCount; i++)
                {
                    Recipient recipient = distListItem.GetMember(i);
                    this.InsertRecipient(OutlookContactManager.Convert(recipient));
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return this.contactMenu;
        }

        /// <summary>
        /// Populate the contact list based upon the Outlook.ContactItem or Outlook.DistListItem.
        /// </summary>
        /// <param name="outlookObject">The Outlook item.</param>
        public override void PopulateContactMenuForContacts(object outlookObject)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Unlike PopulateContactMenu, this creates no menu and clears no list, so repeated
            // calls add to the collections; an item of any other type is ignored.
            if(outlookObject != null) 
            {
                if (outlookObject is ContactItem)
                {
                    this.PopulateContextmenuForContacts(outlookObject as ContactItem);
                }
                else if (outlookObject is DistListItem)
                {
                    this.PopulateDummyDistributionListForContacts();
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return;
        }  

        /// <summary>
        /// Populate the contact list based upon the contact from Outlook.ContactItem.
        /// </summary>
        /// <param name="contactItem">The Outlook.ContactItem object.</param>
        private void PopulateContextmenuForContacts(ContactItem contactItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (contactItem != null)
            {
                // The converted contact is appended to contactListItems with no duplicate check.
                contactListItems.Add(OutlookContactManager.Convert(contactItem));
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return;
        }


        /// <summary>
        /// Adds an empty dummy entry to the distribution list items
        /// so that distribution lists can always be enabled.
        /// </summary>
        private void PopulateDummyDistributionListForContacts()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The placeholder carries an empty name and email, and the list's actual members are
            // not read; each call adds one more such entry.
            IContactContextMenu contactContextMenu4DL = new OutlookContactInfo();
            contactContextMenu4DL.Name = string.Empty;
            contactContextMenu4DL.Email1 = string.Empty;

            distListItems.Add(contactContextMenu4DL);

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
