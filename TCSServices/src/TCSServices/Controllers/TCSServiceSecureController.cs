/*
 * Builds WCF client channels for the service contract T over HTTPS with user-name credentials. The
 * constructor fixes the endpoint address and binding once through InitABC, and every GetService
 * call reuses them. GetService first checks the server clock difference, then builds a
 * ChannelFactory, sets the caller's credentials and returns a channel, reporting failures through
 * its out parameter.
 */
using System;
using System.ServiceModel;
using System.Text;
using TCSServices.DataContracts;

namespace TCSServices.Controllers
{
    public class TCSServiceSecureController<T> : TCSServiceControllerBase
    {
        private WcfABC WcfABC { get; set; }

        /// <summary>
        /// DNS identity the client expects the service to present at the endpoint.
        /// </summary>
        private const string SERVICE_IDENTITY = "TCSSelf";

        protected TCSServiceSecureController(string serviceName, string accountNumber) : base(serviceName, accountNumber)
        {
            InitABC();
        }

        private void InitABC()
        {
            // Message, array and string limits are 10,000,000 bytes, and MTOM encoding carries
            // large binary content efficiently.
            WcfABC = new WcfABC
            {
                Address = new EndpointAddress(GetUri(), new DnsEndpointIdentity(SERVICE_IDENTITY)),
                Binding =
                    new WSHttpBinding
                    {
                        Security = { Mode = SecurityMode.Transport },

                        SendTimeout = TimeSpan.FromMinutes(20),
                        MessageEncoding = WSMessageEncoding.Mtom,
                        TextEncoding = Encoding.UTF8,
                        MaxReceivedMessageSize = 10000000,
                        ReaderQuotas =
                        {
                            MaxArrayLength = 10000000,
                            MaxStringContentLength = 10000000,
                            MaxDepth = 65535,
                            MaxBytesPerRead = 65535,
                            MaxNameTableCharCount = 65535
                        }
                    }
            };

            //For WSHttpBinding
            //Credentials UserName Use for secure coonnection
            ((WSHttpBinding)WcfABC.Binding).Security.Message.ClientCredentialType = MessageCredentialType.UserName;
            //Need for Windows B2b Server and  Linux VdcWebService is not registered on Windows domain 
            ((WSHttpBinding)WcfABC.Binding).Security.Message.NegotiateServiceCredential = true;
            ((WSHttpBinding)WcfABC.Binding).Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;
        }

        /// <summary>
        /// Returns default(T) with TimeDiff when the server clock is over 5 minutes off, e.g. 6
        /// minutes fails. A null difference skips the check. If Credentials is null it also returns
        /// default(T), but connectionResult stays Succeeded.
        /// </summary>
        protected T GetService(string userName, string password, out SvcExecutionErrorType connectionResult)
        {
            connectionResult = SvcExecutionErrorType.Succeeded;
            var timeDiff = CommonServiceController.GetServerTimeDifference();
            if (timeDiff != null)
            {
                if (timeDiff.Value.TotalMinutes > 5) // Mins more than 5 min 
                {
                    connectionResult = SvcExecutionErrorType.TimeDiff;
                    return default(T);
                }
            }

            // A new factory is built on each call, so credentials set here apply only to this
            // caller's channel.
            var server = new ChannelFactory<T>(WcfABC.Binding, WcfABC.Address);

            if (server.Credentials != null)
            {
                server.Credentials.UserName.UserName = userName;
                server.Credentials.UserName.Password = password;
                // The service certificate must chain to a trusted root.
                server.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
                T channel = server.CreateChannel();
                ((IContextChannel)channel).OperationTimeout = TimeSpan.FromMinutes(20);
                return channel;
            }

            return default(T);
        }
    }
}
