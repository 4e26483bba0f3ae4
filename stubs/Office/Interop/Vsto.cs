// Stand-in for the Visual Studio Tools for Office runtime: the add-in base class the add-in derives from
// and the entry-point interfaces the runtime drives it through. OfficeStandIn.AddInLoader plays the runtime.
using System;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>Marks the add-in's startup class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        /// <summary>Creates the attribute with the startup object's index.</summary>
        public StartupObjectAttribute(int index)
        {
            this.Index = index;
        }

        /// <summary>Index of the startup object.</summary>
        public int Index { get; private set; }
    }

    /// <summary>The lifecycle the runtime drives an add-in through.</summary>
    public interface IEntryPoint
    {
        /// <summary>First call: hands over the host's services and runs the add-in's Initialize.</summary>
        void Initialize(IServiceProvider hostContext);
        /// <summary>Second call: binds data.</summary>
        void InitializeDataBindings();
        /// <summary>Third call: raises Startup.</summary>
        void FinishInitialization();
        /// <summary>Last call, at exit: raises Shutdown.</summary>
        void OnShutdown();
    }

    /// <summary>Hands out the host's objects by name.</summary>
    public interface IHostItemProvider
    {
        /// <summary>Returns the host object of that type and name (e.g. "Application").</summary>
        object GetHostObject(Type primaryType, string primaryCookie);
    }

    /// <summary>Cached data of a document-level solution.</summary>
    public interface ICachedDataProvider
    {
        /// <summary>Whether the cache holds data.</summary>
        bool IsCacheInitialized { get; }
        /// <summary>Fills the host item's cached members.</summary>
        void FillCachedData(object hostItem);
        /// <summary>Starts caching a member.</summary>
        void StartCaching(object hostItem, string memberName);
        /// <summary>Stops caching a member.</summary>
        void StopCaching(object hostItem, string memberName);
        /// <summary>Whether a member is cached.</summary>
        bool IsCached(object hostItem, string memberName);
        /// <summary>Whether a member still needs filling.</summary>
        bool NeedsFill(object hostItem, string memberName);
    }
}

namespace Microsoft.VisualStudio.Tools.Office
{
    /// <summary>What Office asks an add-in for besides the lifecycle.</summary>
    public interface IOfficeEntryPoint
    {
        /// <summary>Returns the add-in's ribbon, or null.</summary>
        Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject();
    }
}

namespace Microsoft.Office.Tools
{
    using Microsoft.VisualStudio.Tools.Applications.Runtime;

    /// <summary>The add-in's custom task panes (the add-in creates none).</summary>
    public sealed class CustomTaskPaneCollection : IDisposable
    {
        /// <summary>Creates the collection for the add-in.</summary>
        public CustomTaskPaneCollection(IHostItemProvider hostItemProvider, IServiceProvider hostContext, string primaryCookie, object container, string identifier)
        {
        }

        /// <summary>Starts initialization.</summary>
        public void BeginInit()
        {
        }

        /// <summary>Ends initialization.</summary>
        public void EndInit()
        {
        }

        /// <summary>Releases the panes.</summary>
        public void Dispose()
        {
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    using Microsoft.VisualStudio.Tools.Applications.Runtime;
    using Microsoft.VisualStudio.Tools.Office;

    /// <summary>Base of an Outlook add-in. The runtime drives it through IEntryPoint and IOfficeEntryPoint.</summary>
    public class OutlookAddIn : IEntryPoint, IOfficeEntryPoint
    {
        /// <summary>Creates the add-in with its primary cookie and identifier.</summary>
        protected OutlookAddIn(string primaryCookie, string identifier)
        {
        }

        /// <summary>Raised by OnStartup.</summary>
        public event EventHandler Startup;

        /// <summary>Raised by OnShutdown.</summary>
        public event EventHandler Shutdown;

        /// <summary>The host's services, set by Initialize.</summary>
        protected IServiceProvider HostContext { get; private set; }

        /// <summary>Hands out the host's objects, set by Initialize.</summary>
        protected IHostItemProvider ItemProvider { get; private set; }

        /// <summary>Cached data; null for an add-in.</summary>
        protected ICachedDataProvider DataHost { get; private set; }

        /// <summary>Returns the host object of that type and name.</summary>
        protected T GetHostItem<T>(Type primaryType, string primaryCookie)
        {
            return (T)this.ItemProvider.GetHostObject(primaryType, primaryCookie);
        }

        /// <summary>Runs first; derived classes call the base first.</summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>Binds data.</summary>
        protected virtual void InitializeDataBindings()
        {
        }

        /// <summary>Ends loading; the default raises Startup.</summary>
        protected virtual void FinishInitialization()
        {
            this.OnStartup();
        }

        /// <summary>Returns the add-in's ribbon; none by default.</summary>
        protected virtual Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        /// <summary>Raises Startup.</summary>
        protected virtual void OnStartup()
        {
            if (this.Startup != null)
            {
                this.Startup(this, EventArgs.Empty);
            }
        }

        /// <summary>Raises Shutdown.</summary>
        protected virtual void OnShutdown()
        {
            if (this.Shutdown != null)
            {
                this.Shutdown(this, EventArgs.Empty);
            }
        }

        /// <summary>Starts initialization of the add-in's components.</summary>
        protected void BeginInit()
        {
        }

        /// <summary>Ends initialization of the add-in's components.</summary>
        protected void EndInit()
        {
        }

        void IEntryPoint.Initialize(IServiceProvider hostContext)
        {
            this.HostContext = hostContext;
            this.ItemProvider = (IHostItemProvider)hostContext.GetService(typeof(IHostItemProvider));
            this.DataHost = (ICachedDataProvider)hostContext.GetService(typeof(ICachedDataProvider));
            this.Initialize();
        }

        void IEntryPoint.InitializeDataBindings()
        {
            this.InitializeDataBindings();
        }

        void IEntryPoint.FinishInitialization()
        {
            this.FinishInitialization();
        }

        void IEntryPoint.OnShutdown()
        {
            this.OnShutdown();
        }

        Microsoft.Office.Core.IRibbonExtensibility IOfficeEntryPoint.CreateRibbonExtensibilityObject()
        {
            return this.CreateRibbonExtensibilityObject();
        }
    }
}
