namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// The view of the presence panel.
    /// </summary>
    public interface IPresencePanelView
    {
    }
}
