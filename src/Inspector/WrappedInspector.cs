/*
 * Wraps one Outlook inspector window under a fresh Guid and ties it to the add-in's ribbon item
 * manager and call interface. The constructor stores the window and calls ConnectEvents;
 * Initialize needs Manager to be set first, or it does nothing. InspectorClose takes the wrapper
 * down in a fixed order: it removes it from the ribbon manager, disconnects events, releases the
 * COM object, raises Closed with the Id, and then clears the Id. ResetManager drops the manager
 * links so that later Initialize and Deinitialize calls skip their work.
 */
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2007.Inspector
{
    public partial class WrappedInspector
    {
        /// <summary>
        /// Set to a new Guid in the constructor and reset to Guid.Empty at the end of
        /// InspectorClose, so an Empty Id marks a closed wrapper.
        /// </summary>
        private Guid id = Guid.Empty;
        public Guid Id
        {
            get { return id; }
        }

        private Outlook.Inspector inspector;
        public Outlook.Inspector Inspector
        {
            get { return inspector; }
        }

        private InspectorManager manager;
        public InspectorManager Manager
        {
            get { return manager; }
            set { manager = value; }
        }

        /// <summary>
        /// Copied from the manager in Initialize and kept so Deinitialize can still reach it; it is
        /// null before Initialize runs and after ResetManager.
        /// </summary>
        private IRibbonItemsManager ribbonItemsManager;

        private WindowType? windowType;

        public WrappedInspector(Outlook.Inspector inspector, WindowType? windowType)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            id = Guid.NewGuid();

            this.inspector = inspector;
            this.windowType = windowType;
            this.ConnectEvents();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Does nothing when Manager is null. The call interface opens only when AddInspector
        /// returns true. A NullReferenceException is logged as a warning and any other exception as
        /// an error, and neither is rethrown.
        /// </summary>
        public void Initialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                if (manager != null)
                {
                    ribbonItemsManager = manager.ThisAddIn.RibbonItemsManager;
                    if (ribbonItemsManager != null && ribbonItemsManager.AddInspector(this))
                    {
                        // Only contact windows open the call interface; a null windowType
                        // never matches.
                        if (windowType == WindowType.CONTACTS)
                        {
                            manager.ThisAddIn.CallUiManager.ActivateCallUi(inspector);
                        }
                    }
                }
            }
            catch (NullReferenceException nrEx)
            {
                ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), nrEx.Message, nrEx);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Removes this wrapper only if Initialize stored a ribbon manager; errors are logged and
        /// not rethrown.
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                if (ribbonItemsManager != null)
                {
                    ribbonItemsManager.RemoveInspector(this);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #region Event
        public event WrappedDelegateEventHandler Closed = null;
        protected void OnClosed()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a NullReferenceException.
            var temp = Closed;
            if (temp != null)
            {
                try
                {
                    // Id still holds the live Guid here, because InspectorClose clears it only
                    // after OnClosed returns; subscriber exceptions are logged.
                    temp(Id);
                }
                catch (Exception ex)
                {
                    ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
                }
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public event CallControlDelegateEventHandler ActivateCallControlRequest = null;
        public void ActivateCallControl(CallControlInfo callControlItem)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // Unlike OnClosed, this has no try/catch, so exceptions from subscribers reach the
            // caller.
            var temp = ActivateCallControlRequest;
            if (temp != null)
            {
                temp(callControlItem);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        internal void ResetManager()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // After this, Initialize skips all of its work, and Deinitialize no longer calls
            // RemoveInspector.
            manager = null;
            ribbonItemsManager = null;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #region private method
        private void InspectorClose()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Deinitialize and DisconnectEvents run while the inspector reference is still
                // usable; ReleaseComObject comes after them, and the field is then nulled. If any
                // step throws, the later steps are skipped, including OnClosed and the Id reset.
                this.Deinitialize();
                this.DisconnectEvents();

                System.Runtime.InteropServices.Marshal.ReleaseComObject(inspector);
                inspector = null;

                this.OnClosed();

                id = Guid.Empty;
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        private void InspectorActivate()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // Every call here runs Initialize again, so AddInspector can be called more than once
            // for the same window.
            this.Initialize();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
