using System;
using System.Reflection;

using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegration2007.Explorer;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Lorvolin.CA.OutlookIntegration2007.Ribbon;
using Lorvolin.CA.OutlookIntegrationCommon.Controller;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;

using LIF = Lorvolin.LoggerIF;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2007
{
    public sealed partial class ThisAddIn : IAddIn
    {
        private Controller                      controller;
        private IOutlookContactManager          outlookContactManager;
        private IMessageManager                 emailManager;
        private ICallUiManager                  callUiManager;
        private ContactMenuManager              contactMenuManager;
        private RibbonContactMenuManager        ribbonContactMenuManager;
        private ExplorerManager                 explorerManager;
        private InspectorManager                inspectorManager;
        private Outlook.Explorers               explorers;
        private Outlook.Inspectors              inspectors;
        private RibbonItemsManager              ribbonItemsManager;

        #region "Properties"

        /// <summary>
        /// Returns null on any host but Outlook 2007, so no ribbon is offered there. The manager is
        /// built only on the first supported call; later calls hand back the same instance.
        /// </summary>
        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            Logger log = ((Logger)LIF.DebugLog.Instance);
            log.Enter(MethodBase.GetCurrentMethod());
            if (this.ribbonItemsManager == null && this.IsSupportedVersion())
            {
                this.ribbonItemsManager = new RibbonItemsManager();
                this.InitializeRibbonManager();
            }
            log.Exit(MethodBase.GetCurrentMethod());
            return this.ribbonItemsManager;
        }

        public RibbonItemsManager RibbonItemsManager
        {
            get { return this.ribbonItemsManager; }
        }

        public InspectorManager InspectorManager
        {
            get { return this.inspectorManager; }
        }

        public Controller Controller
        {
            get { return this.controller; }
        }

        public IOutlookContactManager OutlookContactManager
        {
            get { return this.outlookContactManager; }
        }

        public IMessageManager EmailManager
        {
            get { return this.emailManager; }
        }

        public ICallUiManager CallUiManager
        {
            get { return this.callUiManager; }
        }

        public ContactMenuManager ContactMenuManager
        {
            get { return this.contactMenuManager; }
        }

        public RibbonContactMenuManager RibbonContactMenuManager
        {
            get { return this.ribbonContactMenuManager; }
        }

        #endregion

        #region "Private Methodsies"

        private bool IsSupportedVersion()
        {
            Logger log = ((Logger)LIF.DebugLog.Instance);
            log.Enter(MethodBase.GetCurrentMethod());
            // Outlook 2007 reports a version beginning with "12."; the ordinal comparison keeps
            // the check independent of culture. A null Application counts as unsupported.
            if (this.Application == null || (this.Application != null && !((Outlook._Application)(this.Application)).Version.StartsWith("12.", System.StringComparison.Ordinal)))
            {
                log.Exit(MethodBase.GetCurrentMethod());
                return false;
            }
            log.Exit(MethodBase.GetCurrentMethod());
            return true;
        }

        private void InitializeRibbonManager()
        {
            Logger log = ((Logger)LIF.DebugLog.Instance);
            log.Enter(MethodBase.GetCurrentMethod());
            // Initialize and SetInspectorManager run only if inspectorManager is already set;
            // otherwise the ribbon manager is returned without them and nothing here retries.
            if (this.ribbonItemsManager != null &&
                this.inspectorManager != null)
            {
                this.ribbonItemsManager.Initialize();
                this.ribbonItemsManager.SetInspectorManager(this.inspectorManager);
            }
            log.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region "OutlookEntryPoint"

        /// <summary>
        /// Application must be assigned here before any ribbon request can pass IsSupportedVersion,
        /// which returns false while it is null.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<Microsoft.Office.Interop.Outlook.Application>(typeof(Microsoft.Office.Interop.Outlook.Application), "Application");
            Globals.ThisAddIn = this;
            System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            // InitializeControls creates CustomTaskPanes, which BeginInitialization,
            // EndInitialization and OnShutdown all use without a null check.
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        /// <summary>
        /// FinishInitialization calls this before OnStartup, so the Startup and Shutdown handlers
        /// are attached before OnStartup runs.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(this.ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(this.ThisAddIn_Shutdown);
        }
        #endregion
    }
}
