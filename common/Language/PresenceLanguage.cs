namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// Captions of the presence features.
    /// </summary>
    public class PresenceLanguage
    {
        /// <summary>Caption of the presence button while the panel is shown.</summary>
        public string HidePresencePanel { get { return "Hide Presence Panel"; } }

        /// <summary>Caption of the presence button while the panel is hidden.</summary>
        public string ShowPresencePanel { get { return "Show Presence Panel"; } }

        /// <summary>Title of the presence panel.</summary>
        public string PresencePanel { get { return "Presence"; } }

        /// <summary>Header of the presence panel's extension column.</summary>
        public string ExtensionColumn { get { return "Extension"; } }

        /// <summary>Header of the presence panel's name column.</summary>
        public string NameColumn { get { return "Name"; } }

        /// <summary>Header of the presence panel's status column.</summary>
        public string StatusColumn { get { return "Status"; } }

        /// <summary>Header of the presence panel's message column.</summary>
        public string MessageColumn { get { return "Message"; } }
    }
}
