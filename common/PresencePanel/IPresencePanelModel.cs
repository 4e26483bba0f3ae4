using System.Collections.Generic;

namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// The colleagues' presence shown in the presence panel.
    /// </summary>
    public interface IPresencePanelModel
    {
        /// <summary>
        /// Raised when an extension's presence changed, on the connection's thread.
        /// </summary>
        event ExtensionPresenceEventHandler PresenceUpdated;

        /// <summary>
        /// Every extension's presence, ordered by extension.
        /// </summary>
        List<ExtensionPresence> Presences { get; }

        /// <summary>
        /// Sets the source of the colleagues' presence.
        /// </summary>
        void SetPresencePanelProvider(PresencePanelManager presencePanelManager);
    }
}
