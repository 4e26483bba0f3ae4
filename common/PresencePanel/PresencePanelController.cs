namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Carries out the user's actions in the presence panel through the controller.
    /// </summary>
    public class PresencePanelController : IPresencePanelController
    {
        private readonly Controller.Controller controller;

        /// <summary>
        /// Creates the panel's controller.
        /// </summary>
        public PresencePanelController(Controller.Controller controller)
        {
            this.controller = controller;
        }
    }
}
