using System.Collections.Generic;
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
        /// Shows the menu of the selected contacts at the screen point.
        /// </summary>
        public abstract object ShowContactContextMenu(int left, int top, bool flag);
    }
}
