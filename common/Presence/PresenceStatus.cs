using System.Drawing;

namespace Lorvolin.CA.OutlookIntegrationCommon.Presence
{
    /// <summary>
    /// A presence status: its name, the absence message and its pictures.
    /// </summary>
    public class PresenceStatus
    {
        /// <summary>The status name.</summary>
        public string Status { get; set; }

        /// <summary>The absence message; shown instead of the status when set.</summary>
        public string AbsentMessage { get; set; }

        /// <summary>The status picture.</summary>
        public Image PresenceImage { get; set; }

        /// <summary>The mask of the status picture (black: drawn, white: transparent).</summary>
        public Image PresenceImageMask { get; set; }
    }
}
