/*
 * Shows a window whose five-column list view takes its headers from the call language texts, and
 * whose rows SetRows replaces wholesale from string arrays. Rows appear in the order they are
 * passed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Language;

namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// The window listing this run's calls: time, direction, number, name and memo.
    /// </summary>
    public class CallHistoryForm : Form
    {
        private readonly ListView list = new ListView();

        /// <summary>
        /// Builds the window with its columns.
        /// </summary>
        public CallHistoryForm()
        {
            // Headers are read once here, when the window is built.
            CallLanguage language = OILanguageController.GetInstance.Call;
            this.Text = language.CallHistory;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new System.Drawing.Size(560, 300);
            this.list.Dock = DockStyle.Fill;
            this.list.View = View.Details;
            this.list.FullRowSelect = true;
            // The widths are in pixels and add up to 540, which fits the 560-pixel window.
            this.list.Columns.Add(language.HistoryTime, 120);
            this.list.Columns.Add(language.HistoryDirection, 80);
            this.list.Columns.Add(language.HistoryNumber, 100);
            this.list.Columns.Add(language.HistoryName, 120);
            this.list.Columns.Add(language.WriteMemo, 120);
            this.Controls.Add(this.list);
        }

        /// <summary>
        /// Shows these rows, newest first as given.
        /// </summary>
        public void SetRows(List<string[]> rows)
        {
            // Repainting is suspended while the list is cleared and refilled, so it redraws once
            // at EndUpdate.
            this.list.BeginUpdate();
            this.list.Items.Clear();
            foreach (string[] row in rows)
            {
                // The first string becomes the item text (the time column) and the rest fill the
                // later columns in order; a shorter array leaves the trailing columns blank.
                this.list.Items.Add(new ListViewItem(row));
            }
            this.list.EndUpdate();
        }
    }
}
