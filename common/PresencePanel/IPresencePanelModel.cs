namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// The colleagues' presence shown in the presence panel.
    /// </summary>
    public interface IPresencePanelModel
    {
        /// <summary>
        /// Sets the source of the colleagues' presence.
        /// </summary>
        void SetPresencePanelProvider(PresencePanelManager presencePanelManager);
    }
}
