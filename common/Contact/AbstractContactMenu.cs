using System;
using System.Collections.Generic;
using System.Linq;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;

namespace Lorvolin.CA.OutlookIntegrationCommon.Contact
{
    /// <summary>
    /// The entries and controller shared by the explorer's and the ribbon's contact menus.
    /// </summary>
    public abstract class AbstractContactMenu : IContactMenu
    {
        /// <summary>
        /// The controller the menu's actions go through.
        /// </summary>
        protected Controller.Controller controller;

        /// <summary>
        /// The sender entries.
        /// </summary>
        protected readonly List<IContactContextMenu> senders = new List<IContactContextMenu>();

        /// <summary>
        /// The recipient entries.
        /// </summary>
        protected readonly List<IContactContextMenu> recipients = new List<IContactContextMenu>();

        /// <summary>
        /// The caller's number of a voicemail-system mail.
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Sets the controller the menu's actions go through.
        /// </summary>
        public void SetController(Controller.Controller controller)
        {
            this.controller = controller;
        }

        /// <summary>
        /// Adds a sender entry.
        /// </summary>
        public void AddSender(IContactContextMenu contact)
        {
            this.senders.Add(contact);
        }

        /// <summary>
        /// Adds a recipient entry.
        /// </summary>
        public void AddRecipient(IContactContextMenu contact)
        {
            this.recipients.Add(contact);
        }

        /// <summary>
        /// Removes every sender and recipient entry.
        /// </summary>
        public void ClearEntries()
        {
            this.senders.Clear();
            this.recipients.Clear();
        }

        /// <summary>
        /// Shows the menu of a mail's people at the screen point.
        /// </summary>
        public abstract object ShowEmailContextMenu(int left, int top);

        /// <summary>
        /// The senders, then the recipients. For a voicemail-system mail whose caller is no
        /// contact, one entry holding the caller's number.
        /// </summary>
        protected List<IContactContextMenu> GetEmailPeople()
        {
            List<IContactContextMenu> people = this.senders.Concat(this.recipients).ToList();
            if (people.Count == 0 && !string.IsNullOrEmpty(this.PhoneNumber))
            {
                OutlookContactInfo caller = new OutlookContactInfo();
                caller.Name = this.PhoneNumber;
                caller.PhoneBusiness = this.PhoneNumber;
                people.Add(caller);
            }
            return people;
        }

        /// <summary>
        /// The name shown for the person: the name, else the first address or number.
        /// </summary>
        protected static string GetDisplayName(IContactContextMenu contact)
        {
            return new[] { contact.Name }.Concat(GetEmailAddresses(contact)).Concat(GetPhoneNumbers(contact))
                .FirstOrDefault(text => !string.IsNullOrEmpty(text));
        }

        /// <summary>
        /// The person's phone numbers, each once, business numbers first.
        /// </summary>
        protected static List<string> GetPhoneNumbers(IContactContextMenu contact)
        {
            string[] numbers =
            {
                contact.PhoneBusiness, contact.PhoneBusiness2, contact.PhoneMobile, contact.PhoneHome, contact.PhoneHome2,
                contact.PhonePrimary, contact.PhoneCompanyMain, contact.PhoneAssistant, contact.PhoneCallback, contact.PhoneCar,
                contact.PhoneISDNNumber, contact.PhoneOther
            };
            return numbers.Where(number => !string.IsNullOrEmpty(number)).Distinct().ToList();
        }

        /// <summary>
        /// The person's e-mail addresses, each once.
        /// </summary>
        protected static List<string> GetEmailAddresses(IContactContextMenu contact)
        {
            string[] addresses = { contact.Email1, contact.Email2, contact.Email3 };
            return addresses.Where(address => !string.IsNullOrEmpty(address)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// Shows the menu of the selected contacts at the screen point.
        /// </summary>
        public abstract object ShowContactContextMenu(int left, int top, bool flag);
    }
}
