namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// Captions of the call features.
    /// </summary>
    public class CallLanguage
    {
        /// <summary>Caption of the call status button while calls are active.</summary>
        public string ActiveCall { get { return "Active Call"; } }

        /// <summary>Caption of the answer button.</summary>
        public string AnswerCall { get { return "Answer"; } }

        /// <summary>Label of the call control ribbon group.</summary>
        public string CallControl { get { return "Call Control"; } }

        /// <summary>Caption of the call history button.</summary>
        public string CallHistory { get { return "Call History"; } }

        /// <summary>Caption of the contact button.</summary>
        public string Contact { get { return "Contact"; } }

        /// <summary>Caption of the dial box.</summary>
        public string Dial { get { return "Dial"; } }

        /// <summary>Caption of the hang-up button.</summary>
        public string HangUp { get { return "Hang Up"; } }

        /// <summary>Caption of the hold button.</summary>
        public string HoldCall { get { return "Hold"; } }

        /// <summary>Caption of the call status button without calls.</summary>
        public string NoCall { get { return "No Call"; } }

        /// <summary>Caption of the park button.</summary>
        public string ParkCall { get { return "Park"; } }

        /// <summary>Caption of the park/pick-up button.</summary>
        public string ParkPickup { get { return "Park/Pick Up"; } }

        /// <summary>Caption of the record-to-voicemail button.</summary>
        public string RecordToVM { get { return "Record to Voicemail"; } }

        /// <summary>Caption of the redirect button.</summary>
        public string RedirectCall { get { return "Redirect"; } }

        /// <summary>Caption of the retrieve button.</summary>
        public string RetrieveCall { get { return "Retrieve"; } }

        /// <summary>Status of a talking call.</summary>
        public string StatusConnected { get { return "Connected"; } }

        /// <summary>Status of a held call.</summary>
        public string StatusHold { get { return "On Hold"; } }

        /// <summary>Status of an incoming ringing call.</summary>
        public string StatusIncoming { get { return "Incoming Call"; } }

        /// <summary>Status of a recalling call.</summary>
        public string StatusRecall { get { return "Recall"; } }

        /// <summary>Status of an outgoing ringing call.</summary>
        public string StatusRinging { get { return "Ringing"; } }

        /// <summary>Caption of the stop-recording button.</summary>
        public string StopRecording { get { return "Stop Recording"; } }

        /// <summary>Caption of the transfer box.</summary>
        public string TransferCall { get { return "Transfer"; } }

        /// <summary>Caption of the transfer-to-voicemail button.</summary>
        public string TransferToVM { get { return "Transfer to Voicemail"; } }

        /// <summary>Caption of the memo button.</summary>
        public string WriteMemo { get { return "Memo"; } }

        /// <summary>Label of the redirect dialog's number field.</summary>
        public string RedirectTo { get { return "Redirect to:"; } }

        /// <summary>Call history column: when the call began.</summary>
        public string HistoryTime { get { return "Time"; } }

        /// <summary>Call history column: incoming or outgoing.</summary>
        public string HistoryDirection { get { return "Direction"; } }

        /// <summary>Call history column: the other party's number.</summary>
        public string HistoryNumber { get { return "Number"; } }

        /// <summary>Call history column: the other party's contact name.</summary>
        public string HistoryName { get { return "Name"; } }

        /// <summary>Call history direction of a call that rang here.</summary>
        public string Incoming { get { return "Incoming"; } }

        /// <summary>Call history direction of a call made from here.</summary>
        public string Outgoing { get { return "Outgoing"; } }
    }
}
