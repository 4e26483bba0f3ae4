namespace Lorvolin.CA.OutlookIntegrationCommon.Interface
{
    /// <summary>
    /// The add-in as the common code sees it. Implemented by the add-in's ThisAddIn.
    /// </summary>
    public interface IAddIn
    {
        /// <summary>
        /// The controller holding the managers.
        /// </summary>
        Controller.Controller Controller { get; }

        /// <summary>
        /// The Outlook contact cache.
        /// </summary>
        IOutlookContactManager OutlookContactManager { get; }

        /// <summary>
        /// The manager of the contact cards opened for calls.
        /// </summary>
        ICallUiManager CallUiManager { get; }

        /// <summary>
        /// The e-mail manager.
        /// </summary>
        IMessageManager EmailManager { get; }
    }
}
