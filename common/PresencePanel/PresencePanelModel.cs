namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Holds the colleagues' presence from the provider for the panel's view.
    /// </summary>
    public class PresencePanelModel : IPresencePanelModel
    {
        private PresencePanelManager provider;

        /// <summary>
        /// Sets the source of the colleagues' presence.
        /// </summary>
        public void SetPresencePanelProvider(PresencePanelManager presencePanelManager)
        {
            this.provider = presencePanelManager;
        }
    }
}
