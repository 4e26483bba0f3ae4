using System;
using System.Reflection;
using Lorvolin.LoggerIF;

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

        /// <summary>
        /// Calls the extension.
        /// </summary>
        public void CallExtension(string extension)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                this.controller.CallManager.MakeCall(extension);
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
