namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// Captions of the unified messaging features.
    /// </summary>
    public class NS1000Language
    {
        /// <summary>Caption of the play-on-PC button.</summary>
        public string PlaybackWithPC { get { return "Play on PC"; } }

        /// <summary>Caption of the play-on-phone button.</summary>
        public string PlaybackWithPhone { get { return "Play on Phone"; } }

        /// <summary>Caption of the settings button.</summary>
        public string Settings { get { return "Settings"; } }

        /// <summary>Label of the unified messaging ribbon group.</summary>
        public string UnifiedMessaging { get { return "Unified Messaging"; } }

        /// <summary>Caption of the view-fax button.</summary>
        public string ViewFax { get { return "View Fax"; } }
    }
}
