using System;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// The presence panel's content: the extensions with their presence, kept up to date.
    /// Double-clicking an extension calls it.
    /// </summary>
    public class PresencePanelMainControl : AbstractPresenceUserControl, IPresencePanelView
    {
        private readonly IPresencePanelController presencePanelController;
        private readonly IPresencePanelModel presencePanelModel;
        private readonly ListView listView = new ListView();

        /// <summary>
        /// Creates the control for the panel's controller and model.
        /// </summary>
        public PresencePanelMainControl(IPresencePanelController presencePanelController, IPresencePanelModel presencePanelModel)
        {
            this.presencePanelController = presencePanelController;
            this.presencePanelModel = presencePanelModel;
            PresenceLanguage language = OILanguageController.GetInstance.Presence;
            this.listView.Dock = DockStyle.Fill;
            this.listView.View = View.Details;
            this.listView.FullRowSelect = true;
            this.listView.MultiSelect = false;
            this.listView.Columns.Add(language.ExtensionColumn, 70);
            this.listView.Columns.Add(language.NameColumn, 150);
            this.listView.Columns.Add(language.StatusColumn, 100);
            this.listView.Columns.Add(language.MessageColumn, 250);
            this.listView.DoubleClick += this.ListView_DoubleClick;
            this.Controls.Add(this.listView);
        }

        /// <summary>
        /// Lists every extension's presence and follows its changes from now on.
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Listening starts before the list is read, so no change falls in between.
            this.presencePanelModel.PresenceUpdated += this.Model_PresenceUpdated;
            foreach (ExtensionPresence presence in this.presencePanelModel.Presences)
            {
                this.ShowPresence(presence);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Shows every column (horizontal), or only name and status, which fit a narrow panel
        /// (vertical).
        /// </summary>
        internal void SetVertical(bool vertical)
        {
            this.listView.Columns[0].Width = vertical ? 0 : 70;
            this.listView.Columns[3].Width = vertical ? 0 : 250;
        }

        /// <summary>
        /// Stops following the presence changes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.presencePanelModel.PresenceUpdated -= this.Model_PresenceUpdated;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A presence changed (connection's thread): shows it on the UI thread.
        /// </summary>
        private void Model_PresenceUpdated(ExtensionPresence presence)
        {
            this.BeginInvoke(new MethodInvoker(() => this.ShowPresence(presence)));
        }

        /// <summary>
        /// Adds the extension's row, or replaces it when the extension is listed.
        /// </summary>
        private void ShowPresence(ExtensionPresence presence)
        {
            ListViewItem item = new ListViewItem(new[] { presence.Extension, presence.Name, presence.Status, presence.Message });
            item.Name = presence.Extension;
            int index = this.listView.Items.IndexOfKey(presence.Extension);
            if (index < 0)
            {
                this.listView.Items.Add(item);
            }
            else
            {
                this.listView.Items[index] = item;
            }
        }

        /// <summary>
        /// Calls the extension the user double-clicked.
        /// </summary>
        private void ListView_DoubleClick(object sender, EventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (this.listView.SelectedItems.Count > 0)
            {
                this.presencePanelController.CallExtension(this.listView.SelectedItems[0].Name);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
