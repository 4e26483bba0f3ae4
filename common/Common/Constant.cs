using System;

namespace Lorvolin.CA.OutlookIntegrationCommon.Common
{
    /// <summary>
    /// Constants shared by the add-in.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// The value for an omitted optional argument of an Office call.
        /// </summary>
        public static readonly object Missing = Type.Missing;

        /// <summary>
        /// Constants of the explorer window.
        /// </summary>
        public static class Explorer
        {
            /// <summary>
            /// Tags of the explorer controls.
            /// </summary>
            public static class Tag
            {
                /// <summary>
                /// The tags of every control of the add-in's toolbar.
                /// </summary>
                public static readonly string[] ExplorerItems =
                {
                    "CA_exp_CallComboBox",
                    "CA_exp_Answer",
                    "CA_exp_HangUp",
                    "CA_exp_CallHistory",
                    "CA_exp_ParkRetrieve",
                    "CA_exp_CallStatus",
                    "CA_exp_Contact",
                    "CA_exp_PresenceSettingsItem",
                    "CA_exp_PresenceItem"
                };
            }
        }
    }
}
