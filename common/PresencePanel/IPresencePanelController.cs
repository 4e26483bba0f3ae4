namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Carries out the user's actions in the presence panel.
    /// </summary>
    public interface IPresencePanelController
    {
        /// <summary>
        /// Calls the extension.
        /// </summary>
        void CallExtension(string extension);
    }
}
