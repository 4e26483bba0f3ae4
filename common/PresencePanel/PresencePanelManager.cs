using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Provides the colleagues' presence to the presence panel.
    /// </summary>
    public class PresencePanelManager
    {
        private readonly Controller.Controller controller;

        /// <summary>
        /// Creates the manager.
        /// </summary>
        public PresencePanelManager(Controller.Controller controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
