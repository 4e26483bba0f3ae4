namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// Captions shared by all features.
    /// </summary>
    public class CommonLanguage
    {
        /// <summary>Name of the toolbar and the ribbon tab.</summary>
        public string LorvolinPBX { get { return "Lorvolin PBX"; } }
    }
}
