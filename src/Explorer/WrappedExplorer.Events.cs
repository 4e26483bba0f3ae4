using Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2007.Explorer {
    public partial class WrappedExplorer {
        /// <summary>
        /// Routes the explorer's Close, Activate and Deactivate events to this wrapper's handlers.
        /// </summary>
        private void ConnectEvents() {
            ExplorerEvents_10_Event explorerEvents = (ExplorerEvents_10_Event)this.explorer;
            explorerEvents.Close += this.ExplorerClose;
            explorerEvents.Activate += this.ExplorerActivate;
            explorerEvents.Deactivate += this.ExplorerDeactivate;
        }

        /// <summary>
        /// Removes the handlers that ConnectEvents added.
        /// </summary>
        private void DisconnectEvents() {
            ExplorerEvents_10_Event explorerEvents = (ExplorerEvents_10_Event)this.explorer;
            explorerEvents.Close -= this.ExplorerClose;
            explorerEvents.Activate -= this.ExplorerActivate;
            explorerEvents.Deactivate -= this.ExplorerDeactivate;
        }
    }
}
