/*
 * Base class for per-service controllers. It stores the service file name and account number and
 * resolves that account's service URI.
 */
using System;
using System.ServiceModel.Configuration;
using TCSServices.Contracts;
using TCSServices.BusinessLogic;

namespace TCSServices.Controllers
{
    public class TCSServiceControllerBase
    {
        private readonly string _serviceName;
        protected readonly string AccountNumber;

        protected TCSServiceControllerBase(string serviceName, string accountNumber)
        {
            _serviceName = serviceName;
            AccountNumber = accountNumber;
        }

        /// <summary>
        /// Asks the common service for the account's endpoint, then lets EndpointInfoProcessor
        /// append the service name or fall back to configuration. The result may be null.
        /// </summary>
        protected Uri GetUri()
        {
            var commonService= new CommonServiceController();
            var info = commonService.GetEndpointInfo(AccountNumber);
            var epProcessor = new EndpointInfoProcessor();
            return epProcessor.ProcessEndpointInfo(info, _serviceName);
        }
    }
}
