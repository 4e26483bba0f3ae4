using System;
using System.Reflection;
using Lorvolin.LoggerIF;
using Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2007.Helper
{
    /// <summary>
    /// Reads single internet mail headers from a mail item's transport headers. Use the shared
    /// Instance.
    /// </summary>
    public class ExtendedMapiHelper
    {
        #region ---CONSTANTS---

        //Outlook 2007 internet mail header
        private const string PR_TRANSPORT_MESSAGE_HEADERS_A = "http://schemas.microsoft.com/mapi/proptag/0x007D001E";

        #endregion
        #region --- FIELDS ---
        private static readonly ExtendedMapiHelper instance = new ExtendedMapiHelper();

        public static ExtendedMapiHelper Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion
        #region --- METHODS ---

        /// <summary>
        /// To get the message header specified by the argument
        /// </summary>
        /// <param name="mailitem"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        public string ReadMessageHeader(_MailItem mailitem, string header)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (mailitem != null && !string.IsNullOrEmpty(header))
            {
                try
                {
                    // Fetches the whole raw header block as one string. A non-string value becomes
                    // null through the cast below and yields an empty result.
                    object propValue = mailitem.PropertyAccessor.
                        GetProperty(PR_TRANSPORT_MESSAGE_HEADERS_A);

                    string fullHeader = propValue as string;
                    // The name must begin a header line and be followed by its colon; header names
                    // ignore case.
                    int start = String.IsNullOrEmpty(fullHeader) ? -1 : ("\r\n" + fullHeader).IndexOf("\r\n" + header + ":", StringComparison.OrdinalIgnoreCase);
                    if (start != -1)
                    {
                        // Skips the header name and its colon, then keeps text up to the first
                        // CRLF. For example, "X-Foo" in "X-Foo: bar\r\n..." gives " bar", which is
                        // trimmed to "bar".
                        fullHeader = fullHeader
                            .Substring(start + header.Length + 1)
                            .Split(new string[] { "\r\n" }, StringSplitOptions.None)[0];

                        DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                        return fullHeader.Trim();
                    }
                }
                catch (System.Exception ex)
                {
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // Empty when the item is null, the header name is empty, the header is absent, or the
            // read throws.
            return string.Empty;
        }


        #endregion
    }
}
