using System.Collections.Generic;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;

namespace Lorvolin.CA.OutlookIntegrationCommon.Interface
{
    /// <summary>
    /// Composes e-mails and reads mail attachments.
    /// </summary>
    public interface IMessageManager
    {
        /// <summary>
        /// The attachment reader.
        /// </summary>
        IAttachmentManager AttachmentManager { get; }

        /// <summary>
        /// Prepares the manager.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Releases the manager.
        /// </summary>
        void Deinitialize();

        /// <summary>
        /// Opens a new mail addressed to the given recipients.
        /// </summary>
        void Compose(List<EmailInfo> emailInfoList);
    }
}
