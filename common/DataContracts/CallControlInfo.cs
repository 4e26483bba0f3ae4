using System;
using System.Collections.Generic;

namespace Lorvolin.CA.OutlookIntegrationDataContracts
{
    /// <summary>
    /// One state of one call, as a CALL event of the server reports it, with the state of its
    /// call control buttons. Every update is a new instance; CompareTo compares the contents.
    /// </summary>
    public class CallControlInfo : IComparable<CallControlInfo>
    {
        /// <summary>
        /// The call's id.
        /// </summary>
        public string CallId { get; set; }

        /// <summary>
        /// The id the call had before the server gave it a new one; empty otherwise.
        /// </summary>
        public string OldCallId { get; set; }

        /// <summary>
        /// True when the server gave the call a new id with this update.
        /// </summary>
        public bool IsCallIdChanged { get; set; }

        /// <summary>
        /// The status: IncomingRinging, OutgoingRinging, Recall, Talking, Hold, Conferenced or Idle.
        /// </summary>
        public string CallStatus { get; set; }

        /// <summary>
        /// The other party's number.
        /// </summary>
        public string CallerNumber { get; set; }

        /// <summary>
        /// True while the call is recorded into the voicemail box.
        /// </summary>
        public bool IsRecording { get; set; }

        /// <summary>
        /// The state of each call control button; may be null.
        /// </summary>
        public Dictionary<CallControlButtonType, CallControlButtonState> CallControlButton { get; set; }

        /// <summary>
        /// Returns 0 when both describe the same call state (ids, status, number, recording and
        /// buttons), otherwise the order of the first field that differs.
        /// </summary>
        public int CompareTo(CallControlInfo other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(this.CallId, other.CallId);
            if (result == 0)
            {
                result = string.CompareOrdinal(this.OldCallId, other.OldCallId);
            }
            if (result == 0)
            {
                result = this.IsCallIdChanged.CompareTo(other.IsCallIdChanged);
            }
            if (result == 0)
            {
                result = string.CompareOrdinal(this.CallStatus, other.CallStatus);
            }
            if (result == 0)
            {
                result = string.CompareOrdinal(this.CallerNumber, other.CallerNumber);
            }
            if (result == 0)
            {
                result = this.IsRecording.CompareTo(other.IsRecording);
            }
            if (result == 0)
            {
                result = CompareButtons(this.CallControlButton, other.CallControlButton);
            }
            return result;
        }

        /// <summary>
        /// Compares two button tables by their entries.
        /// </summary>
        private static int CompareButtons(Dictionary<CallControlButtonType, CallControlButtonState> a,
            Dictionary<CallControlButtonType, CallControlButtonState> b)
        {
            int countA = (a == null) ? 0 : a.Count;
            int countB = (b == null) ? 0 : b.Count;
            if (countA != countB)
            {
                return countA.CompareTo(countB);
            }
            if (countA == 0)
            {
                return 0;
            }
            foreach (KeyValuePair<CallControlButtonType, CallControlButtonState> entry in a)
            {
                CallControlButtonState state;
                if (!b.TryGetValue(entry.Key, out state))
                {
                    return 1;
                }
                int result = entry.Value.Visible.CompareTo(state.Visible);
                if (result == 0)
                {
                    result = entry.Value.Enabled.CompareTo(state.Enabled);
                }
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }
    }
}
