using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// Handles a call's new state.
    /// </summary>
    /// <param name="info">The call's state</param>
    public delegate void CallControlDelegateEventHandler(CallControlInfo info);
}
