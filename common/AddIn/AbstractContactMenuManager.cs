using System;
using System.Collections.Generic;
using System.Linq;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Fills contact menus from Outlook items: finds the cached contacts behind the people of a
    /// mail, a contact or a distribution list and puts them into the menu.
    /// </summary>
    public abstract class AbstractContactMenuManager
    {
        /// <summary>
        /// The add-in.
        /// </summary>
        protected IAddIn thisAddIn;

        /// <summary>
        /// The menu the last Populate filled.
        /// </summary>
        protected IContactMenu contactMenu;

        /// <summary>
        /// The contacts of the explorer's multiple selection.
        /// </summary>
        protected List<IContactContextMenu> contactListItems = new List<IContactContextMenu>();

        /// <summary>
        /// The distribution lists of the explorer's multiple selection.
        /// </summary>
        protected List<IContactContextMenu> distListItems = new List<IContactContextMenu>();

        private readonly Type contactMenuType;

        /// <summary>
        /// Creates the manager for menus of the given IContactMenu type.
        /// </summary>
        protected AbstractContactMenuManager(IAddIn thisAddIn, Type contactMenuType)
        {
            this.thisAddIn = thisAddIn;
            this.contactMenuType = contactMenuType;
        }

        /// <summary>
        /// Fills a new menu from the Outlook item and returns it.
        /// </summary>
        public abstract IContactMenu PopulateContactMenu(object outlookObject);

        /// <summary>
        /// Adds the Outlook item to the multiple selection.
        /// </summary>
        public abstract void PopulateContactMenuForContacts(object outlookObject);

        /// <summary>
        /// Empties the multiple selection.
        /// </summary>
        public void ClearListItems()
        {
            this.contactListItems.Clear();
            this.distListItems.Clear();
        }

        /// <summary>
        /// A new menu holding the multiple selection.
        /// </summary>
        public IContactMenu GetContactMenu()
        {
            this.contactMenu = this.InstantiateContactMenu();
            this.contactMenu.SetController(this.thisAddIn.Controller);
            this.InsertRecipientList(this.contactListItems);
            this.InsertRecipientList(this.distListItems);
            return this.contactMenu;
        }

        /// <summary>
        /// A new, empty menu of the manager's menu type.
        /// </summary>
        protected IContactMenu InstantiateContactMenu()
        {
            return (IContactMenu)Activator.CreateInstance(this.contactMenuType);
        }

        /// <summary>
        /// Empties the sender and recipient entries of the menu.
        /// </summary>
        protected void ClearContextMenu()
        {
            if (this.contactMenu != null)
            {
                this.contactMenu.ClearEntries();
            }
        }

        /// <summary>
        /// The cached contacts with the address or the SMTP address; when none has it, one entry
        /// made of the name and address, so that the person still shows in the menu.
        /// </summary>
        protected List<IContactContextMenu> SearchContactList(string name, string address, string smtpAddress)
        {
            List<IContactContextMenu> contacts = this.thisAddIn.OutlookContactManager.GetAllOutlookContactInfoByEmail(address)
                .Union(this.thisAddIn.OutlookContactManager.GetAllOutlookContactInfoByEmail(smtpAddress))
                .ToList();
            if (contacts.Count == 0)
            {
                OutlookContactInfo person = new OutlookContactInfo();
                person.Name = name;
                person.Email1 = string.IsNullOrEmpty(smtpAddress) ? address : smtpAddress;
                contacts.Add(person);
            }
            return contacts;
        }

        /// <summary>
        /// The cached contacts with the phone number.
        /// </summary>
        protected List<IContactContextMenu> GetOutlookContacts(string phoneNumber)
        {
            return this.thisAddIn.OutlookContactManager.GetAllOutlookContactInfoByNumber(phoneNumber);
        }

        /// <summary>
        /// Adds the contacts as senders.
        /// </summary>
        protected void InsertSenderList(List<IContactContextMenu> contacts)
        {
            foreach (IContactContextMenu contact in contacts)
            {
                this.contactMenu.AddSender(contact);
            }
        }

        /// <summary>
        /// Adds the contacts as recipients.
        /// </summary>
        protected void InsertRecipientList(List<IContactContextMenu> contacts)
        {
            foreach (IContactContextMenu contact in contacts)
            {
                this.contactMenu.AddRecipient(contact);
            }
        }

        /// <summary>
        /// Adds the contact as a recipient.
        /// </summary>
        protected void InsertRecipient(IContactContextMenu contact)
        {
            this.contactMenu.AddRecipient(contact);
        }
    }
}
