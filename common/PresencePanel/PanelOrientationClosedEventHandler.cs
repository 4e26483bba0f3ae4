namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Handles the user closing the presence panel.
    /// </summary>
    /// <param name="sender">The panel manager</param>
    public delegate void PanelOrientationClosedEventHandler(object sender);
}
