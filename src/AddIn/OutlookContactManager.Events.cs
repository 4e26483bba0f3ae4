using System.Reflection;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
    public partial class OutlookContactManager
    {
        /// <summary>
        /// Answers the server's name queries from the contacts and starts loading them.
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            this.outlookApplication = this.thisAddIn.Application.Session.Application;
            DataConnectorManager.Instance.ContactConnector.NotifyGetOutlookContactName += ContactConnector_NotifyGetOutlookContactName;
            DataConnectorManager.Instance.ContactConnector.NotifyGetOutlookContactNameList += ContactConnector_NotifyGetOutlookContactNameList;
            GetOutlookContacts();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Follows contacts added to, changed in and moved out of the contacts folder.
        /// </summary>
        private void ConnectEvents()
        {
            contactItems.ItemAdd += ContactItems_ItemAdd;
            contactItems.ItemChange += ContactItems_ItemChange;
            ((MAPIFolderEvents_12_Event)contactFolder).BeforeItemMove += ContactFolder_BeforeItemMove;
        }

        /// <summary>
        /// Removes the handlers that ConnectEvents added; nothing to remove when loading never ran.
        /// </summary>
        private void DisconnectEvents()
        {
            if (contactItems != null)
            {
                contactItems.ItemAdd -= ContactItems_ItemAdd;
                contactItems.ItemChange -= ContactItems_ItemChange;
            }
            if (contactFolder != null)
            {
                ((MAPIFolderEvents_12_Event)contactFolder).BeforeItemMove -= ContactFolder_BeforeItemMove;
            }
        }
    }
}
