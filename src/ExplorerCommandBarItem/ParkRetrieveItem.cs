/*
 * Adds a button to an Outlook explorer command bar that, when clicked, asks the add-in's call
 * manager to park or retrieve a call. Initialize creates the button once and sets its tag, style,
 * images and separator before calling the base setup. Deinitialize runs the base teardown and then
 * clears the button so it can be built again. Events are attached and detached in mirrored order,
 * and the caption comes from the language controller.
 */
using System;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationCommon;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegration2007.AddIn;


namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem
{
    public class ParkRetrieveItem : AbstractExplorerCommandBarItem
    {
        private CommandBarButton button;


        /// <summary>
        /// The separator flag is only stored here; Initialize turns it into BeginGroup when the
        /// button is built.
        /// </summary>
        public ParkRetrieveItem(AbstractExplorerCommandBar commandBar, bool addSeparator)
            : base(commandBar)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            AddSeparator = addSeparator;
            FeatureName = "Call.ParkRetrieve";

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The null check on button makes repeated calls do nothing until Deinitialize clears
            // it, and nothing is created without an underlying command bar.
            if (button == null && CommandBar != null && CommandBar.CommandBar != null)
            {
                // The final true is Office's Temporary argument, so Office drops the control when
                // Outlook closes instead of saving it.
                button = (CommandBarButton)CommandBar.CommandBar.Controls.Add(MsoControlType.msoControlButton,
                                                                              Constant.Missing,
                                                                              Constant.Missing,
                                                                              Constant.Missing, true);

                button.Tag = "CA_exp_ParkRetrieve";
                Tag = button.Tag;
                Style = MsoButtonStyle.msoButtonAutomatic;
                Picture = IPictureDispConverter.GetIPictureDispFromPicture(Resources.ParkRetrieve_bmp);
                Mask = IPictureDispConverter.GetIPictureDispFromPicture(Resources.ParkRetrieve_mask_bmp);
                BeginGroup = AddSeparator;

                // All properties are set before this call, so they are already in place when the
                // base class runs its own setup.
                base.Initialize();

            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public override void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (button != null)
            {
                // The base teardown runs while button is still set, and clearing it afterwards
                // reopens the guard in Initialize.
                base.Deinitialize();
                button = null;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            Caption = OILanguageController.GetInstance.Call.ParkPickup;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Connects the base events and the button's Click.
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Base events are attached first and Click last; DisconnectEvents removes them in the
            // reverse order.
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

        private void ButtonClicked(CommandBarButton ctrl, ref bool cancelDefault)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.ParkRetrieve();
            }
            catch (Exception ex)
            {
                // Any failure from parking or retrieving is logged and swallowed, so no exception
                // leaves the Office click handler.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
