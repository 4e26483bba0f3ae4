using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegrationCommon.Features.Call;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
    public partial class CallUiManager
    {
        /// <summary>
        /// The Open and Close handlers of each call UI, kept so that they can be removed again.
        /// </summary>
        private readonly Dictionary<CallUi, ItemEvents_10_OpenEventHandler> openHandlers = new Dictionary<CallUi, ItemEvents_10_OpenEventHandler>();
        private readonly Dictionary<CallUi, ItemEvents_10_CloseEventHandler> closeHandlers = new Dictionary<CallUi, ItemEvents_10_CloseEventHandler>();

        /// <summary>
        /// Keeps IsShown and IsContactItemOccupied true to the contact's window: set while it is
        /// open, cleared when it closes. A call UI without a contact item is skipped.
        /// </summary>
        private void SubscribeContactItemEvents(CallUi callUi)
        {
            ItemEvents_10_Event itemEvents = callUi.ContactItem as ItemEvents_10_Event;
            if (itemEvents != null && !this.openHandlers.ContainsKey(callUi))
            {
                ItemEvents_10_OpenEventHandler open = (ref bool cancel) => { callUi.IsShown = true; };
                ItemEvents_10_CloseEventHandler close = (ref bool cancel) =>
                {
                    callUi.IsShown = false;
                    callUi.IsContactItemOccupied = false;
                };
                itemEvents.Open += open;
                itemEvents.Close += close;
                this.openHandlers[callUi] = open;
                this.closeHandlers[callUi] = close;
            }
        }

        /// <summary>
        /// Removes the handlers that SubscribeContactItemEvents added for this call UI.
        /// </summary>
        private void UnsubscribeContactItemEvents(CallUi callUi)
        {
            ItemEvents_10_Event itemEvents = callUi.ContactItem as ItemEvents_10_Event;
            if (itemEvents != null && this.openHandlers.ContainsKey(callUi))
            {
                itemEvents.Open -= this.openHandlers[callUi];
                itemEvents.Close -= this.closeHandlers[callUi];
                this.openHandlers.Remove(callUi);
                this.closeHandlers.Remove(callUi);
            }
        }
    }
}
