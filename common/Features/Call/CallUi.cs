using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegrationCommon.Features.Call
{
    /// <summary>
    /// The contact card opened for one call. The shown and occupied state live on the contact
    /// info, so calls sharing one contact share that state.
    /// </summary>
    public class CallUi
    {
        /// <summary>
        /// The call the card belongs to.
        /// </summary>
        public CallControlInfo CallControlInfo { get; set; }

        /// <summary>
        /// The contact shown on the card.
        /// </summary>
        public IContactContextMenu ContactInfo { get; set; }

        /// <summary>
        /// The Outlook contact item; may be null.
        /// </summary>
        public object ContactItem { get; set; }

        /// <summary>
        /// True while the card is bound to a call; false without contact info.
        /// </summary>
        public bool IsContactItemOccupied
        {
            get { return this.ContactInfo != null && this.ContactInfo.Occupied; }
            set
            {
                if (this.ContactInfo != null)
                {
                    this.ContactInfo.Occupied = value;
                }
            }
        }

        /// <summary>
        /// True while the card is shown; false without contact info.
        /// </summary>
        public bool IsShown
        {
            get { return this.ContactInfo != null && this.ContactInfo.Displayed; }
            set
            {
                if (this.ContactInfo != null)
                {
                    this.ContactInfo.Displayed = value;
                }
            }
        }
    }
}
