namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// Texts of the error messages.
    /// </summary>
    public class ErrorMessageLanguage
    {
        /// <summary>Caption of an error message.</summary>
        public string Category { get { return "Error"; } }

        /// <summary>Shown when a voice message cannot be played.</summary>
        public string ErrorFailedToPlaySound { get { return "The voice message could not be played."; } }

        /// <summary>Shown when a fax cannot be opened.</summary>
        public string ErrorFailedToViewFax { get { return "The fax could not be opened."; } }

        /// <summary>Shown when no Web Maintenance Console address is set.</summary>
        public string ErrorWebMcURLNotAvailable { get { return "The address of the Web Maintenance Console is not set."; } }
    }
}
