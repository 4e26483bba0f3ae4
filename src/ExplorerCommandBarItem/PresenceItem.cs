/*
 * Adds a toggle button to an Outlook explorer command bar that shows or hides a presence panel
 * hosted by a PanelManager. Initialize creates the button and, once, the panel manager together
 * with the panel's model, controller and main control, all fed from the add-in controller.
 * ConnectEvents and DisconnectEvents dereference both the button and the panel manager, so they
 * can only work while both exist. Clicking toggles the panel, and UpdateUI keeps the button's
 * pressed state and caption in step with whether the panel is shown. Panel geometry is written to
 * the add-in's SettingsManager when the panel is hidden or reoriented, and is read back the first
 * time it is shown.
 */
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.PresencePanel;
using Lorvolin.LoggerIF;
using System;
using System.Reflection;

namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem
{
    /// <summary>
    /// To add the presence aggregation menu to the commandbar
    /// </summary>
    public class PresenceItem : AbstractExplorerCommandBarItem
    {
        /// <summary>
        /// Office button for this item; null means Initialize has not created it yet or
        /// Deinitialize has cleared it, and both methods key off this.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton button;
        /// <summary>
        /// Hosts the presence panel; created in Initialize only when null and dropped in
        /// Deinitialize.
        /// </summary>
        private PanelManager panelManager;
        private IPresencePanelView presencePanelMainControl;
        private IPresencePanelController presencePanelController;
        private IPresencePanelModel presencePanelModel;
        /// <summary>
        /// False until the first ShowPresence after Initialize; decides whether saved geometry is
        /// read and the main control is initialized.
        /// </summary>
        private bool isAlreadyDisplayed;

        /// <summary>
        /// Only records the separator flag and feature name; no Office controls or panel objects
        /// are created until Initialize.
        /// </summary>
        public PresenceItem(Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars.AbstractExplorerCommandBar commandBar, bool addSeparator)
            : base(commandBar)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            this.AddSeparator = addSeparator;
            // feature name
            this.FeatureName = "Presence.Panel";
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }
         
        #region OverRided Method
        /// <summary>
        /// Initiali button
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                // The button null check makes a repeated Initialize do nothing, and without a
                // command bar no button is added at all.
                if (this.button == null && this.CommandBar != null)
                {
                    // add button
                    this.button = (Microsoft.Office.Core.CommandBarButton)this.CommandBar.CommandBar.Controls.Add(
                        Microsoft.Office.Core.MsoControlType.msoControlButton,
                        Constant.Missing,
                        Constant.Missing,
                        Constant.Missing,
                        true);
                    // impo palyer tag
                    this.button.Tag = "CA_exp_PresenceItem";
                    // The item's Tag mirrors the button's Tag so both carry the same identifier.
                    this.Tag = button.Tag;
                    this.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonIcon;
                    // imposible use .net image
                    this.Picture = Lorvolin.CA.OutlookIntegration2007.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2007.Properties.Resources.presence_bmp);
                    // Office needs the icon and its transparency mask as IPictureDisp, so both
                    // bitmaps go through the converter.
                    this.Mask = Lorvolin.CA.OutlookIntegration2007.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2007.Properties.Resources.presence_mask_bmp);
                    // Puts a group separator before the button when the constructor asked for one.
                    this.BeginGroup = this.AddSeparator;

                    // initiliase presence panel
                    if (this.panelManager == null)
                    {
                        // initialise Panel
                        this.panelManager = new PanelManager();

                        // Create Presence panel contents
                        this.presencePanelModel = new PresencePanelModel();
                        // Controller and model both draw on the same add-in controller; the model
                        // takes its PresencePanelManager as its provider.
                        this.presencePanelController = new PresencePanelController(this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller);
                        this.presencePanelModel.SetPresencePanelProvider(this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.PresencePanelManager);
                        // The view is built last because its constructor takes both the controller
                        // and the model.
                        this.presencePanelMainControl = new PresencePanelMainControl(this.presencePanelController, this.presencePanelModel);
                        // The view is handed to the panel manager before the manager is
                        // initialized with the explorer's window handle.
                        this.panelManager.MainUserControl(this.presencePanelMainControl as PresencePanelMainControl);
                        this.panelManager.Initialize(this.CommandBar.WrappedExplorer.Handle);
                    }

                    // The base initialization runs only after the button and the panel manager
                    // exist.
                    base.Initialize();
                }
            }
            catch (System.Exception exception)
            {
                // Failures are logged and not rethrown, so the caller is not told that Initialize
                // failed.
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), exception.Message, exception);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitiali button
        /// </summary>
        public override void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                // Keyed on the button, so a second Deinitialize call, or one made before
                // Initialize, does nothing.
                if (this.button != null)
                {
                    // Base teardown runs first; the panel is then hidden, which saves its
                    // geometry, and only after that is the manager deinitialized.
                    base.Deinitialize();

                    // hide prensece panel
                    this.HidePresence();

                    this.panelManager.Deinitialize();
                    this.panelManager = null;
                    this.button = null;
                    // Resetting the flag means the next show after a fresh Initialize reads saved
                    // geometry and initializes the main control again.
                    this.isAlreadyDisplayed = false;
                }
            }
            catch (System.Exception exception)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), exception.Message, exception);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// update language string
        /// </summary>
        protected override void UpdateLanguage()
        {
            // A language change just reruns UpdateUI, which reloads the caption from
            // OILanguageController.
            this.UpdateUI();
        }

        /// <summary>
        /// Connects the base events, the button's Click and the panel's events.
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            base.ConnectEvents();
            // The same three handlers are removed in DisconnectEvents, which does so before
            // calling the base.
            this.button.Click += this.Button_Click;
            this.panelManager.PanelOrientationClosed += this.PanelMgr_PanelOrientationClosed;
            this.panelManager.PanelOrientationUpdated += this.PanelMgr_PanelOrientationUpdated;
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnects the item's own handlers and the base events.
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            this.button.Click -= this.Button_Click;
            this.panelManager.PanelOrientationClosed -= this.PanelMgr_PanelOrientationClosed;
            this.panelManager.PanelOrientationUpdated -= this.PanelMgr_PanelOrientationUpdated;
            base.DisconnectEvents();
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        #region Private Method

        /// <summary>
        /// update BTN
        /// </summary>
        protected override void UpdateUI()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodInfo.GetCurrentMethod());
            // Does nothing unless IsControlExist reports true.
            if (this.IsControlExist())
            {
                // update State
                if (this.IsShown())
                {
                    // A pressed button means the panel is visible, so the caption offers the
                    // opposite action.
                    this.State = Microsoft.Office.Core.MsoButtonState.msoButtonDown;
                    this.Caption = OILanguageController.GetInstance.Presence.HidePresencePanel;
                }
                else
                {
                    this.State = Microsoft.Office.Core.MsoButtonState.msoButtonUp;
                    this.Caption = OILanguageController.GetInstance.Presence.ShowPresencePanel;
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// disable button
        /// </summary>
        protected override void DisableUI()
        {
            // hide presence panel if we dont need it any more
            if (this.IsShown())
            {
                // The panel is hidden first, so UpdateUI then shows the button up with the "show"
                // caption.
                this.HidePresence();
            }
            this.UpdateUI();
        }

        /// <summary>
        /// hide presence if panel close
        /// </summary>
        /// <param name="sender"></param>
        private void PanelMgr_PanelOrientationClosed(object sender)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // Going through HidePresence saves the geometry before the button state is resynced.
            if (this.IsShown())
            {
                // hide presence panel
                this.HidePresence();
            }
            this.UpdateUI();
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Save panel orientation everytime they update
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="orientation"></param>
        private void PanelMgr_PanelOrientationUpdated(object sender, string orientation)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // Unlike HidePresence, this saves even a zero width or height and also stores the
            // orientation, then persists all of it with Save.
            PanelScreenData panelData = this.panelManager.CurrentScreenSizeData();
            if (panelData != null)
            {
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceXPos", panelData.XPos.ToString());
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceYPos", panelData.YPos.ToString());
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceWidth", panelData.Width.ToString());
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceHeight", panelData.Height.ToString());
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("Orientation", orientation);
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.Save();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// if we click, show or hide panel aggregation
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="cancelDefault"></param>
        private void Button_Click(Microsoft.Office.Core.CommandBarButton ctrl, ref bool cancelDefault)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodInfo.GetCurrentMethod());
            // Toggles on the current visibility and then refreshes the button to match.
            if (this.IsShown())
            {
                this.HidePresence();
            }
            else
            {
                this.ShowPresence();
            }
            this.UpdateUI();
            DebugLog.Instance.Exit(System.Reflection.MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// - check whether aggregation is shown
        /// </summary>
        private bool IsShown()
        {
            bool retVal = false;
            // A null manager counts as not shown, so this returns false before Initialize and
            // after Deinitialize.
            if (this.panelManager != null && this.panelManager.IsShown == true)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// - hide aggregation
        /// </summary>
        private void HidePresence()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodInfo.GetCurrentMethod());
            // Geometry is stored only when both width and height are positive; for example, a
            // panel reporting a height of 0 leaves the previously saved values untouched.
            // Orientation is not saved here.
            PanelScreenData panelData = this.panelManager.CurrentScreenSizeData();
            if (panelData != null && panelData.Height > 0 && panelData.Width > 0)
            {
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceXPos", panelData.XPos.ToString());
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceYPos", panelData.YPos.ToString());
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceWidth", panelData.Width.ToString());
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceHeight", panelData.Height.ToString());
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.Save();
            }
            // hide panel
            this.panelManager.HideControl();
            DebugLog.Instance.Exit(System.Reflection.MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// - show aggregation includes arranging panel position if it is first time
        /// </summary>
        private void ShowPresence()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // Orientation is read on every show and is whatever value was last saved, or the
            // settings manager's value for a missing key.
            string orientation = this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("Orientation");
            // On later shows no geometry is passed, so the manager reuses the position the panel
            // had when it was hidden.
            if (this.isAlreadyDisplayed == false)
            {
                // this is the first time showing the panel, read settings
                PanelScreenData screenData = this.GetPanelScreenData();
                // The main control is initialized only after the first ShowControl call, and only
                // once per Initialize cycle.
                this.panelManager.ShowControl(orientation, screenData);
                (this.presencePanelMainControl as AbstractPresenceUserControl).Initialize();
                this.isAlreadyDisplayed = true;
            }
            else
            {
                // settings are remembered, just show at same position as close
                this.panelManager.ShowControl(orientation);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Return Panel Screen Data
        /// </summary>
        /// <returns></returns>
        private PanelScreenData GetPanelScreenData()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodInfo.GetCurrentMethod());
            PanelScreenData panelData = new PanelScreenData();
            string xPos = this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("PresenceXPos");
            string yPos = this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("PresenceYPos");
            // Width and height fall back to 600 and 300 when the setting is missing or does not
            // parse.
            panelData.Width = ParseIntegerValue(this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("PresenceWidth"), 600);
            panelData.Height = ParseIntegerValue(this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("PresenceHeight"), 300);
            // Centering happens only when both X and Y are unset; if just one is set, the other
            // goes through ParseIntegerValue and becomes 20 if it does not parse.
            if ((xPos == SettingsManager.NotSet) && (yPos == SettingsManager.NotSet))
            {
                // center it first time for horiz and vert
                panelData.YPos = (this.CommandBar.WrappedExplorer.Explorer.Height - panelData.Height) / 2;
                // Example: an explorer of 1200 by 800 with a 600 by 300 panel gives X = (1200 -
                // 600) / 2 = 300 and Y = (800 - 300) / 2 = 250. A panel wider than the explorer
                // gives a negative X, for example (500 - 600) / 2 = -50.
                panelData.XPos = (this.CommandBar.WrappedExplorer.Explorer.Width - panelData.Width) / 2;
            }
            else
            {
                // read settings
                panelData.XPos = ParseIntegerValue(this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("PresenceXPos"), 20);
                // Reads the settings again rather than reusing xPos and yPos; the default of 20
                // applies per axis.
                panelData.YPos = ParseIntegerValue(this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("PresenceYPos"), 20);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodInfo.GetCurrentMethod());
            return panelData;
        }

        /// <summary>
        /// Return calculated value which we are looking for.
        /// </summary>
        /// <param name="dataString"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static int ParseIntegerValue(string dataString, int defaultValue)
        {
            bool parseSuccessful = false;
            // int.TryParse fails on null, empty, non-numeric or out-of-range text, and the default
            // is then returned. For example, "450" gives 450, while "abc" or "3000000000" with a
            // default of 600 gives 600.
            int returnValue = defaultValue;

            int intValue;
            parseSuccessful = int.TryParse(dataString, out intValue);
            if (parseSuccessful)
            {
                returnValue = intValue;
            }
            return returnValue;
        }
        #endregion
        #endregion
    }
}
