namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// The strings of the current language (English).
    /// </summary>
    public class OILanguageController
    {
        private static readonly OILanguageController instance = new OILanguageController();

        private readonly CallLanguage call = new CallLanguage();
        private readonly CommonLanguage common = new CommonLanguage();
        private readonly NS1000Language ns1000 = new NS1000Language();
        private readonly PresenceLanguage presence = new PresenceLanguage();
        private readonly InfoMessageLanguage infoMessage = new InfoMessageLanguage();
        private readonly ErrorMessageLanguage errorMessage = new ErrorMessageLanguage();

        private OILanguageController()
        {
        }

        /// <summary>
        /// The only instance.
        /// </summary>
        public static OILanguageController GetInstance
        {
            get { return instance; }
        }

        /// <summary>Captions of the call features.</summary>
        public CallLanguage Call { get { return this.call; } }

        /// <summary>Captions shared by all features.</summary>
        public CommonLanguage Common { get { return this.common; } }

        /// <summary>Captions of the unified messaging features.</summary>
        public NS1000Language NS1000 { get { return this.ns1000; } }

        /// <summary>Captions of the presence features.</summary>
        public PresenceLanguage Presence { get { return this.presence; } }

        /// <summary>Texts of the information messages.</summary>
        public InfoMessageLanguage InfoMessage { get { return this.infoMessage; } }

        /// <summary>Texts of the error messages.</summary>
        public ErrorMessageLanguage ErrorMessage { get { return this.errorMessage; } }
    }
}
