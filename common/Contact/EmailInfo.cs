namespace Lorvolin.CA.OutlookIntegrationCommon.Contact
{
    /// <summary>
    /// One recipient address of a mail to compose.
    /// </summary>
    public class EmailInfo
    {
        /// <summary>
        /// The address or name to resolve.
        /// </summary>
        public string Email { get; set; }
    }
}
