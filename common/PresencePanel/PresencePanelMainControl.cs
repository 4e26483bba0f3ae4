namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// The presence panel's content: the colleagues and their presence.
    /// </summary>
    public class PresencePanelMainControl : AbstractPresenceUserControl, IPresencePanelView
    {
        private readonly IPresencePanelController presencePanelController;
        private readonly IPresencePanelModel presencePanelModel;

        /// <summary>
        /// Creates the control for the panel's controller and model.
        /// </summary>
        public PresencePanelMainControl(IPresencePanelController presencePanelController, IPresencePanelModel presencePanelModel)
        {
            this.presencePanelController = presencePanelController;
            this.presencePanelModel = presencePanelModel;
        }
    }
}
