using System.Collections.Generic;
using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Presence
{
    /// <summary>
    /// The user's own presence and the statuses the user may choose.
    /// </summary>
    public class PresenceManager
    {
        private readonly Controller.Controller controller;
        private List<PresenceStatus> presenceStatusList = new List<PresenceStatus>();
        private PresenceStatus presenceStatus;

        /// <summary>
        /// Creates the manager.
        /// </summary>
        public PresenceManager(Controller.Controller controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Raised when the user's own presence changed.
        /// </summary>
        public event PresenceStatusEventHandler OwnPresenceStatusUpdated;

        /// <summary>
        /// The statuses the user may choose; empty until the server sent them.
        /// </summary>
        public List<PresenceStatus> PresenceStatusList
        {
            get { return this.presenceStatusList; }
        }

        /// <summary>
        /// The user's own status; null until the server sent it.
        /// </summary>
        public PresenceStatus PresenceStatus
        {
            get { return this.presenceStatus; }
        }
    }
}
