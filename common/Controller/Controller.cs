using System;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.Login;
using Lorvolin.CA.OutlookIntegrationCommon.Presence;
using Lorvolin.CA.OutlookIntegrationCommon.PresencePanel;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Controller
{
    /// <summary>
    /// Creates and holds the managers of the add-in. Create it on Outlook's UI thread: its
    /// UIThreadAccessor then marshals work to that thread.
    /// </summary>
    public class Controller
    {
        private readonly IAddIn addIn;
        private readonly Control uiThreadAccessor;
        private readonly SettingsManager settingsManager;
        private readonly AccountManager accountManager;
        private readonly CallManager callManager;
        private readonly PresenceManager presenceManager;
        private readonly UmaManager umaManager;
        private readonly PresencePanelManager presencePanelManager;

        /// <summary>
        /// Creates the managers and the UI thread accessor, and loads the settings.
        /// </summary>
        public Controller(IAddIn addIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.addIn = addIn;
            this.uiThreadAccessor = new Control();
            // Creating the handle binds the control to this thread, so InvokeRequired and
            // BeginInvoke work from the first call.
            IntPtr handle = this.uiThreadAccessor.Handle;
            this.settingsManager = new SettingsManager();
            this.accountManager = new AccountManager(this);
            this.callManager = new CallManager(this);
            this.presenceManager = new PresenceManager(this);
            this.umaManager = new UmaManager(this);
            this.presencePanelManager = new PresencePanelManager(this);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// A control owned by Outlook's UI thread; BeginInvoke runs work there.
        /// </summary>
        public Control UIThreadAccessor
        {
            get { return this.uiThreadAccessor; }
        }

        /// <summary>
        /// The settings.
        /// </summary>
        public SettingsManager SettingsManager
        {
            get { return this.settingsManager; }
        }

        /// <summary>
        /// The login to the PBX.
        /// </summary>
        public AccountManager AccountManager
        {
            get { return this.accountManager; }
        }

        /// <summary>
        /// The calls of this extension.
        /// </summary>
        public CallManager CallManager
        {
            get { return this.callManager; }
        }

        /// <summary>
        /// The user's own presence.
        /// </summary>
        public PresenceManager PresenceManager
        {
            get { return this.presenceManager; }
        }

        /// <summary>
        /// Playback of voice messages on the phone.
        /// </summary>
        public UmaManager UmaManager
        {
            get { return this.umaManager; }
        }

        /// <summary>
        /// The colleagues' presence for the presence panel.
        /// </summary>
        public PresencePanelManager PresencePanelManager
        {
            get { return this.presencePanelManager; }
        }

        /// <summary>
        /// The add-in the controller serves.
        /// </summary>
        internal IAddIn AddIn
        {
            get { return this.addIn; }
        }

        /// <summary>
        /// Starts the work with the PBX.
        /// </summary>
        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            int port;
            int.TryParse(this.settingsManager.GetData("ServerPort"), out port);
            if (DataConnectorManager.Instance.Connect(this.settingsManager.GetData("ServerAddress"), port))
            {
                this.accountManager.Login();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Ends the work with the PBX.
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.accountManager.Logout();
            this.callManager.Deinitialize();
            this.presenceManager.Deinitialize();
            DataConnectorManager.Instance.Disconnect();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
