using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Presence
{
    /// <summary>
    /// The popup of the statuses the user may choose; choosing one sets the user's presence. Use
    /// it on the UI thread.
    /// </summary>
    public class PresenceMenu : AbstractPopupMenu
    {
        /// <summary>
        /// Shows the statuses at the screen point; choosing one sets the user's presence.
        /// </summary>
        public void Show(List<PresenceStatus> statuses, int left, int top)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.ClearAll();
            foreach (PresenceStatus status in statuses)
            {
                this.menu.Items.Add(status.Status, status.PresenceImage, (sender, e) => this.SetStatus(status));
            }
            this.menu.Show(left, top);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Sets the chosen status as the user's presence.
        /// </summary>
        private void SetStatus(PresenceStatus status)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                this.controller.PresenceManager.SetPresenceStatus(status);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
