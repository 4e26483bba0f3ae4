using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Presence
{
    /// <summary>
    /// The popup of the statuses the user may choose.
    /// </summary>
    public class PresenceMenu
    {
        private readonly ContextMenuStrip menu = new ContextMenuStrip();
        private Controller.Controller controller;

        /// <summary>
        /// Sets the controller the menu's actions go through.
        /// </summary>
        public void SetController(Controller.Controller controller)
        {
            this.controller = controller;
        }

        /// <summary>
        /// Drops the controller.
        /// </summary>
        public void ResetController()
        {
            this.controller = null;
        }

        /// <summary>
        /// Removes every status from the menu.
        /// </summary>
        public void ClearAll()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.menu.Items.Clear();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Shows the statuses at the screen point; choosing one sets the user's presence.
        /// </summary>
        public void Show(List<PresenceStatus> statuses, int left, int top)
        {
            throw new NotImplementedException();
        }
    }
}
