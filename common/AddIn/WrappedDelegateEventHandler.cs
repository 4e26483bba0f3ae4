using System;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Handles the Closed, Activated and Deactivated events of a wrapped explorer or inspector.
    /// </summary>
    /// <param name="id">The wrapper's id</param>
    public delegate void WrappedDelegateEventHandler(Guid id);
}
