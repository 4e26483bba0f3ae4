using System;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// The window of the presence panel: a form owned by Outlook's main window that holds the
    /// panel's main control.
    /// </summary>
    public class PanelManager
    {
        private PresencePanelMainControl mainControl;
        private IntPtr ownerHandle;
        private Form panelForm;

        /// <summary>
        /// Raised when the user closed the panel.
        /// </summary>
        public event PanelOrientationClosedEventHandler PanelOrientationClosed;

        /// <summary>
        /// Raised when the user moved the panel or changed its orientation.
        /// </summary>
        public event PanelOrientationUpdatedEventHandler PanelOrientationUpdated;

        /// <summary>
        /// True while the panel is shown.
        /// </summary>
        public bool IsShown
        {
            get { return this.panelForm != null && this.panelForm.Visible; }
        }

        /// <summary>
        /// Sets the control the panel shows.
        /// </summary>
        public void MainUserControl(PresencePanelMainControl control)
        {
            this.mainControl = control;
        }

        /// <summary>
        /// Sets the window that owns the panel.
        /// </summary>
        public void Initialize(IntPtr ownerHandle)
        {
            this.ownerHandle = ownerHandle;
        }

        /// <summary>
        /// Closes the panel's window.
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (this.panelForm != null)
            {
                this.panelForm.Dispose();
                this.panelForm = null;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Shows the panel in the orientation at the position and size.
        /// </summary>
        public void ShowControl(string orientation, PanelScreenData screenData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows the panel again in the orientation.
        /// </summary>
        public void ShowControl(string orientation)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Hides the panel; nothing happens when it is not shown.
        /// </summary>
        public void HideControl()
        {
            if (this.panelForm != null)
            {
                this.panelForm.Hide();
            }
        }

        /// <summary>
        /// The panel's position and size; null before it was first shown.
        /// </summary>
        public PanelScreenData CurrentScreenSizeData()
        {
            if (this.panelForm == null)
            {
                return null;
            }
            PanelScreenData data = new PanelScreenData();
            data.XPos = this.panelForm.Left;
            data.YPos = this.panelForm.Top;
            data.Width = this.panelForm.Width;
            data.Height = this.panelForm.Height;
            return data;
        }
    }
}
