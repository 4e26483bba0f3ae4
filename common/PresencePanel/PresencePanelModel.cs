using System.Collections.Generic;

namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Holds the colleagues' presence from the provider for the panel's view.
    /// </summary>
    public class PresencePanelModel : IPresencePanelModel
    {
        private PresencePanelManager provider;

        /// <summary>
        /// Raised when an extension's presence changed, on the connection's thread.
        /// </summary>
        public event ExtensionPresenceEventHandler PresenceUpdated
        {
            add { this.provider.PresenceUpdated += value; }
            remove { this.provider.PresenceUpdated -= value; }
        }

        /// <summary>
        /// Every extension's presence, ordered by extension.
        /// </summary>
        public List<ExtensionPresence> Presences
        {
            get { return this.provider.Presences; }
        }

        /// <summary>
        /// Sets the source of the colleagues' presence.
        /// </summary>
        public void SetPresencePanelProvider(PresencePanelManager presencePanelManager)
        {
            this.provider = presencePanelManager;
        }
    }
}
