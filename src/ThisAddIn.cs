/*
 * Acts as the add-in's entry class: it creates the shared managers when Outlook starts, wires
 * Outlook's new-explorer and new-inspector events to them, and tears them down at shutdown.
 * Startup and shutdown are chains of steps, each passed through RunStep so that an exception is
 * logged and the next step still runs. The ribbon manager is created only on Outlook 12.x, and its
 * setup needs both itself and the inspector manager. Because Outlook may ask for the ribbon before
 * or after Startup, both CreateRibbonExtensibilityObject and Startup try that setup.
 */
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
        /// Returns null when Application is missing or the version is not 12.x, which leaves the
        /// ribbon uncustomized. Later calls return the instance already built.
        /// </summary>
        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            Logger log = LIF.DebugLog.Instance;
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

        #region "Private Methods"

        private bool IsSupportedVersion()
        {
            Logger log = LIF.DebugLog.Instance;
            log.Enter(MethodBase.GetCurrentMethod());
            // Ordinal prefix test: "12.0.6423.1000" passes, while "14.0.4760.1000" or "11.0"
            // returns false.
            if (this.Application == null || (this.Application != null && !this.Application.Version.StartsWith("12.", System.StringComparison.Ordinal)))
            {
                log.Exit(MethodBase.GetCurrentMethod());
                return false;
            }
            log.Exit(MethodBase.GetCurrentMethod());
            return true;
        }

        private void InitializeRibbonManager()
        {
            Logger log = LIF.DebugLog.Instance;
            log.Enter(MethodBase.GetCurrentMethod());
            // Whichever caller runs second finds both managers set. If the ribbon is requested
            // before Startup, the Startup call does the setup; otherwise the ribbon request does.
            if (this.ribbonItemsManager != null &&
                this.inspectorManager != null)
            {
                this.ribbonItemsManager.Initialize();
                this.ribbonItemsManager.SetInspectorManager(this.inspectorManager);
            }
            log.Exit(MethodBase.GetCurrentMethod());
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Logger log = LIF.DebugLog.Instance;
            log.Enter(MethodBase.GetCurrentMethod());
            // Each step is guarded on its own, so one failing step does not stop the others.
            this.RunStep(() =>
            {
                // Creating a manager and initializing it are separate steps. If construction
                // throws, the later steps that use the null field fail and are logged one by one.
                this.controller = new Controller(this);
                this.controller.Initialize();
            });
            this.RunStep(() =>
            {
                this.outlookContactManager = new OutlookContactManager(this);
                this.emailManager = new EmailManager(this);
                this.callUiManager = new CallUiManager(this);
                this.contactMenuManager = new ContactMenuManager(this);
                this.ribbonContactMenuManager = new RibbonContactMenuManager(this);
            });
            // The three managers are initialized in this order: email, call UI, then contacts.
            this.RunStep(() => this.emailManager.Initialize());
            this.RunStep(() => this.callUiManager.Initialize());
            this.RunStep(() => this.outlookContactManager.Initialize());
            this.RunStep(() =>
            {
                this.inspectorManager = new InspectorManager(this);
                this.inspectorManager.Initialize();
                // The ribbon was asked for before Startup, while inspectorManager was still null.
                this.InitializeRibbonManager();
            });
            this.RunStep(() =>
            {
                this.explorerManager = new ExplorerManager(this);
                this.explorerManager.Initialize();
            });
            this.RunStep(() =>
            {
                // The collections are kept in fields so that the same objects are unsubscribed and
                // released at Shutdown.
                this.explorers = this.Application.Explorers;
                ((Outlook.ExplorersEvents_Event)this.explorers).NewExplorer += this.explorerManager.OnNewExplorer;
                this.inspectors = this.Application.Inspectors;
                ((Outlook.InspectorsEvents_Event)this.inspectors).NewInspector += this.inspectorManager.OnNewInspector;
            });
            this.RunStep(() =>
            {
                // The marker comes first: only a marked explorer gets the toolbar.
                Outlook.Explorer activeExplorer = this.Application.ActiveExplorer();
                if (activeExplorer != null)
                {
                    this.explorerManager.SetActiveMarker(activeExplorer);
                    this.explorerManager.Add(activeExplorer);
                }
            });
            this.RunStep(() =>
            {
                // Inspectors that were already open when the add-in loaded go through the same
                // handler as ones opened later.
                foreach (Outlook.Inspector inspector in this.inspectors)
                {
                    this.inspectorManager.OnNewInspector(inspector);
                }
            });
            log.Exit(MethodBase.GetCurrentMethod());
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Logger log = LIF.DebugLog.Instance;
            log.Enter(MethodBase.GetCurrentMethod());
            // Unsubscribing comes first, so no new window reaches a manager while it is being
            // deinitialized.
            this.RunStep(() => ((Outlook.InspectorsEvents_Event)this.inspectors).NewInspector -= this.inspectorManager.OnNewInspector);
            this.RunStep(() => ((Outlook.ExplorersEvents_Event)this.explorers).NewExplorer -= this.explorerManager.OnNewExplorer);
            this.RunStep(() => this.inspectorManager.Deinitialize());
            this.RunStep(() => this.explorerManager.Deinitialize());
            this.RunStep(() =>
            {
                // The ribbon manager is null on unsupported versions, so it is checked here rather
                // than left to RunStep.
                if (this.ribbonItemsManager != null)
                {
                    this.ribbonItemsManager.Deinitialize();
                }
            });
            this.RunStep(() => this.callUiManager.Deinitialize());
            this.RunStep(() => this.outlookContactManager.Deinitialize());
            this.RunStep(() => this.emailManager.Deinitialize());
            // The controller goes last: the steps above unsubscribe from its managers.
            this.RunStep(() => this.controller.Deinitialize());
            // The COM collections are released last, after every step that used them.
            this.RunStep(() => System.Runtime.InteropServices.Marshal.ReleaseComObject(this.inspectors));
            this.RunStep(() => System.Runtime.InteropServices.Marshal.ReleaseComObject(this.explorers));
            log.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Swallows every exception after logging it with its message and the exception itself.
        /// GetCurrentMethod here names RunStep, not the step that failed.
        /// </summary>
        private void RunStep(Action step)
        {
            try
            {
                step();
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
        }
        #endregion

        #region "OutlookEntryPoint"

        /// <summary>
        /// Application is resolved and Globals.ThisAddIn is published before the designer helpers
        /// run. InitializeControls creates CustomTaskPanes, which BeginInitialization and
        /// OnShutdown later use.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<Microsoft.Office.Interop.Outlook.Application>(typeof(Microsoft.Office.Interop.Outlook.Application), "Application");
            Globals.ThisAddIn = this;
            System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        /// <summary>
        /// FinishInitialization calls this just before OnStartup, so both handlers are attached
        /// before Startup is raised.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(this.ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(this.ThisAddIn_Shutdown);
        }
        #endregion
    }
}
