using System.Collections.Generic;
using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Tells whether a feature is offered (visible) and usable now (enabled). Features that need
    /// the PBX are usable while logged in; local features always.
    /// </summary>
    public static class FeatureManager
    {
        /// <summary>
        /// The features the add-in offers.
        /// </summary>
        private static readonly HashSet<string> supported = new HashSet<string>
        {
            "Call.Outgoing", "Call.Answer", "Call.HangUp", "Call.CallHistory", "Call.ParkRetrieve", "Call.CallStatusWindow",
            "Call.Control.Status", "Call.Control.Answer", "Call.Control.Redirect", "Call.Control.HangUp", "Call.Control.Transfer",
            "Call.Control.Hold", "Call.Control.Park", "Call.Control.RecordToVM", "Call.Control.TransferToVM", "Call.Control.Memo",
            "Presence.Setting", "Presence.Panel",
            "Common.Contact",
            "NS1000.ViewFax", "NS1000.PlayBackWithPhoneWithMenu", "NS1000.PlayBackWithPCWithMenu",
            "NS1000.PlayBackWithPhoneWithoutMenu", "NS1000.PlayBackWithPCWithoutMenu", "NS1000.Settings"
        };

        /// <summary>
        /// The features that work without the PBX.
        /// </summary>
        private static readonly HashSet<string> local = new HashSet<string>
        {
            "Common.Contact", "NS1000.ViewFax", "NS1000.PlayBackWithPCWithMenu", "NS1000.PlayBackWithPCWithoutMenu", "NS1000.Settings"
        };

        private static volatile bool loggedIn;

        /// <summary>
        /// Raised on each login change; may come from any thread.
        /// </summary>
        public static event AvailabilityEventHandler AvailabilityUpdated;

        /// <summary>
        /// True when the add-in offers the feature.
        /// </summary>
        public static bool CheckSupported(string featureName)
        {
            return featureName != null && supported.Contains(featureName);
        }

        /// <summary>
        /// True when the feature is offered and usable now.
        /// </summary>
        public static bool CheckEnabled(string featureName)
        {
            return CheckSupported(featureName) && (loggedIn || local.Contains(featureName));
        }

        /// <summary>
        /// Records the login state and raises AvailabilityUpdated; called by the account manager.
        /// </summary>
        internal static void SetLoggedIn(bool isLoggedIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            loggedIn = isLoggedIn;
            AvailabilityEventHandler handler = AvailabilityUpdated;
            if (handler != null)
            {
                handler();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
