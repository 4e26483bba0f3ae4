using Outlook = Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2007.Inspector
{
    public partial class WrappedInspector
    {
        /// <summary>
        /// Routes the inspector's Close and Activate events to this wrapper's handlers.
        /// </summary>
        private void ConnectEvents()
        {
            Outlook.InspectorEvents_10_Event inspectorEvents = (Outlook.InspectorEvents_10_Event)this.inspector;
            inspectorEvents.Close += this.InspectorClose;
            inspectorEvents.Activate += this.InspectorActivate;
        }

        /// <summary>
        /// Removes the handlers that ConnectEvents added.
        /// </summary>
        private void DisconnectEvents()
        {
            Outlook.InspectorEvents_10_Event inspectorEvents = (Outlook.InspectorEvents_10_Event)this.inspector;
            inspectorEvents.Close -= this.InspectorClose;
            inspectorEvents.Activate -= this.InspectorActivate;
        }
    }
}
