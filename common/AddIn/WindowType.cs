namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// The kind of an Outlook window the add-in wraps.
    /// </summary>
    public enum WindowType
    {
        /// <summary>A sent mail opened in an inspector.</summary>
        PAST_MAIL,
        /// <summary>A contact opened in an inspector.</summary>
        CONTACTS,
        /// <summary>Any inspector, as the window manager's rules name it.</summary>
        Inspector
    }
}
