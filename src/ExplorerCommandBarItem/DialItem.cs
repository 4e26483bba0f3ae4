namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;

    using Microsoft.Office.Core;

    using Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars;
    using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
    using Lorvolin.CA.OutlookIntegrationCommon.Common;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    using Lorvolin.LoggerIF;

    /// <summary>
    /// Dial CommandBarItem
    /// </summary>
    public class DialItem : AbstractExplorerCommandBarItem
    {
        /// <summary>
        /// Dial Combo Box
        /// </summary>
        private CommandBarComboBox comboBox;

        /// <summary>
        /// Dial Combo Box List
        /// </summary>
        private Dictionary<int, CommandBarComboBox> comboBoxDic = new Dictionary<int, CommandBarComboBox>();

        /// <summary>
        /// Timer to find controls when they are in trouble.
        /// </summary>
        private System.Timers.Timer timerFindControls = new System.Timers.Timer(1000);

        /// <summary>
        /// Dialed Number
        /// </summary>
        private string dialedNumber;

        /// <summary>
        /// Dial History List
        /// </summary>
        private List<string> dialHistoryList = new List<string>();

        /// <summary>
        /// Timer to clear dial edit when dialed number has already sent to server.
        /// </summary>
        private System.Timers.Timer timerDialClear = new System.Timers.Timer(5000);

        /// <summary>
        /// Initializes a new instance of the DialItem class.
        /// </summary>
        /// <param name="commandBar">
        /// A ExplorerCommandBar of this MenuItem.
        /// </param>
        /// <param name="addSeparator">
        /// Flag for adding separator(silt).
        /// </param>
        public DialItem(AbstractExplorerCommandBar commandBar, bool addSeparator)
            : base(commandBar)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.AddSeparator = addSeparator;
            this.FeatureName = "Call.Outgoing";
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialize the object.
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // The box is created only once. Further calls do nothing until Deinitialize sets
                // comboBox back to null.
                if (this.comboBox == null && this.CommandBar != null && this.CommandBar.CommandBar != null)
                {
                    /// Add if not exist
                    this.comboBox = (CommandBarComboBox)this.CommandBar.CommandBar.Controls.Add(MsoControlType.msoControlComboBox, Constant.Missing, Constant.Missing, Constant.Missing, true);
                    this.comboBox.Tag = "CA_exp_CallComboBox";
                    // The item carries the same Tag as the control it created.
                    this.Tag = this.comboBox.Tag;
                    this.ComboBoxStyle = MsoComboStyle.msoComboLabel;
                    // A separator is drawn before the box only when the constructor asked for one.
                    this.BeginGroup = this.AddSeparator;
                    this.Width = 143;
                    this.DropDownWidth = 330;

                    // Deinitialize drops the timers, so a later Initialize makes them again.
                    this.timerDialClear = this.timerDialClear ?? new System.Timers.Timer(5000);
                    this.timerFindControls = this.timerFindControls ?? new System.Timers.Timer(1000);

                    // call base
                    base.Initialize();

                    // Initialize Contacts
                    this.dialHistoryList = this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetDialedNumbers();
                    // The list is filled right after the control is created, so history is visible
                    // before any update event arrives.
                    this.UpdateDialedHistory();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitialize the object.
        /// </summary>
        public override void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                if (this.comboBox != null)
                {
                    // The base cleanup runs only when a control was created.
                    base.Deinitialize();
                    this.comboBox = null;
                }

                // clear timer
                this.timerDialClear.Stop();
                this.timerFindControls.Stop();

                // clear timer
                this.timerDialClear = null;
                // The timers are set to null after being stopped. StartStopFindControlsTimer
                // checks for null, so UI updates after this point do nothing to them; Initialize
                // makes new ones.
                this.timerFindControls = null;

                // clear dic
                if (this.comboBoxDic != null)
                {
                    this.comboBoxDic.Clear();
                    this.comboBoxDic = null;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update UI labels and texts.
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.Caption = OILanguageController.GetInstance.Call.Dial;
            this.TooltipText = OILanguageController.GetInstance.Call.Dial;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Connects the base events, the dial box's Change, the clear timer, the dialled numbers
        /// and the login status.
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            base.ConnectEvents();
            this.comboBox.Change += this.ComboBoxChanged;
            this.timerDialClear.Elapsed += this.TimerDialClearElapsed;
            SettingsManager.DialedNumbersUpdated += this.SettingsManagerDialedNumbersUpdated;
            this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged += this.AccountManager_LoginStatusChanged;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnects the item's own handlers and the base events.
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.comboBox.Change -= this.ComboBoxChanged;
            this.timerDialClear.Elapsed -= this.TimerDialClearElapsed;
            SettingsManager.DialedNumbersUpdated -= this.SettingsManagerDialedNumbersUpdated;
            this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged -= this.AccountManager_LoginStatusChanged;
            base.DisconnectEvents();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update UI Status
        /// </summary>
        protected override void UpdateUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The find-controls timer runs only while the item is both visible and enabled.
            this.StartStopFindControlsTimer(this.Visible && this.Enabled);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update Dialed History
        /// </summary>
        private void UpdateDialedHistory()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                if (this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    // A System.Timers.Timer raises Elapsed on a thread-pool thread, so calls from
                    // the clear timer land here off the UI thread. The call is posted back to the
                    // UI thread and this pass returns; the posted call finds InvokeRequired false
                    // and does the work.
                    this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke((MethodInvoker)delegate { this.UpdateDialedHistory(); });
                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return;
                }

                if (this.IsControlExist())
                {
                    // The list is emptied first so that repeated refreshes do not add the same
                    // numbers twice.
                    this.Clear();

                    // user all history items
                    if (this.dialHistoryList != null)
                    {
                        foreach (string item in this.dialHistoryList)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                // Every entry is added at position 1, so each one is placed above
                                // the previous one and the history shows in reverse order. For
                                // example, a list of A, B, C displays as C, B, A.
                                this.AddItem(item, 1);
                            }
                        }
                    }

                    // select history item
                    if (!string.IsNullOrEmpty(this.dialedNumber))
                    {
                        // The just-dialed number is put back into the box after the list is
                        // rebuilt. Once the clear timer empties dialedNumber, the Text is no
                        // longer set here.
                        this.Text = this.dialedNumber;
                    }

                    // refresh UI
                    this.RefreshUI();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Called when the login status changed
        /// </summary>
        /// <param name="loginStatus">the login status</param>
        private void AccountManager_LoginStatusChanged(string loginStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // This is an exact, case-sensitive match. Any other status, including null, empties
            // the cached history and the list shown.
            if (loginStatus == "Log In")
            {
                this.dialHistoryList = this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetDialedNumbers();
                this.UpdateDialedHistory();
            }
            else
            {
                this.dialHistoryList.Clear();
                this.UpdateDialedHistory();
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Timer to clear dial edit display when dialed number has already sent to server
        /// </summary>
        /// <param name="sender">the event sender</param>
        /// <param name="e">the event args</param>
        private void TimerDialClearElapsed(object sender, ElapsedEventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // The timer repeats by default, so it is stopped here to clear the entry only once
                // per dial. ComboBoxChanged starts it again after the next call is placed.
                this.timerDialClear.Stop();

                // clear
                this.dialedNumber = string.Empty;

                // Update dial edit
                this.UpdateDialedHistory();
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Called when SettingsManager.DialedNumbersUpdated event  occured
        /// </summary>
        /// <param name="dialedNumbers">List of dialed numbers</param>
        private void SettingsManagerDialedNumbersUpdated(List<string> dialedNumbers)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // ToList takes a copy, so later changes to the caller's list do not reach the
                // history shown here. A null list throws, and the error is logged.
                this.dialHistoryList = dialedNumbers.ToList();
                this.UpdateDialedHistory();
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Combobox Changed
        /// </summary>
        /// <param name="ctrl">the object</param>
        private void ComboBoxChanged(CommandBarComboBox ctrl)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // A null control is ignored and does not stop a pending clear.
                if (ctrl != null)
                {
                    // Stop Timer
                    this.timerDialClear.Stop();

                    // Get Dialed Number
                    string dialedNumber = string.IsNullOrEmpty(ctrl.Text) ? string.Empty : ctrl.Text.Trim();

                    // Text that is empty or only spaces places no call and leaves the clear timer
                    // stopped. This cancels a pending clear from the previous dial.
                    if (!string.IsNullOrEmpty(dialedNumber))
                    {
                        // The number is kept so that list refreshes keep showing it until the
                        // timer clears it. If MakeCall throws, the number is not saved to history
                        // and the timer is not started.
                        this.dialedNumber = dialedNumber;

                        // Check dialed number length. Length > 32，chop off string
                        if (this.dialedNumber.Length > 32)
                        {
                            // The number is cut to 32 characters and then trimmed, so the result
                            // can be shorter than 32. For example, 31 digits followed by two
                            // spaces keeps the 31 digits.
                            this.dialedNumber = this.dialedNumber.Substring(0, 32).Trim();
                        }

                        // Dialout
                        this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.MakeCall(this.dialedNumber);

                        // Update Setting Manager
                        this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.UpdateDialedNumber(this.dialedNumber);

                        // Start Timer
                        this.timerDialClear.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Start or Stop the timer of FindControls.
        /// </summary>
        /// <param name="start">
        /// A bool value that indicates whether to start or stop the timer of FindControls.
        /// </param>
        private void StartStopFindControlsTimer(bool start)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The timer is null after Deinitialize, and in that case the call does nothing.
            if (this.timerFindControls != null)
            {
                if (start)
                {
                    if (!this.timerFindControls.Enabled)
                    {
                        this.timerFindControls.Start();
                    }
                }
                else
                {
                    if (this.timerFindControls.Enabled)
                    {
                        this.timerFindControls.Stop();
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
