/*
 * Declares a manager that is set up and torn down as a whole, and that takes wrapped inspectors in
 * and releases them, giving a Boolean result for each.
 */
using System;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Login;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems
{
    public interface IRibbonItemsManager
    {
        void Initialize();
        void Deinitialize();
        Boolean AddInspector(WrappedInspector wrappedInspector);
        Boolean RemoveInspector(WrappedInspector wrappedInspector);
    }
}
