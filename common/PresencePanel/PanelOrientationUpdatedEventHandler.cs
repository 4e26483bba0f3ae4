namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Handles a change of the presence panel's orientation or place.
    /// </summary>
    /// <param name="sender">The panel manager</param>
    /// <param name="orientation">The new orientation</param>
    public delegate void PanelOrientationUpdatedEventHandler(object sender, string orientation);
}
