// Stand-in for Outlook 2007's windows: explorers (with selection and command bars) and inspectors
// (with the item shown, command bars and the ribbon), and the collections raising NewExplorer / NewInspector.
using System;
using System.Collections;
using System.Collections.Generic;
using Core = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OfficeStandIn
{
    /// <summary>A main window.</summary>
    public sealed class StandInExplorer : Outlook.Explorer
    {
        private readonly OutlookApplication application;
        private readonly StandInCommandBars commandBars = new StandInCommandBars();
        private List<object> selection = new List<object>();
        private Outlook.ExplorerEvents_10_ActivateEventHandler activateHandlers;
        private Outlook.ExplorerEvents_10_DeactivateEventHandler deactivateHandlers;
        private Outlook.ExplorerEvents_10_CloseEventHandler closeHandlers;
        private bool closed;

        internal StandInExplorer(OutlookApplication application)
        {
            this.application = application;
            this.Height = 600;
            this.Width = 800;
        }

        /// <summary>Raised when the selection changes.</summary>
        public event Outlook.ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;

        event Outlook.ExplorerEvents_10_ActivateEventHandler Outlook.ExplorerEvents_10_Event.Activate
        {
            add { this.activateHandlers += value; }
            remove { this.activateHandlers -= value; }
        }

        event Outlook.ExplorerEvents_10_DeactivateEventHandler Outlook.ExplorerEvents_10_Event.Deactivate
        {
            add { this.deactivateHandlers += value; }
            remove { this.deactivateHandlers -= value; }
        }

        event Outlook.ExplorerEvents_10_CloseEventHandler Outlook.ExplorerEvents_10_Event.Close
        {
            add { this.closeHandlers += value; }
            remove { this.closeHandlers -= value; }
        }

        /// <summary>The window's command bars.</summary>
        public Core.CommandBars CommandBars
        {
            get { return this.commandBars; }
        }

        /// <summary>The window's command bars, typed.</summary>
        public StandInCommandBars Bars
        {
            get { return this.commandBars; }
        }

        /// <summary>The selected items (a new snapshot on each read).</summary>
        public Outlook.Selection Selection
        {
            get { return new StandInSelection(this.selection); }
        }

        /// <summary>Window height.</summary>
        public int Height { get; set; }

        /// <summary>Window width.</summary>
        public int Width { get; set; }

        /// <summary>Activates the window.</summary>
        public void Activate()
        {
            this.application.ActivateWindow(this);
        }

        /// <summary>Closes the window (Close event).</summary>
        public void Close()
        {
            if (!this.closed)
            {
                this.closed = true;
                ComEvents.Fire(this.closeHandlers);
                this.application.WindowClosed(this);
            }
        }

        /// <summary>Selects items, as the user clicking in the list does (SelectionChange).</summary>
        public void Select(params object[] items)
        {
            this.selection = new List<object>(items);
            ComEvents.Fire(this.SelectionChange);
        }

        internal void FireActivate()
        {
            ComEvents.Fire(this.activateHandlers);
        }

        internal void FireDeactivate()
        {
            ComEvents.Fire(this.deactivateHandlers);
        }
    }

    /// <summary>A window showing one item, with its ribbon.</summary>
    public sealed class StandInInspector : Outlook.Inspector
    {
        private readonly OutlookApplication application;
        private readonly StandInItem item;
        private readonly StandInCommandBars commandBars = new StandInCommandBars();
        private Outlook.InspectorEvents_10_ActivateEventHandler activateHandlers;
        private Outlook.InspectorEvents_10_CloseEventHandler closeHandlers;
        private bool closed;

        internal StandInInspector(OutlookApplication application, StandInItem item)
        {
            this.application = application;
            this.item = item;
            this.Ribbon = new RibbonView(application.Ribbon, this, item.RibbonId);
        }

        event Outlook.InspectorEvents_10_ActivateEventHandler Outlook.InspectorEvents_10_Event.Activate
        {
            add { this.activateHandlers += value; }
            remove { this.activateHandlers -= value; }
        }

        event Outlook.InspectorEvents_10_CloseEventHandler Outlook.InspectorEvents_10_Event.Close
        {
            add { this.closeHandlers += value; }
            remove { this.closeHandlers -= value; }
        }

        /// <summary>The item shown; a closed window shows none.</summary>
        public object CurrentItem
        {
            get { return this.closed ? null : this.item; }
        }

        /// <summary>The item shown, typed.</summary>
        public StandInItem Item
        {
            get { return this.item; }
        }

        /// <summary>The window's command bars.</summary>
        public Core.CommandBars CommandBars
        {
            get { return this.commandBars; }
        }

        /// <summary>The window's ribbon as the user sees it.</summary>
        public RibbonView Ribbon { get; private set; }

        /// <summary>Activates the window.</summary>
        public void Activate()
        {
            this.application.ActivateWindow(this);
        }

        /// <summary>Closes the window: the item's Close (a handler may cancel), then the inspector's Close.</summary>
        public void Close(Outlook.OlInspectorClose SaveMode)
        {
            if (this.closed || !this.item.FireClose())
            {
                return;
            }
            this.closed = true;
            ComEvents.Fire(this.closeHandlers);
            this.item.Inspector = null;
            this.application.WindowClosed(this);
        }

        internal void FireActivate()
        {
            ComEvents.Fire(this.activateHandlers);
        }
    }

    /// <summary>The explorer windows.</summary>
    public sealed class StandInExplorers : Outlook.Explorers
    {
        /// <summary>Raised when an explorer window opens.</summary>
        public event Outlook.ExplorersEvents_NewExplorerEventHandler NewExplorer;

        internal List<StandInExplorer> List { get; } = new List<StandInExplorer>();

        /// <summary>Enumerates the open explorers.</summary>
        public IEnumerator GetEnumerator()
        {
            return this.List.ToArray().GetEnumerator();
        }

        internal void Add(StandInExplorer explorer)
        {
            this.List.Add(explorer);
            ComEvents.Fire(this.NewExplorer, explorer);
        }
    }

    /// <summary>The inspector windows.</summary>
    public sealed class StandInInspectors : Outlook.Inspectors
    {
        /// <summary>Raised when an inspector window opens.</summary>
        public event Outlook.InspectorsEvents_NewInspectorEventHandler NewInspector;

        internal List<StandInInspector> List { get; } = new List<StandInInspector>();

        /// <summary>Enumerates the open inspectors.</summary>
        public IEnumerator GetEnumerator()
        {
            return this.List.ToArray().GetEnumerator();
        }

        internal void Add(StandInInspector inspector)
        {
            this.List.Add(inspector);
            ComEvents.Fire(this.NewInspector, inspector);
        }
    }
}
