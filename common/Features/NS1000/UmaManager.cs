using System.IO;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000
{
    /// <summary>
    /// Plays voice messages of the voicemail system on the user's phone.
    /// </summary>
    public class UmaManager
    {
        private readonly Controller.Controller controller;

        /// <summary>
        /// Creates the manager.
        /// </summary>
        public UmaManager(Controller.Controller controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Rings the user's phone and plays the voice message with that file name.
        /// </summary>
        public void CallUma(string fileName)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.Send("PLAYVM", fileName);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The label of a voice message's menu entry: its file name without the extension.
        /// </summary>
        public string GetVoiceMessageType(string fileName)
        {
            return Path.GetFileNameWithoutExtension(fileName);
        }
    }
}
