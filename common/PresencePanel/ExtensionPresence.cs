namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// The presence of one extension of the PBX.
    /// </summary>
    public class ExtensionPresence
    {
        /// <summary>The extension number.</summary>
        public string Extension { get; set; }

        /// <summary>The name of the extension's user.</summary>
        public string Name { get; set; }

        /// <summary>The presence status.</summary>
        public string Status { get; set; }

        /// <summary>The presence message; may be empty.</summary>
        public string Message { get; set; }
    }
}
