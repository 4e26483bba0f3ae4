using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Presence
{
    /// <summary>
    /// The user's own presence and the statuses the user may choose, as the server reports them
    /// (PRESENCE of this extension, STATUSLIST); sets the own presence with a PRESENCE request.
    /// </summary>
    public class PresenceManager
    {
        /// <summary>
        /// Width and height of a status picture.
        /// </summary>
        private const int PictureSize = 16;

        private readonly Controller.Controller controller;
        private List<PresenceStatus> presenceStatusList = new List<PresenceStatus>();
        private PresenceStatus presenceStatus;

        /// <summary>
        /// Creates the manager and listens to the connection.
        /// </summary>
        public PresenceManager(Controller.Controller controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            DataConnectorManager.Instance.LineReceived += this.OnLineReceived;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Raised when the user's own presence changed, on the connection's thread.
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

        /// <summary>
        /// Asks the server to set the user's own presence; the server's PRESENCE answer updates
        /// PresenceStatus.
        /// </summary>
        public void SetPresenceStatus(PresenceStatus presenceStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.Send("PRESENCE", presenceStatus.Status, presenceStatus.AbsentMessage ?? string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Stops listening to the connection.
        /// </summary>
        public void Deinitialize()
        {
            DataConnectorManager.Instance.LineReceived -= this.OnLineReceived;
        }

        /// <summary>
        /// STATUSLIST replaces the selectable statuses; PRESENCE of this extension sets the own
        /// status and raises OwnPresenceStatusUpdated.
        /// </summary>
        private void OnLineReceived(string[] fields)
        {
            if (fields[0] == "STATUSLIST")
            {
                this.presenceStatusList = fields.Skip(1).Select(status => CreateStatus(status, string.Empty)).ToList();
            }
            else if (fields[0] == "PRESENCE" && fields.Length > 3 && fields[1] == this.controller.SettingsManager.GetData("Extension"))
            {
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "own presence ", fields[3]);
                this.presenceStatus = CreateStatus(fields[3], fields.Length > 4 ? fields[4] : string.Empty);
                PresenceStatusEventHandler handler = this.OwnPresenceStatusUpdated;
                if (handler != null)
                {
                    handler(this.presenceStatus);
                }
            }
        }

        /// <summary>
        /// A status with its placeholder pictures: a square in a colour made from the status name,
        /// and a mask drawing all of it.
        /// </summary>
        private static PresenceStatus CreateStatus(string status, string absentMessage)
        {
            int hash = status.Aggregate(17, (sum, c) => (sum * 31) + c);
            Bitmap picture = new Bitmap(PictureSize, PictureSize);
            Bitmap mask = new Bitmap(PictureSize, PictureSize);
            using (Graphics graphics = Graphics.FromImage(picture))
            {
                graphics.Clear(Color.FromArgb(hash & 0xFF, (hash >> 8) & 0xFF, (hash >> 16) & 0xFF));
            }
            using (Graphics graphics = Graphics.FromImage(mask))
            {
                graphics.Clear(Color.Black);
            }
            return new PresenceStatus { Status = status, AbsentMessage = absentMessage, PresenceImage = picture, PresenceImageMask = mask };
        }
    }
}
