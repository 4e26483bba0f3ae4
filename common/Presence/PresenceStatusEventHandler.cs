namespace Lorvolin.CA.OutlookIntegrationCommon.Presence
{
    /// <summary>
    /// Handles a change of the user's own presence.
    /// </summary>
    /// <param name="presenceStatus">The new status</param>
    public delegate void PresenceStatusEventHandler(PresenceStatus presenceStatus);
}
