using System.Drawing;
using System.Windows.Forms;

namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// A small dialog asking for one text about a call: the redirect number or the memo.
    /// </summary>
    public class CallInputForm : Form
    {
        private readonly TextBox input = new TextBox();

        /// <summary>
        /// Builds the dialog with its title, the label above the field and the field's first text.
        /// </summary>
        public CallInputForm(string title, string label, string text, bool multiline)
        {
            this.Text = title;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(320, multiline ? 200 : 110);

            Label caption = new Label();
            caption.Text = label;
            caption.AutoSize = true;
            caption.Location = new Point(12, 12);
            this.Controls.Add(caption);

            this.input.Text = text;
            this.input.Multiline = multiline;
            this.input.Location = new Point(12, 34);
            this.input.Size = new Size(296, multiline ? 120 : 20);
            this.Controls.Add(this.input);

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Location = new Point(152, this.ClientSize.Height - 36);
            this.Controls.Add(ok);

            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(233, this.ClientSize.Height - 36);
            this.Controls.Add(cancel);

            this.AcceptButton = multiline ? null : ok;
            this.CancelButton = cancel;
        }

        /// <summary>
        /// The text in the field.
        /// </summary>
        public string Value
        {
            get { return this.input.Text; }
        }
    }
}
