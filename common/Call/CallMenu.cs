using System;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// The popup listing the active calls, each as its name and status; choosing one shows the
    /// call's contact window. Use it on the UI thread.
    /// </summary>
    public class CallMenu : AbstractPopupMenu
    {
        /// <summary>
        /// Adds a call as "name - status"; the name is the call's contact name, else its number.
        /// </summary>
        public void AddCall(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string name = this.controller.AddIn.CallUiManager.GetCallUiName(callControlInfo);
            if (string.IsNullOrEmpty(name))
            {
                name = callControlInfo.CallerNumber;
            }
            this.menu.Items.Add(name + " - " + StatusText(callControlInfo.CallStatus), null, (sender, e) => this.ShowCall(callControlInfo));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Shows the menu at the screen point.
        /// </summary>
        public void Show(int left, int top)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.menu.Show(left, top);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Shows the contact window of the chosen call.
        /// </summary>
        private void ShowCall(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                this.controller.AddIn.CallUiManager.ShowCallUi(callControlInfo, false);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The caption of a call status, as the call control ribbon shows it.
        /// </summary>
        private static string StatusText(string callStatus)
        {
            CallLanguage language = OILanguageController.GetInstance.Call;
            switch (callStatus)
            {
                case "IncomingRinging":
                    return language.StatusIncoming;
                case "OutgoingRinging":
                    return language.StatusRinging;
                case "Recall":
                    return language.StatusRecall;
                case "Hold":
                    return language.StatusHold;
                case "Talking":
                case "Conferenced":
                    return language.StatusConnected;
                default:
                    return callStatus;
            }
        }
    }
}
