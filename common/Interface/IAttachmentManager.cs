using System.Collections.Generic;
using System.IO;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;

namespace Lorvolin.CA.OutlookIntegrationCommon.Interface
{
    /// <summary>
    /// Reads the voice and fax attachments of voicemail-system mails.
    /// </summary>
    public interface IAttachmentManager
    {
        /// <summary>
        /// Saves the mail's sound attachments and returns their files.
        /// </summary>
        List<FileInfo> GetAttachedSoundPath(object mailItem);

        /// <summary>
        /// Saves the mail's fax attachments and returns their files.
        /// </summary>
        List<FileInfo> GetAttachedFaxPath(object mailItem);

        /// <summary>
        /// The kind of message the attachments make.
        /// </summary>
        MessageType GetMessageType(object mailItem);
    }
}
