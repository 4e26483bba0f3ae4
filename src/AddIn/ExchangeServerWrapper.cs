using System;
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;
using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
    /// <summary>
    /// Wrapper class for Exchange server
    /// </summary>
    public class ExchangeServerWrapper
    {
    #region Constants
        /// <summary>
        /// Address type of Exchange address
        /// </summary>
        private const string ExchangeServer = "EX";
        /// <summary>
        /// Namespace type used by Outlook
        /// </summary>
        private const string Mapi = "MAPI";
        /// <summary>
        /// Method name for exchange user
        /// </summary>
        private const string GetExchangeUser = "GetExchangeUser";
        /// <summary>
        /// Method name for exchange distribution list
        /// </summary>
        private const string GetExchangeDistributionList = "GetExchangeDistributionList";
        /// <summary>
        /// PrimarySmtpAddress
        /// </summary>
        private const string PrimarySMTPAddress = "PrimarySmtpAddress";
    #endregion

    #region Public Members
        /// <summary>
        /// Singleton Instance of ExchangeServerWrapper
        /// </summary>
        public static ExchangeServerWrapper Instance
        {
            get
            {
                return instance;
            }
        }
    #endregion

    #region Constructor
        /// <summary>
        /// Constructor of ExchangeServerWrapper
        /// </summary>
        private ExchangeServerWrapper()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    #endregion

    #region Public Member Functions
        /// <summary>
        /// Convert the exchange address to SMTP address
        /// </summary>
        /// <param name="application"></param>
        /// <param name="emailAddressType"></param>
        /// <param name="emailAddress"></param>
        /// <returns></returns>
        public string ConvertToSMTP(Microsoft.Office.Interop.Outlook._Application application, string emailAddressType, string emailAddress)
        {
            if (application != null)
            {
                try
                {
                    // Only addresses of type "EX" are looked up. Any other type, or a null
                    // application, returns emailAddress unchanged.
                    if (emailAddressType == ExchangeServer)
                    {
                        NameSpace ns = application.GetNamespace(Mapi);
                        Recipient recipient = ns.CreateRecipient(emailAddress);
                        // If the name does not resolve, or no SMTP address is found, the original
                        // Exchange address is returned instead of an empty string.
                        if (recipient.Resolve())
                        {
                            string smtpAddress = GetSMTPAddress(recipient.AddressEntry);
                            if (!string.IsNullOrEmpty(smtpAddress))
                            {
                                // The Exit log appears only on the successful return path, and
                                // this method never logs Enter.
                                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                                return smtpAddress;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures in the Outlook lookup are logged, and the method then falls back to
                    // the original address.
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
                }
            }
            return emailAddress;
        }
    #endregion

    #region Private Member Functions
        /// <summary>
        /// Get the SMTP address from the address entry
        /// </summary>
        /// <param name="addressEntry">The address entry object from which the SMTP address is derived</param>
        /// <returns>Get the SMTPElementName based on User type for corresponding address entry object</returns>
        private string GetSMTPAddress(AddressEntry addressEntry)
        {
            if (addressEntry != null)
            {
                // Assign the method name based on user type
                string methodName = GetUserInfoMethodName(addressEntry.AddressEntryUserType);

                // Get the entryUser object from addressEntry based on the user type
                object entryUser = addressEntry.GetType().InvokeMember(methodName,
                    BindingFlags.InvokeMethod,
                    null, addressEntry, new object[] { });

                // A null here yields an empty string, which makes ConvertToSMTP fall back to the
                // input address.
                if (entryUser != null)
                {
                    try
                    {
                        DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                        // If PrimarySmtpAddress comes back null, ToString throws. The finally
                        // still releases entryUser, and ConvertToSMTP's catch then logs the error.
                        return entryUser.GetType().InvokeMember(PrimarySMTPAddress, BindingFlags.GetProperty, null, entryUser, new object[] { }).ToString();
                    }
                    finally
                    {
                        // Releases the COM reference this method obtained, on both the success and
                        // the exception path.
                        Marshal.ReleaseComObject(entryUser);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get the User Information Method Name
        /// </summary>
        /// <param name="userType">AddressEntryUserType</param>
        /// <returns>Method name (GetExchangeUser/GetExchangeDistributionList)  to invoke corresponding method</returns>
        private static string GetUserInfoMethodName(OlAddressEntryUserType userType)
        {
            string methodName = string.Empty;
            // Only olExchangeUserAddressEntry maps to GetExchangeUser. Every other value,
            // including non-Exchange types, maps to the distribution list method.
            if (userType == OlAddressEntryUserType.olExchangeUserAddressEntry)
            {
                methodName = GetExchangeUser;
            }
            else
            {
                methodName = GetExchangeDistributionList;
            }
            return methodName;
        }
    #endregion

    #region Instance variables
        /// <summary>
        /// Singleton Instance
        /// </summary>
        private static readonly ExchangeServerWrapper instance = new ExchangeServerWrapper();
    #endregion
    }
}
