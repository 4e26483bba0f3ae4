using System.Collections.Generic;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Provides the colleagues' presence to the presence panel: keeps every extension's presence
    /// the PBX sends in its PRESENCE lines.
    /// </summary>
    public class PresencePanelManager
    {
        private readonly Controller.Controller controller;
        private readonly SortedDictionary<string, ExtensionPresence> presences = new SortedDictionary<string, ExtensionPresence>();

        /// <summary>
        /// Creates the manager and listens to the connection.
        /// </summary>
        public PresencePanelManager(Controller.Controller controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            DataConnectorManager.Instance.LineReceived += this.OnLineReceived;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Raised when an extension's presence changed, on the connection's thread.
        /// </summary>
        public event ExtensionPresenceEventHandler PresenceUpdated;

        /// <summary>
        /// Every extension's presence known so far, ordered by extension.
        /// </summary>
        public List<ExtensionPresence> Presences
        {
            get
            {
                lock (this.presences)
                {
                    return new List<ExtensionPresence>(this.presences.Values);
                }
            }
        }

        /// <summary>
        /// PRESENCE ext name status message: records the presence and raises PresenceUpdated.
        /// </summary>
        private void OnLineReceived(string[] fields)
        {
            if (fields[0] == "PRESENCE" && fields.Length > 4)
            {
                ExtensionPresence presence = new ExtensionPresence();
                presence.Extension = fields[1];
                presence.Name = fields[2];
                presence.Status = fields[3];
                presence.Message = fields[4];
                lock (this.presences)
                {
                    this.presences[presence.Extension] = presence;
                }

                ExtensionPresenceEventHandler handler = this.PresenceUpdated;
                if (handler != null)
                {
                    handler(presence);
                }
            }
        }
    }
}
