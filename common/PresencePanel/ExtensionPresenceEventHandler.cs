namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Handles a change of an extension's presence.
    /// </summary>
    /// <param name="presence">The extension's new presence</param>
    public delegate void ExtensionPresenceEventHandler(ExtensionPresence presence);
}
