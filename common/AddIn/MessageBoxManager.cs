using System;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Common.MessageBox;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Shows the add-in's message windows: modal ones that wait for the user and one modeless
    /// progress window. Call it on the UI thread.
    /// </summary>
    public sealed class MessageBoxManager
    {
        private static readonly MessageBoxManager instance = new MessageBoxManager();

        /// <summary>
        /// The open modeless window, or null.
        /// </summary>
        private MessageBoxForm modelessForm;

        private MessageBoxManager()
        {
        }

        /// <summary>
        /// The only instance.
        /// </summary>
        public static MessageBoxManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Shows an error message and waits until the user closes it.
        /// </summary>
        public void ShowModalMessageBox(string category, string message)
        {
            this.ShowModalMessageBox(category, message, MessageBoxForm.ButtonType.OK, MessageBoxForm.IconType.Error);
        }

        /// <summary>
        /// Shows a message with the buttons and icon and waits until the user closes it.
        /// </summary>
        public void ShowModalMessageBox(string category, string message, MessageBoxForm.ButtonType buttonType, MessageBoxForm.IconType iconType)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                using (MessageBoxForm form = new MessageBoxForm(category, message, buttonType, iconType))
                {
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Shows a progress message without waiting; it stays until CloseModelessMessageBox.
        /// </summary>
        public void ShowModelessMessageBox(string category, string message, string title)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                this.CloseModelessMessageBox();
                this.modelessForm = new MessageBoxForm(title + " - " + category, message, MessageBoxForm.ButtonType.None, MessageBoxForm.IconType.Information);
                this.modelessForm.Show();
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Closes the progress message; does nothing when none is open.
        /// </summary>
        public void CloseModelessMessageBox()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (this.modelessForm != null)
            {
                this.modelessForm.Close();
                this.modelessForm.Dispose();
                this.modelessForm = null;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
