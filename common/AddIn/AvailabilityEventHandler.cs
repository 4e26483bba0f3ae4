namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Handles a change of the features' availability.
    /// </summary>
    public delegate void AvailabilityEventHandler();
}
