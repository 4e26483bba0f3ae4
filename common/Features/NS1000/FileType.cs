namespace Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000
{
    /// <summary>
    /// The kind of a saved attachment.
    /// </summary>
    public enum FileType
    {
        /// <summary>A voice message (.wav).</summary>
        Sound,
        /// <summary>A fax (.tif, .tiff).</summary>
        Fax
    }
}
