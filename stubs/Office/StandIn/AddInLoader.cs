// Stand-in for the Visual Studio Tools for Office runtime: loads an Outlook add-in into the stand-in
// Outlook the way the runtime does, and unloads it at exit.
using System;
using Microsoft.Office.Tools.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.VisualStudio.Tools.Office;

namespace OfficeStandIn
{
    /// <summary>Drives an add-in's lifecycle and hands it the Application ("Application" host item).</summary>
    public sealed class AddInLoader : IServiceProvider, IHostItemProvider
    {
        private readonly OutlookAddIn addIn;
        private readonly OutlookApplication application;

        /// <summary>Prepares loading the add-in into the application.</summary>
        public AddInLoader(OutlookAddIn addIn, OutlookApplication application)
        {
            this.addIn = addIn;
            this.application = application;
        }

        /// <summary>Initialize (the add-in's Initialize), CreateRibbonExtensibilityObject, InitializeDataBindings, FinishInitialization (Startup).</summary>
        public void Load()
        {
            ((IEntryPoint)this.addIn).Initialize(this);
            this.application.Ribbon.Extensibility = ((IOfficeEntryPoint)this.addIn).CreateRibbonExtensibilityObject();
            ((IEntryPoint)this.addIn).InitializeDataBindings();
            ((IEntryPoint)this.addIn).FinishInitialization();
        }

        /// <summary>OnShutdown (Shutdown).</summary>
        public void Unload()
        {
            ((IEntryPoint)this.addIn).OnShutdown();
        }

        /// <summary>Answers IHostItemProvider; there is no cached data (DataHost stays null).</summary>
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IHostItemProvider) ? this : null;
        }

        /// <summary>Returns the Application for "Application".</summary>
        public object GetHostObject(Type primaryType, string primaryCookie)
        {
            if (primaryCookie != "Application")
            {
                throw new ArgumentException("No host item " + primaryCookie);
            }
            return this.application;
        }
    }
}
