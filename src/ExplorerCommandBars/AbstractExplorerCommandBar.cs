/*
 * Base class for a toolbar on a wrapped Outlook explorer. The constructor only stores the
 * explorer. Initialize creates the bar under Name at the top of the window if it does not exist
 * yet, initializes its items in list order, shows the bar, applies the current language and
 * subscribes to language changes. Deinitialize undoes these steps: it releases the items in
 * reverse order, hides and deletes the bar, and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2007.Explorer;
using Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars
{
    public abstract class AbstractExplorerCommandBar
    {
        /// <summary>
        /// Subclasses fill this through CommandBarItems before Initialize runs; list order sets the
        /// order in which items are initialized.
        /// </summary>
        private List<AbstractExplorerCommandBarItem> commandBarItems = new List<AbstractExplorerCommandBarItem>();

        /// <summary>
        /// Must be set before the first Initialize, because the bar is created under this name.
        /// </summary>
        protected string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Setting this before Initialize has created the bar does nothing, so captions should be
        /// applied from UpdateLanguage.
        /// </summary>
        protected string Caption
        {
            set
            {
                if ( CommandBar != null )
                {
                    CommandBar.NameLocal = value;
                }
            }
        }

        public CommandBar CommandBar
        {
            get;
            private set;
        }

        protected List<AbstractExplorerCommandBarItem> CommandBarItems
        {
            get
            {
                return commandBarItems;
            }
        }

        public WrappedExplorer WrappedExplorer
        {
            get;
            private set;
        }

        protected AbstractExplorerCommandBar( WrappedExplorer wrappedExplorer )
        {
            DebugLog.Instance.Enter( MethodBase.GetCurrentMethod() );

            WrappedExplorer = wrappedExplorer;

            DebugLog.Instance.Exit( MethodBase.GetCurrentMethod() );
        }

        public virtual void Initialize()
        {
            DebugLog.Instance.Enter( MethodBase.GetCurrentMethod() );

            try
            {
                if ( CommandBar == null )
                {
                    // The fourth argument marks the bar as temporary, so Office does not keep it
                    // after the session.
                    CommandBar = WrappedExplorer.Explorer.CommandBars.Add( Name, MsoBarPosition.msoBarTop, false, true );
                }

                foreach( AbstractExplorerCommandBarItem item in commandBarItems )
                {
                    item.Initialize();
                }

                CommandBar.Visible = true;

                UpdateLanguage();
                ConnectEvents();
            }
            catch ( Exception e )
            {
                // An exception here skips every later step, so the bar can stay hidden and the
                // language handler can stay unsubscribed.
                ErrorLog.Instance.Error( MethodBase.GetCurrentMethod(), e.Message, e );
            }

            DebugLog.Instance.Exit( MethodBase.GetCurrentMethod() );
        }

        public virtual void Deinitialize()
        {
            DebugLog.Instance.Enter( MethodBase.GetCurrentMethod() );

            // Items are released in reverse of their initialization order.
            for ( int i = commandBarItems.Count - 1; i >= 0; i-- )
            {
                commandBarItems[i].Deinitialize();
            }

            // The null check lets Deinitialize run safely when no bar was created or when it is
            // called twice.
            if ( CommandBar != null )
            {
                CommandBar.Visible = false;

                CommandBar.Delete();
                CommandBar = null;
            }

            DisconnectEvents();

            DebugLog.Instance.Exit( MethodBase.GetCurrentMethod() );
        }

        /// <summary>
        /// Called once by Initialize and again on every LanguageChanged event until
        /// DisconnectEvents runs.
        /// </summary>
        protected abstract void UpdateLanguage();

        protected virtual void ConnectEvents()
        {
            DebugLog.Instance.Enter( MethodBase.GetCurrentMethod() );

            // A repeated Initialize reuses the bar, so an earlier subscription is dropped first.
            OILanguageManager.LanguageChanged -= new OILanguageManager.LanguageChangeEventHandler( UpdateLanguage );
            OILanguageManager.LanguageChanged += new OILanguageManager.LanguageChangeEventHandler( UpdateLanguage );

            DebugLog.Instance.Exit( MethodBase.GetCurrentMethod() );
        }

        protected virtual void DisconnectEvents()
        {
            DebugLog.Instance.Enter( MethodBase.GetCurrentMethod() );

            OILanguageManager.LanguageChanged -= new OILanguageManager.LanguageChangeEventHandler( UpdateLanguage );

            DebugLog.Instance.Exit( MethodBase.GetCurrentMethod() );
        }
    }
}
