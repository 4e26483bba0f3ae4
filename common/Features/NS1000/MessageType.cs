namespace Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000
{
    /// <summary>
    /// The kind of a voicemail-system mail, from its attachments.
    /// </summary>
    public enum MessageType
    {
        /// <summary>Any other mix of attachments.</summary>
        Invalid = 0,
        /// <summary>One fax, no sound.</summary>
        Fax,
        /// <summary>One fax and one sound.</summary>
        FaxWithSound,
        /// <summary>One sound, no fax.</summary>
        Sound,
        /// <summary>Two sounds, no fax.</summary>
        DoubleSound
    }
}
