using System.Drawing;
using System.Windows.Forms;

namespace Lorvolin.CA.OutlookIntegrationCommon.Common.MessageBox
{
    /// <summary>
    /// The add-in's message window: an icon, a text and its buttons. Shown modal with ShowDialog
    /// or modeless with Show.
    /// </summary>
    public class MessageBoxForm : Form
    {
        /// <summary>
        /// The buttons of the window.
        /// </summary>
        public enum ButtonType
        {
            /// <summary>No button; the window is closed by the program.</summary>
            None,
            /// <summary>An OK button.</summary>
            OK
        }

        /// <summary>
        /// The icon of the window.
        /// </summary>
        public enum IconType
        {
            /// <summary>The information icon.</summary>
            Information,
            /// <summary>The error icon.</summary>
            Error
        }

        /// <summary>
        /// Builds the window.
        /// </summary>
        public MessageBoxForm(string caption, string message, ButtonType buttonType, IconType iconType)
        {
            this.Text = caption;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Padding = new Padding(12);

            PictureBox icon = new PictureBox();
            icon.Image = (iconType == IconType.Error ? SystemIcons.Error : SystemIcons.Information).ToBitmap();
            icon.SizeMode = PictureBoxSizeMode.AutoSize;
            icon.Location = new Point(12, 12);
            this.Controls.Add(icon);

            Label text = new Label();
            text.Text = message;
            text.AutoSize = true;
            text.MaximumSize = new Size(400, 0);
            text.Location = new Point(60, 12);
            this.Controls.Add(text);

            if (buttonType == ButtonType.OK)
            {
                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.Location = new Point(60, text.Bottom + 24);
                this.Controls.Add(ok);
                this.AcceptButton = ok;
            }
        }
    }
}
