namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// Handles a change of the list of active calls.
    /// </summary>
    public delegate void CallAvailabilityEventHandler();
}
