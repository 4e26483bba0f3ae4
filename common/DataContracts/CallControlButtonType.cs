namespace Lorvolin.CA.OutlookIntegrationDataContracts
{
    /// <summary>
    /// The call control buttons whose state a call carries.
    /// </summary>
    public enum CallControlButtonType
    {
        /// <summary>The call status.</summary>
        Status,
        /// <summary>Answer the call.</summary>
        Answer,
        /// <summary>Redirect the ringing call.</summary>
        Redirect,
        /// <summary>Hang up the call.</summary>
        HangUp,
        /// <summary>Transfer the call.</summary>
        Transfer,
        /// <summary>Hold the call.</summary>
        HoldCall,
        /// <summary>Retrieve the held call.</summary>
        RetrieveCall,
        /// <summary>Park the call.</summary>
        Park,
        /// <summary>Start recording the call into the voicemail box.</summary>
        VideoMail,
        /// <summary>Stop recording the call into the voicemail box.</summary>
        StopVideoMail,
        /// <summary>Transfer the call to voicemail.</summary>
        TransferToVm,
        /// <summary>Write a memo for the call.</summary>
        Memo
    }
}
