namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// Texts of the information messages.
    /// </summary>
    public class InfoMessageLanguage
    {
        /// <summary>Caption of an information message.</summary>
        public string Category { get { return "Information"; } }

        /// <summary>Shown when the contact limit is reached.</summary>
        public string ContactLimitReached { get { return "Only the first 5000 Outlook contacts are used for calls and caller names."; } }

        /// <summary>Shown while the contacts are read.</summary>
        public string RetrievingContact { get { return "Reading the Outlook contacts..."; } }
    }
}
