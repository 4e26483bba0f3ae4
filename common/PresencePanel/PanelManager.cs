using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// The window of the presence panel: a form owned by Outlook's main window that holds the
    /// panel's main control. Its orientation follows its shape: "Horizontal" while it is at least
    /// as wide as high, "Vertical" while it is higher than wide.
    /// </summary>
    public class PanelManager
    {
        private const string Horizontal = "Horizontal";
        private const string Vertical = "Vertical";

        private PresencePanelMainControl mainControl;
        private IntPtr ownerHandle;
        private Form panelForm;
        private string orientation = Horizontal;

        /// <summary>
        /// Raised when the user closed the panel's window; the panel is still shown while the
        /// handlers run and hidden afterwards.
        /// </summary>
        public event PanelOrientationClosedEventHandler PanelOrientationClosed;

        /// <summary>
        /// Raised when the user resized the panel so that its orientation changed.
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
        /// Sets the window that owns the panel; IntPtr.Zero leaves the panel without owner.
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
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (this.panelForm == null)
            {
                this.panelForm = new Form();
                this.panelForm.Text = OILanguageController.GetInstance.Presence.PresencePanel;
                this.panelForm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                this.panelForm.ShowInTaskbar = false;
                this.panelForm.StartPosition = FormStartPosition.Manual;
                this.mainControl.Dock = DockStyle.Fill;
                this.panelForm.Controls.Add(this.mainControl);
                this.panelForm.FormClosing += this.PanelForm_FormClosing;
                this.panelForm.SizeChanged += this.PanelForm_SizeChanged;
            }
            this.panelForm.Bounds = new Rectangle(screenData.XPos, screenData.YPos, screenData.Width, screenData.Height);
            this.ShowControl(orientation);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Shows the panel again in the orientation, at the place it had when it was hidden.
        /// "NOTSET" or an unknown orientation shows it horizontal.
        /// </summary>
        public void ShowControl(string orientation)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.SetOrientation(orientation == Vertical ? Vertical : Horizontal);
            if (this.ownerHandle == IntPtr.Zero)
            {
                this.panelForm.Show();
            }
            else
            {
                this.panelForm.Show(new OwnerWindow(this.ownerHandle));
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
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

        /// <summary>
        /// Lays the main control out for the orientation.
        /// </summary>
        private void SetOrientation(string orientation)
        {
            this.orientation = orientation;
            this.mainControl.SetVertical(orientation == Vertical);
        }

        /// <summary>
        /// The user closes the window: it is only hidden, so that it shows again at the same place,
        /// and PanelOrientationClosed is raised.
        /// </summary>
        private void PanelForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                PanelOrientationClosedEventHandler handler = this.PanelOrientationClosed;
                if (handler != null)
                {
                    handler(this);
                }
                this.panelForm.Hide();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// A resize of the shown panel that changes its shape changes its orientation and raises
        /// PanelOrientationUpdated.
        /// </summary>
        private void PanelForm_SizeChanged(object sender, EventArgs e)
        {
            string shape = this.panelForm.Height > this.panelForm.Width ? Vertical : Horizontal;
            if (this.panelForm.Visible && shape != this.orientation)
            {
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "orientation ", shape);
                this.SetOrientation(shape);
                PanelOrientationUpdatedEventHandler handler = this.PanelOrientationUpdated;
                if (handler != null)
                {
                    handler(this, shape);
                }
            }
        }

        /// <summary>
        /// The owner window, known by its handle only.
        /// </summary>
        private class OwnerWindow : IWin32Window
        {
            /// <summary>
            /// Wraps the window handle.
            /// </summary>
            public OwnerWindow(IntPtr handle)
            {
                this.Handle = handle;
            }

            /// <summary>The window handle.</summary>
            public IntPtr Handle { get; private set; }
        }
    }
}
