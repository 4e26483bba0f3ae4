using System;
using System.Reflection;

using Microsoft.Office.Core;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.Common;

namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem
{
    /// <summary>
    /// Represents a 'Call History' button.
    /// </summary>
    public class CallHistoryItem : AbstractExplorerCommandBarItem
    {
        /// <summary>
        /// Represents a 'Call History' button in the Command Bar.
        /// </summary>
        private CommandBarButton button;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="commandBar">The command bar.</param>
        /// <param name="addSeparator">add separator.</param>
        public CallHistoryItem(AbstractExplorerCommandBar commandBar, bool addSeparator)
            : base(commandBar)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            AddSeparator = addSeparator;
            FeatureName = "Call.CallHistory";
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Initialization happens once per button: a second call while the button exists, or
            // with no underlying command bar, does nothing.
            if ((button == null) && (CommandBar != null) && (CommandBar.CommandBar != null))
            {
                // The final true adds the button as temporary, so Office does not keep it in the
                // saved command bar across sessions.
                button = (CommandBarButton)CommandBar.CommandBar.Controls.Add(MsoControlType.msoControlButton, Constant.Missing, Constant.Missing, Constant.Missing, true);
                button.Tag = "CA_exp_CallHistory";
                // The item's Tag is taken from the button so both refer to the same control
                // identifier.
                Tag = button.Tag;
                Style = MsoButtonStyle.msoButtonAutomatic;
                Picture = IPictureDispConverter.GetIPictureDispFromPicture(Resources.call_history_bmp);
                Mask = IPictureDispConverter.GetIPictureDispFromPicture(Resources.call_history_mask_bmp);
                BeginGroup = AddSeparator;

                base.Initialize();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitialize this instance.
        /// </summary>
        public override void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Clearing the button lets a later Initialize create a fresh control. Calling
            // Deinitialize again does nothing.
            if (button != null)
            {
                base.Deinitialize();
                button = null;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }


        /// <summary>
        /// Updates the language.
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Caption = OILanguageController.GetInstance.Call.CallHistory;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Connects the base events and the button's Click.
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            base.ConnectEvents();
            this.button.Click += this.ButtonClicked;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnects the button's Click and the base events.
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.button.Click -= this.ButtonClicked;
            base.DisconnectEvents();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        
        /// <summary>
        /// Processes the command bar button clicked event.
        /// </summary>
        /// <param name="ctrl">The Command Bar button.</param>
        /// <param name="cancelDefault">Indicates whether cancel default behavior or not.</param>
        private void ButtonClicked(CommandBarButton ctrl, ref bool cancelDefault)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Exceptions are logged and not rethrown, so a failure never propagates back into the
            // Office click handler.
            try
            {
                CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.ShowCallHistoryWindow();
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
