using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;

using Microsoft.Office.Interop.Outlook;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;

namespace Lorvolin.CA.OutlookIntegration2007.Explorer
{
    /// <summary>
    /// The explorer manager class.
    /// </summary>
    public class ExplorerManager
    {
        /// <summary>
        /// This Add-In instance.
        /// </summary>
        private ThisAddIn thisAddIn;

        /// <summary>
        /// Gets the This Add-In instance.
        /// </summary>
        public ThisAddIn ThisAddIn
        {
            get { return thisAddIn; }
        }

        /// <summary>
        /// Wrapped explorer collection.
        /// </summary>
        private Dictionary<Guid, WrappedExplorer> wrappedExplorers = new Dictionary<Guid, WrappedExplorer>();

        /// <summary>
        /// Active marker.
        /// </summary>
        Lorvolin.CA.OutlookIntegration2007.AddIn.Marker activeMarker = new Lorvolin.CA.OutlookIntegration2007.AddIn.Marker();
    
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="thisAddIn">This Add-In instance.</param>
        public ExplorerManager(ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.thisAddIn = thisAddIn;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitialize this instance.
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            foreach (KeyValuePair<Guid, WrappedExplorer> kvp in wrappedExplorers)
            {
                // Each wrapper is shut down before the dictionary is cleared. A wrapper's Closed
                // event firing during this loop would change the dictionary while it is being
                // enumerated.
                kvp.Value.Deinitialize();
            }
            wrappedExplorers.Clear();

            if (thisAddIn != null)
            {
                thisAddIn = null;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Adds the specified explorer.
        /// </summary>
        /// <param name="explorer">The explorer to be added.</param>
        public void Add(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            WrappedExplorer wrappedExplorer = null;

            // A wrapped Explorer with marker indicates that this explorer already has a corresponding WrappedExplorer.
            if (activeMarker.HasMarker(explorer))
            {
                wrappedExplorer = new WrappedExplorer(explorer, true);
            }
            else
            {
                wrappedExplorer = new WrappedExplorer(explorer, false);
            }

            if (wrappedExplorer != null)
            {
                // Dictionary.Add throws if a wrapper with the same Id is already registered.
                wrappedExplorers.Add(wrappedExplorer.Id, wrappedExplorer);
                wrappedExplorer.Manager = this;
                wrappedExplorer.Closed += new WrappedDelegateEventHandler(OnWrappedExplorerClosed);

                // Initialize the active explorer.
                if (activeMarker != null && activeMarker.HasMarker(wrappedExplorer.Explorer))
                {
                    wrappedExplorer.Initialize();
                    activeMarker.RemoveMarker();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Actions performed when a new Explorer object is created.
        /// </summary>
        /// <param name="explorer">The Explorer object.</param>
        public void OnNewExplorer(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            
            if (explorer != null)
            {
                Add(explorer);
            }
            
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Sets the active marker.
        /// </summary>
        /// <param name="explorer">The explorer.</param>
        public void SetActiveMarker(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // We set the mark to this active explorer.
            activeMarker.SetMarker(explorer, "Active");
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Gets the wrapped explorer.
        /// </summary>
        /// <param name="explorer">The explorer.</param>
        /// <returns>
        /// Returns the specified wrapped explorer; otherwise returns null.
        /// </returns>
        public WrappedExplorer GetWrappedExplorer(_Explorer explorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // We are trying to find a explorer by specific marker.
            Lorvolin.CA.OutlookIntegration2007.AddIn.Marker marker = new Lorvolin.CA.OutlookIntegration2007.AddIn.Marker();
            // A temporary "Call" marker is put on the requested explorer, and the wrappers are
            // scanned for the one that carries it, so the lookup works by identity across interop
            // references.
            marker.SetMarker(explorer, "Call");
            foreach (KeyValuePair<Guid, WrappedExplorer> kvp in wrappedExplorers)
            {
                if (marker.HasMarker(kvp.Value.Explorer))
                {
                    // The marker is removed only on a match. When no wrapper matches, it is left
                    // on the explorer.
                    marker.RemoveMarker();
                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return kvp.Value;
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// Removes the explorer by the specific key id from the explorer collection.
        /// </summary>
        /// <param name="id">The specific key id.</param>
        private void Remove(Guid id)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Handlers are detached before removal so that the closed wrapper no longer calls into
            // this manager.
            wrappedExplorers[id].Closed -= new WrappedDelegateEventHandler(OnWrappedExplorerClosed);
            wrappedExplorers.Remove(id);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Called when the wrapped explorer has been closed.
        /// </summary>
        /// <param name="id">The key id of the closed explorer.</param>
        private void OnWrappedExplorerClosed(Guid id)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The ContainsKey check makes a repeated Closed notification for the same id harmless.
            if (wrappedExplorers != null && wrappedExplorers.ContainsKey(id))
            {
                // The manager link is reset before the entry is removed, while the wrapper is
                // still reachable through the dictionary.
                wrappedExplorers[id].ResetManager();
                Remove(id);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
