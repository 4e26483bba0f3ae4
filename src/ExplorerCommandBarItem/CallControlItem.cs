/*
 * Puts a call-status button on an Outlook explorer command bar and keeps its icon, mask and
 * localized caption in step with whether the controller's call manager reports active calls.
 * Initialize creates the button, attaches the CallMenu to the controller and runs the availability
 * handler once, so the menu and the look match the current state before any event arrives. Each
 * CallAvailabiltyUpdated event is handled on the UI thread: the handler empties the menu, refills
 * it from the call list when calls are active and then redraws the button. Clicking the button
 * opens that menu just below it, but only while calls are active. Deinitialize empties the menu
 * and drops the button so that Initialize can build it again.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem
{
    /// <summary>
    /// Each instance owns one button and one menu. Initialize, Deinitialize, UpdateUI and both
    /// handlers catch exceptions and log them through ErrorLog instead of passing them on.
    /// </summary>
    public class CallControlItem : AbstractExplorerCommandBarItem
    {
        /// <summary>
        /// Null until Initialize builds the button, and null again after Deinitialize; both methods
        /// use it as their guard.
        /// </summary>
        Microsoft.Office.Core.CommandBarButton button;
        /// <summary>
        /// Created once with the item and reused: Initialize attaches it to the controller, and
        /// Deinitialize empties it and detaches it.
        /// </summary>
        CallMenu callMenu = new CallMenu();

        public CallControlItem(AbstractExplorerCommandBar commandBar, bool addSeparator)
            : base(commandBar)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            this.AddSeparator = addSeparator;
            this.FeatureName = "Call.CallStatusWindow";

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Runs only when no button exists yet and the owning bar is present, so a repeated
                // Initialize does not add a second button.
                if (this.button == null && this.CommandBar != null && this.CommandBar.CommandBar != null)
                {
                    // Temporary: true makes Office drop the control when the application closes,
                    // so it is not saved with the bar.
                    this.button = (Microsoft.Office.Core.CommandBarButton)(this.CommandBar.CommandBar.Controls.Add(
                        Type: Microsoft.Office.Core.MsoControlType.msoControlButton,
                        Id: Constant.Missing,
                        Parameter: Constant.Missing,
                        Before: Constant.Missing,
                        Temporary: true));
                    this.button.Tag = "CA_exp_CallStatus";
                    this.Tag = this.button.Tag;
                    this.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonAutomatic;
                    this.Picture = IPictureDispConverter.GetIPictureDispFromPicture(Resources.no_call_bmp);
                    this.Mask = IPictureDispConverter.GetIPictureDispFromPicture(Resources.no_call_mask_bmp);
                    // In Office command bars BeginGroup draws a separator before the control, so
                    // the constructor flag decides whether one appears.
                    this.BeginGroup = this.AddSeparator;

                    this.callMenu.SetController(this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller);

                    // Called directly once so the menu and the icon reflect calls that are already
                    // active, instead of waiting for the next availability event.
                    this.CallManager_CallAvailabiltyUpdated();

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
                    // Base teardown runs first, then the menu is emptied and detached. Nulling the
                    // button last lets a later Initialize create a fresh one.
                    base.Deinitialize();

                    // Clear
                    this.callMenu.ClearAll();
                    this.callMenu.ResetController();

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

            try
            {
                // Called off the thread behind UIThreadAccessor, the same method is queued there
                // with BeginInvoke and this call returns without waiting, so the property changes
                // below only run on that thread.
                if (this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke((MethodInvoker)(() =>
                    {
                        this.UpdateUI();
                    }));
                    return;
                }

                if (this.IsControlExist())
                {
                    // Active calls select the active-call images and caption; otherwise the
                    // no-call set from Initialize is put back.
                    if (this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.HasActiveCalls)
                    {
                        this.Picture = IPictureDispConverter.GetIPictureDispFromPicture(Resources.active_call_bmp);
                        this.Mask = IPictureDispConverter.GetIPictureDispFromPicture(Resources.active_call_mask_bmp);
                        this.Caption = OILanguageController.GetInstance.Call.ActiveCall;
                    }
                    else
                    {
                        this.Picture = IPictureDispConverter.GetIPictureDispFromPicture(Resources.no_call_bmp);
                        this.Mask = IPictureDispConverter.GetIPictureDispFromPicture(Resources.no_call_mask_bmp);
                        this.Caption = OILanguageController.GetInstance.Call.NoCall;
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The caption is the only language-dependent part, and UpdateUI reloads it from
            // OILanguageController, so a language change only needs a redraw.
            this.UpdateUI();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Connects the base events, the button's Click and the call manager's
        /// CallAvailabiltyUpdated.
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Base events are connected first here and disconnected last in DisconnectEvents, so
            // the item's own handlers are attached only while the base ones are.
            base.ConnectEvents();
            this.button.Click += this.ButtonClicked;
            this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.CallAvailabiltyUpdated += this.CallManager_CallAvailabiltyUpdated;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnects the item's own handlers and the base events.
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.button.Click -= this.ButtonClicked;
            this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.CallAvailabiltyUpdated -= this.CallManager_CallAvailabiltyUpdated;
            base.DisconnectEvents();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void ButtonClicked(Microsoft.Office.Core.CommandBarButton ctrl, ref bool CancelDefault)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Without active calls a click does nothing.
                if (this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.HasActiveCalls)
                {
                    // The menu opens at the button's bottom-left corner: Top 40, Height 22 and
                    // Left 300 show it at left 300, top 62.
                    int top = ctrl.Top + ctrl.Height;
                    int left = ctrl.Left;

                    this.callMenu.Show(left, top);
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        // CallManager Event Handler
        private void CallManager_CallAvailabiltyUpdated()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // This uses the same thread switch as UpdateUI, so the menu and the button are
                // only changed on the UI-accessor thread.
                if (this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke((MethodInvoker)(() =>
                    {
                        this.CallManager_CallAvailabiltyUpdated();
                    }));
                    return;
                }

                // The menu is always emptied first and then rebuilt from scratch, so ended calls
                // disappear and no call is added twice.
                this.ClearContextMenu();

                if (this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.HasActiveCalls)
                {
                    this.PopulateContextMenu();
                }

                this.UpdateUI();
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void PopulateContextMenu()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Calls are added only while the control still exists. Each entry of
                // CallList.Values becomes one menu entry, in the order the collection yields them.
                if (this.IsControlExist())
                {
                    foreach (CallControlInfo callControlInfo in this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.CallList.Values)
                    {
                        this.callMenu.AddCall(callControlInfo);
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void ClearContextMenu()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Clear
            this.callMenu.ClearAll();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
