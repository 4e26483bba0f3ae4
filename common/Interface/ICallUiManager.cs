using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegrationCommon.Interface
{
    /// <summary>
    /// Drives the contact cards opened for calls.
    /// </summary>
    public interface ICallUiManager
    {
        /// <summary>
        /// Prepares the manager.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Releases the manager.
        /// </summary>
        void Deinitialize();

        /// <summary>
        /// Opens the caller's card for a new ringing call.
        /// </summary>
        void InitializeCallUi(CallControlInfo callControlInfo);

        /// <summary>
        /// Ends the card of a call that went idle; an unanswered call's card is closed.
        /// </summary>
        void DeinitializeCallUi(CallControlInfo callControlInfo, bool callAnswered);

        /// <summary>
        /// Shows the call's card, checking the settings when checkSetting is true.
        /// </summary>
        void ShowCallUi(CallControlInfo callControlInfo, bool checkSetting);

        /// <summary>
        /// The name shown for the call's card, or empty.
        /// </summary>
        string GetCallUiName(CallControlInfo callControlInfo);

        /// <summary>
        /// Binds an opened contact inspector to its active call.
        /// </summary>
        void ActivateCallUi(object outlookInspector);
    }
}
