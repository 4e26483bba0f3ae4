namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Position and size of the presence panel on the screen.
    /// </summary>
    public class PanelScreenData
    {
        /// <summary>The left edge.</summary>
        public int XPos { get; set; }

        /// <summary>The top edge.</summary>
        public int YPos { get; set; }

        /// <summary>The width.</summary>
        public int Width { get; set; }

        /// <summary>The height.</summary>
        public int Height { get; set; }
    }
}
