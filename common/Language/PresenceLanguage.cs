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
    }
}
