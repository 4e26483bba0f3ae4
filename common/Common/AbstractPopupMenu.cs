using System.Reflection;
using System.Windows.Forms;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Common
{
    /// <summary>
    /// A popup menu shown at a screen point whose entries act through the controller. Use it on
    /// the UI thread.
    /// </summary>
    public abstract class AbstractPopupMenu
    {
        protected readonly ContextMenuStrip menu = new ContextMenuStrip();
        protected Controller.Controller controller;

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
        /// Removes every entry from the menu.
        /// </summary>
        public void ClearAll()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.menu.Items.Clear();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
