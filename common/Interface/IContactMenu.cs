namespace Lorvolin.CA.OutlookIntegrationCommon.Interface
{
    /// <summary>
    /// A menu of contacts: their numbers to call and their addresses to mail.
    /// </summary>
    public interface IContactMenu
    {
        /// <summary>
        /// The caller's number of a voicemail-system mail.
        /// </summary>
        string PhoneNumber { get; set; }

        /// <summary>
        /// Sets the controller the menu's actions go through.
        /// </summary>
        void SetController(Controller.Controller controller);

        /// <summary>
        /// Adds a sender entry.
        /// </summary>
        void AddSender(IContactContextMenu contact);

        /// <summary>
        /// Adds a recipient entry.
        /// </summary>
        void AddRecipient(IContactContextMenu contact);

        /// <summary>
        /// Removes every sender and recipient entry.
        /// </summary>
        void ClearEntries();

        /// <summary>
        /// Shows the menu of a mail's people at the screen point.
        /// </summary>
        object ShowEmailContextMenu(int left, int top);

        /// <summary>
        /// Shows the menu of the selected contacts at the screen point.
        /// </summary>
        object ShowContactContextMenu(int left, int top, bool flag);
    }
}
