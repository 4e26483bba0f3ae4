/*
 * Wraps one Outlook explorer window with an id, a window handle and a list of command bars, and
 * relays its activate, deactivate and close to subscribers as events carrying the wrapper's Guid.
 * The constructor assigns a fresh Guid, gives only the main explorer an ExplorerCommandBar, then
 * calls ConnectEvents. Initialize records the process main window handle and initializes each
 * command bar. Deinitialize tears the command bars down and resets the row index and handle, so
 * the pair can run again. ExplorerClose chains Deinitialize, DisconnectEvents and the Closed
 * event, and ExplorerActivate hides tagged controls in explorers other than the main one.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.LoggerIF;
namespace Lorvolin.CA.OutlookIntegration2007.Explorer {
    /// <summary>
    /// Explorer Wrapper Class
    /// </summary>
    public partial class WrappedExplorer {
        #region Constant
        /// <summary>
        /// Sentinel meaning no row index has been set yet; CommandBarInitialRowIndex accepts a
        /// value only while the field holds it, and Deinitialize restores it.
        /// </summary>
        private const int DefaultCommandBarRowIndex = -1;
        #endregion

        #region Public Event
        /// <summary>
        /// Explorer Closed Event Handler
        /// </summary>
        public event WrappedDelegateEventHandler Closed;

        /// <summary>
        /// Explorer Activate Event Handler
        /// </summary>
        public event WrappedDelegateEventHandler Activated;

        /// <summary>
        /// Explorer Deactivate Event Handler
        /// </summary>
        public event WrappedDelegateEventHandler Deactivated;
        #endregion

        #region Private Field
        /// <summary>
        /// Assigned a new Guid in the constructor and reset to Guid.Empty by ExplorerClose after
        /// Closed has been raised; all three events pass this value to their handlers.
        /// </summary>
        private Guid id = Guid.Empty;
        /// <summary>
        /// Zero means not yet read; Initialize fills it only while it is zero, and Deinitialize
        /// sets it back to zero.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;
        private Microsoft.Office.Interop.Outlook.Explorer explorer;
        private int commandBarInitialRowIndex = DefaultCommandBarRowIndex;
        /// <summary>
        /// The constructor adds an entry only for the main explorer; Deinitialize empties the list,
        /// so a later Initialize has no command bars to set up.
        /// </summary>
        private List<AbstractExplorerCommandBar> commandBarList = new List<AbstractExplorerCommandBar>();
        private bool isMainExplorer;
        /// <summary>
        /// Read by ExplorerActivate: while false, the tagged controls are hidden on each activation
        /// of a non-main explorer.
        /// </summary>
        private bool isControlHidden;
        #endregion

        #region Public Property
        /// <summary>
        /// Get Guid
        /// </summary>
        public Guid Id {
            get { return this.id; }
        }

        /// <summary>
        /// Get Explorer
        /// </summary>
        public Microsoft.Office.Interop.Outlook.Explorer Explorer {
            get { return this.explorer; }
        }

        /// <summary>
        /// Get and Set Initial Command Bar Row Index
        /// </summary>
        public int CommandBarInitialRowIndex {
            // Write-once until reset: the value is stored only while the field still holds -1. For
            // example, setting 3 then 5 leaves 3; after Deinitialize it is -1 again and the next
            // set takes effect. Setting -1 itself leaves the property open to a later value.
            set {
                if (DefaultCommandBarRowIndex == this.commandBarInitialRowIndex) {
                    this.commandBarInitialRowIndex = value;
                }
            }
            get { return this.commandBarInitialRowIndex; }
        }

        /// <summary>
        /// Get and Set Explorer Manager
        /// </summary>
        public ExplorerManager Manager { get; set; }

        /// <summary>
        /// Get Explorer Window
        /// </summary>
        public IntPtr Handle {
            get { return this.handle; }
        }

        public bool IsMainExplorer {
            get { return this.isMainExplorer; }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Initialize Explorer
        /// </summary>
        public void Initialize() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // The handle is read only while it is zero, so a repeat call keeps the stored value.
            // It is the current process's main window handle, and any failure reading it leaves
            // zero.
            if (IntPtr.Zero == this.handle) {
                try {
                    this.handle = Process.GetCurrentProcess().MainWindowHandle;
                } catch (System.Exception) {
                    this.handle = IntPtr.Zero;
                }
            }

            // Each command bar's own Initialize runs in list order; for a non-main explorer the
            // constructor adds none, so this loop does nothing.
            foreach (AbstractExplorerCommandBar item in this.commandBarList) {
                item.Initialize();
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitialize Explorer
        /// </summary>
        public void Deinitialize() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // An exception stops the remaining steps: a NullReferenceException is logged as a
            // warning and anything else as an error, and neither is rethrown.
            try {
                foreach (AbstractExplorerCommandBar item in this.commandBarList) {
                    item.Deinitialize();
                }
                // Clearing the list and restoring the -1 sentinel lets CommandBarInitialRowIndex
                // be set again after the next setup.
                this.commandBarList.Clear();
                this.commandBarInitialRowIndex = DefaultCommandBarRowIndex;
                if (this.handle != IntPtr.Zero) {
                    this.handle = IntPtr.Zero;
                }
            } catch (NullReferenceException nEx) {
                ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), nEx.Message, nEx);
            } catch (System.Exception ex) {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public WrappedExplorer(Microsoft.Office.Interop.Outlook.Explorer explorer, bool isMainExplorer) {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // An exception here is logged and swallowed, so the object still exists, possibly
            // without its command bar or connected events.
            try {
                this.explorer = explorer;
                this.id = Guid.NewGuid();
                // Only the main explorer owns an ExplorerCommandBar, which is given this wrapper.
                if (isMainExplorer) {
                    this.isMainExplorer = true;
                    this.commandBarList.Add(new ExplorerCommandBar(this));
                } else {
                    this.isMainExplorer = false;
                }
                // Called last, after the id and the command bar list are in place.
                this.ConnectEvents();
            } catch (System.Exception ex) {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Protected Method
        /// <summary>
        /// Call
        /// </summary>
        protected void OnActivated() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Raises Activated with this wrapper's id when any handler is subscribed; with none it
            // only logs.
            if (null != this.Activated) {
                this.Activated(this.id);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        /// <summary>
        /// Call
        /// </summary>
        protected void OnDeactivated() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Same pattern as OnActivated, for Deactivated.
            if (null != this.Deactivated) {
                this.Deactivated(this.id);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        /// <summary>
        /// Call
        /// </summary>
        protected void OnClosed() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Handlers still receive the real id here, because ExplorerClose clears it only
            // afterwards.
            if (null != this.Closed) {
                this.Closed(this.id);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Teardown order: command bars are deinitialized before events are disconnected and the
        /// explorer reference dropped, and Closed is raised while id still holds its Guid so
        /// handlers can tell which wrapper closed; only then is id cleared. Nothing here is wrapped
        /// in a try, so an exception from DisconnectEvents or a Closed handler skips the later
        /// steps.
        /// </summary>
        private void ExplorerClose() {
            this.Deinitialize();
            this.DisconnectEvents();
            this.explorer = null;
            this.OnClosed();
            this.id = Guid.Empty;
        }
        private void ExplorerActivate() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try {
                // The main explorer skips hiding but still raises Activated.
                if (!this.isMainExplorer) {
                    if (!this.isControlHidden) {
                        Object missing = Type.Missing;
                        // The tags are searched one at a time, each across all command bars of
                        // this explorer.
                        List<string> targetList = new List<string>(Constant.Explorer.Tag.ExplorerItems);
                        foreach (string item in targetList) {
                            // Id 1, the Id of every custom control, with the tag finds controls by
                            // tag in every command bar of this explorer; a null result is skipped.
                            CommandBarControls controls = this.explorer.CommandBars.FindControls(missing, 1, item, missing);
                            if (null != controls) {
                                foreach (CommandBarControl control in controls) {
                                    if (null != control) {
                                        control.Visible = false;
                                    }
                                }
                            }
                        }
                    } else {
                        // When the flag is already true, no controls are touched.
                        this.isControlHidden = true;
                    }
                }
                this.OnActivated();
            } catch (System.Exception ex) {
                // Any failure, including one thrown by an Activated handler, is logged and not
                // rethrown.
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        private void ExplorerDeactivate() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Deactivation only forwards the event; no controls change.
            this.OnDeactivated();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Clears the Manager back-reference without touching the explorer or its command bars.
        /// </summary>
        internal void ResetManager() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.Manager = null;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
