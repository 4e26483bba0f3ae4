/*
 * Puts an Answer button on an explorer command bar and answers a call when the user clicks it.
 * Initialize creates the Office button once and sets its tag, pictures and separator before
 * handing over to the base class. ConnectEvents and DisconnectEvents attach and detach the Click
 * handler around the base class's own events. Deinitialize releases the button so that a later
 * Initialize can build a new one.
 */
using System;
using Lorvolin.LoggerIF;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;

namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem
{
    /// <summary>
    /// Class:Answer CommandBarItem
    /// </summary>
    public class AnswerItem : AbstractExplorerCommandBarItem
    {
        /// <summary>
        /// Explorer button in common requests.
        /// </summary>
        private CommandBarButton button;

        /// <summary>
        /// Initializes a new instance of the AnswerItem class.
        /// </summary>
        /// <param name="commandBar"><see cref="Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars.AbstractExplorerCommandBar"/>. Which owns this command bar item</param>
        /// <param name="addSeparator">True if add separator, else false</param>
        public AnswerItem(AbstractExplorerCommandBar commandBar, bool addSeparator)
            : base(commandBar)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.AddSeparator = addSeparator;
            this.FeatureName = "Call.Answer";
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // The null check on button keeps repeated Initialize calls from adding a second
            // control. Nothing happens until the owning bar and its Office CommandBar both exist.
            if (this.button == null && this.CommandBar != null && this.CommandBar.CommandBar != null)
            {
                // Id, Parameter and Before are left as Constant.Missing. The last argument, true,
                // adds the control as temporary.
                this.button = (CommandBarButton)this.CommandBar.CommandBar.Controls.Add(MsoControlType.msoControlButton, Constant.Missing, Constant.Missing, Constant.Missing, true);

                this.button.Tag = "CA_exp_Answer";
                // The item's own Tag is copied from the button, so both carry the same text.
                this.Tag = this.button.Tag;
                this.Style = MsoButtonStyle.msoButtonAutomatic;
                this.Picture = IPictureDispConverter.GetIPictureDispFromPicture(Resources.answer_bmp);
                this.Mask = IPictureDispConverter.GetIPictureDispFromPicture(Resources.answer_mask_bmp);
                // BeginGroup comes from the constructor flag. When it is true, a separator is
                // drawn before the button.
                this.BeginGroup = this.AddSeparator;

                // base.Initialize runs only after every property above is set, and only on the
                // call that actually created the button.
                base.Initialize();
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitialize
        /// </summary>
        public override void Deinitialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Deinitialize does nothing when no button exists, for example if it is called twice
            // or before Initialize. Setting the field to null afterwards reopens the guard in
            // Initialize.
            if (this.button != null)
            {
                base.Deinitialize();
                this.button = null;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update UI of language
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.Caption = OILanguageController.GetInstance.Call.AnswerCall;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Connects the base events and the button's Click.
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            base.ConnectEvents();
            // The Click handler is attached after the base events. DisconnectEvents removes them
            // in the reverse order.
            this.button.Click += this.ButtonClicked;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnects the button's Click and the base events.
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.button.Click -= this.ButtonClicked;
            base.DisconnectEvents();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Eventhandler of common requestButton
        /// </summary>
        /// <param name="ctrl">Instance of CommandBarButton</param>
        /// <param name="cancelDefault">Cancaleldefault</param>
        private void ButtonClicked(CommandBarButton ctrl, ref bool cancelDefault)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                // The call manager is reached through the bar's explorer, its manager and the
                // add-in's controller, and AnswerCall is passed an empty string. Any exception on
                // that path is caught and written to the error log, so it never leaves the click
                // handler.
                this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.AnswerCall(string.Empty);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
    }
}
