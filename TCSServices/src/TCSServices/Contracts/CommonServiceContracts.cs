/*
 * Common service contract covering server UTC time, endpoint lookup per account and registration
 * with a UTC offset. CommonServiceClient, a ClientBase proxy, forwards each call unchanged through
 * its channel.
 */
using System;
using ElveVan;
using System.ServiceModel;

namespace TCSServices.Contracts
{
    /// <summary>
    /// ConfigurationName is the contract name that endpoint entries in the client configuration
    /// must use to bind to this interface.
    /// </summary>
    [ServiceContract(ConfigurationName = "TCSServices.Contracts.ICommonService")]
    public interface ICommonService
    {
        [OperationContract]
        DateTime GetServerUtcNow();

        [OperationContract]
        EndpointInfoResponse GetEndpointInfo(string accountNumber);

        [OperationContract]
        bool RegisterRPC(int utcOffset, string accountNumber);
    }

    public class CommonServiceClient : ClientBase<ICommonService>, ICommonService
    {
        /// <summary>
        /// Lets ClientBase choose the endpoint from configuration. The other constructor selects an
        /// endpoint element by name, such as COMMON_SERVICE_ENDPOINT.
        /// </summary>
        public CommonServiceClient()
        {
        }

        public CommonServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public DateTime GetServerUtcNow()
        {
            return Channel.GetServerUtcNow();
        }

        public EndpointInfoResponse GetEndpointInfo(string accountNumber)
        {
            return Channel.GetEndpointInfo(accountNumber);
        }

        public bool RegisterRPC(int utcOffset, string accountNumber)
        {
            return Channel.RegisterRPC(utcOffset, accountNumber);
        }
    }
}
