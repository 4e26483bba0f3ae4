/*
 * Puts a button with icon and caption on an Outlook explorer command bar that shows the user's own
 * presence, and opens a PresenceMenu of statuses when it is clicked. The caption and the tooltip
 * take the status's absent message, or its status name when that message is empty. The icon comes
 * from the status's own images and falls back to the busy images when either image is missing.
 * Changes arrive through the presence manager's OwnPresenceStatusUpdated event, while UpdateUI
 * reads the manager's current status directly. Initialize and Deinitialize create and drop the
 * button and attach and detach the menu's controller. DisableUI blanks the text and shows the
 * disconnected icon.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Presence;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem
{
    /// <summary>
    /// Each instance owns one button and one menu. Initialize, Deinitialize, the click handler and
    /// the current-status read catch exceptions and log them through ErrorLog.
    /// </summary>
    public class PresenceSettingItem : AbstractExplorerCommandBarItem
    {
        /// <summary>
        /// Null until Initialize builds the button, and null again after Deinitialize; both methods
        /// use it as their guard.
        /// </summary>
        Microsoft.Office.Core.CommandBarButton button;
        /// <summary>
        /// Lives as long as the item; it is attached to the controller in Initialize and detached
        /// in Deinitialize.
        /// </summary>
        PresenceMenu presenceMenu = new PresenceMenu();

        public PresenceSettingItem(AbstractExplorerCommandBar commandBar, bool addSeparator)
            : base(commandBar)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            this.AddSeparator = addSeparator;
            this.FeatureName = "Presence.Setting";

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Guarded so that repeated calls add at most one button, and only when the owning
                // bar exists.
                if (this.button == null && this.CommandBar != null && this.CommandBar.CommandBar != null)
                {
                    this.button = (Microsoft.Office.Core.CommandBarButton)(this.CommandBar.CommandBar.Controls.Add(
                        Type: Microsoft.Office.Core.MsoControlType.msoControlButton,
                        Id: Constant.Missing,
                        Parameter: Constant.Missing,
                        Before: Constant.Missing,
                        Temporary: true));
                    this.button.Tag = "CA_exp_PresenceSettingsItem";
                    this.Tag = this.button.Tag;
                    // Both icon and caption are shown because the caption carries the status text
                    // set in SetOwnPresenceStatus.
                    this.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonIconAndCaption;
                    // The disconnected icon stays until a status is applied.
                    this.Picture = IPictureDispConverter.GetIPictureDispFromPicture(Resources.presence_disconnected_bmp);
                    this.Mask = IPictureDispConverter.GetIPictureDispFromPicture(Resources.presence_disconnected_mask_bmp);

                    this.BeginGroup = this.AddSeparator;
                    this.button.Width = 120;

                    this.presenceMenu.SetController(this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller);

                    base.Initialize();
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public override void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                if (this.button != null)
                {
                    // Base teardown runs first, then the menu is emptied and detached. The null
                    // button lets a later Initialize rebuild it.
                    base.Deinitialize();

                    // Clear
                    this.presenceMenu.ClearAll();
                    this.presenceMenu.ResetController();

                    this.button = null;
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected override void UpdateUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // A redraw re-reads the manager's current status instead of reusing the last one
            // received.
            this.UpdateUserCurrentPresenceStatus();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected override void DisableUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The menu's entries are removed, and the item goes back to its initial disconnected
            // look with no caption or tooltip.
            this.presenceMenu.ClearAll();

            this.Caption = String.Empty;
            this.TooltipText = String.Empty;
            this.Picture = IPictureDispConverter.GetIPictureDispFromPicture(Resources.presence_disconnected_bmp);
            this.Mask = IPictureDispConverter.GetIPictureDispFromPicture(Resources.presence_disconnected_mask_bmp);

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Connects the base events, the button's Click and the presence manager's
        /// OwnPresenceStatusUpdated.
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Base events connect first here and disconnect last in DisconnectEvents, so the
            // item's handlers are attached only while the base ones are.
            base.ConnectEvents();
            this.button.Click += this.ButtonClicked;
            this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.PresenceManager.OwnPresenceStatusUpdated += this.OwnPresenceStatusUpdated;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnects the item's own handlers and the base events.
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.button.Click -= this.ButtonClicked;
            this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.PresenceManager.OwnPresenceStatusUpdated -= this.OwnPresenceStatusUpdated;
            base.DisconnectEvents();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void ButtonClicked(Microsoft.Office.Core.CommandBarButton ctrl, ref bool cancelDefault)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // The status list is read on every click, so the menu offers whatever the presence
                // manager holds at that moment.
                List<PresenceStatus> presenceStatusList = this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.PresenceManager.PresenceStatusList;

                // The menu opens under the button's bottom-left corner: Top 40, Height 22 and Left
                // 300 give left 300, top 62. Unlike the call button, this one opens the menu on
                // every click.
                int top = ctrl.Top + ctrl.Height;
                int left = ctrl.Left;

                this.presenceMenu.Show(presenceStatusList, left, top);
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        // PresenceManager Event Handler
        private void OwnPresenceStatusUpdated(PresenceStatus presenceStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The status from the event is applied as given. A null status is only logged in
            // SetOwnPresenceStatus, and the caption and icon keep their last state.
            SetOwnPresenceStatus(presenceStatus);
            this.RefreshUI();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void UpdateUserCurrentPresenceStatus()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                PresenceStatus presenceStatus = this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.PresenceManager.PresenceStatus;
                // A null current status leaves the caption and the icon as they were; only a debug
                // line is written.
                if (presenceStatus != null)
                {
                    this.SetOwnPresenceStatus(presenceStatus);
                }
                else
                {
                    DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "presenceStatus is null");
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void SetOwnPresenceStatus(PresenceStatus presenceStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (presenceStatus != null)
            {
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), string.Format("presenceStatus.Status = {0} presenceStatus.AbsentMessage = {1}", presenceStatus.Status, presenceStatus.AbsentMessage));

                // Caption and tooltip get the same text. An AbsentMessage of "In a meeting" is
                // shown as is, while a null or empty AbsentMessage falls back to Status, for
                // example "Available".
                string presenceStatusText = presenceStatus.AbsentMessage;
                if (String.IsNullOrEmpty(presenceStatusText))
                {
                    presenceStatusText = presenceStatus.Status;
                }

                this.Caption = presenceStatusText;
                this.TooltipText = presenceStatusText;

                // The icon step does its own switch to the UI thread.
                this.SetPresenceStatusIcon(presenceStatus);
            }
            else
            {
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "presenceStatus is null");
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void SetPresenceStatusIcon(PresenceStatus presenceStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Called off the UIThreadAccessor thread, the call is queued with BeginInvoke,
            // capturing presenceStatus, and returns without waiting. The rest of the method runs
            // only on that thread.
            if (this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
            {
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke((MethodInvoker)(() =>
                {
                    this.SetPresenceStatusIcon(presenceStatus);
                }));
                return;
            }

            // Skipped when the control is gone from the bar.
            if (this.IsControlExist())
            {
                if (presenceStatus != null)
                {
                    // Both the image and the mask are needed. If either is null the busy pair is
                    // used, so a status with an image but no mask still shows the busy icon.
                    if (presenceStatus.PresenceImage != null && presenceStatus.PresenceImageMask != null)
                    {
                        this.Picture = IPictureDispConverter.GetIPictureDispFromPicture(presenceStatus.PresenceImage);
                        this.Mask = IPictureDispConverter.GetIPictureDispFromPicture(presenceStatus.PresenceImageMask);
                    }
                    else
                    {
                        DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "presenceStatus.PresenceImage or presenceStatus.PresenceImageMask is null");

                        this.Picture = IPictureDispConverter.GetIPictureDispFromPicture(Resources.presence_busy_bmp);
                        this.Mask = IPictureDispConverter.GetIPictureDispFromPicture(Resources.presence_busy_mask_bmp);
                    }
                }
                else
                {
                    DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "presenceStatus is null");
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
