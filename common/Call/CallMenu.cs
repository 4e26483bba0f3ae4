using System;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// The popup listing the active calls with their actions.
    /// </summary>
    public class CallMenu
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
        /// Removes every call from the menu.
        /// </summary>
        public void ClearAll()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.menu.Items.Clear();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Adds a call to the menu.
        /// </summary>
        public void AddCall(CallControlInfo callControlInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows the menu at the screen point.
        /// </summary>
        public void Show(int left, int top)
        {
            throw new NotImplementedException();
        }
    }
}
