/*
 * Lazily builds one shared SOAP client for the BDE service from the configured URI and the
 * logged-in user's name and password, then returns that same instance on every later access.
 */
using System;
namespace MELVELIX.Service
{
    /// <summary>
    /// Service für QUABETOR-DB-Zugriff
    /// </summary>
    internal static class BDEServiceClient
    {
        #region Fields
        private static BDEService.BDEServiceSoapClient _instance;
        #endregion
        public static BDEService.BDEServiceSoapClient Service
        {
            get
            {
                if (_instance == null)
                {
                    string bdeServiceURI = MELVELIX.Properties.Settings.Default.BDEServiceURI;
                    System.ServiceModel.BasicHttpSecurityMode securityMode = System.ServiceModel.BasicHttpSecurityMode.None;
                    // Transport security is chosen only for a URI beginning with https, compared
                    // without regard to case; any other URI uses none.
                    if (bdeServiceURI.ToLower().StartsWith("https://"))
                        securityMode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                    // Buffer and message limits are raised to the largest int so large responses
                    // are not rejected, while reader depth is set to 32.
                    System.ServiceModel.BasicHttpBinding binding = new System.ServiceModel.BasicHttpBinding(securityMode)
                    {
                        MaxBufferSize = int.MaxValue,
                        MaxBufferPoolSize = Int32.MaxValue,
                        MaxReceivedMessageSize = Int32.MaxValue,
                        ReaderQuotas = { MaxDepth = 32 }
                    };
                    binding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Basic;
                    System.ServiceModel.EndpointAddress endpoint = new System.ServiceModel.EndpointAddress(bdeServiceURI);
                    _instance = new BDEService.BDEServiceSoapClient(binding, endpoint);
                    // Credentials are copied once, when the client is built, and nothing here
                    // rebuilds the client afterwards.
                    _instance.ClientCredentials.UserName.UserName = Utilities.Utils.UserName;
                    _instance.ClientCredentials.UserName.Password = Utilities.Utils.UserPwd;
                }
                return _instance;
            }
        }
    }
}
