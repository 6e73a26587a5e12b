/*
 * Works out a named service's address. It uses the common service's endpoint lookup when that
 * succeeded, and otherwise searches the client endpoints in the application configuration.
 */
using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel.Configuration;
using ElveVan;

namespace TCSServices.BusinessLogic
{
    public class EndpointInfoProcessor
    {
        public Uri ProcessEndpointInfo(EndpointInfoResponse infoResponse, string serviceName)
        {
            if (infoResponse != null && infoResponse.MethodResult != null && infoResponse.MethodResult.ErrorCode == 0 &&
                !String.IsNullOrWhiteSpace(infoResponse.EndpointAddress))
            {
                // Adds a slash only when the base lacks one; for example "a/b" and "a/b/" each
                // combined with "TransferService.svc" give "a/b/TransferService.svc".
                return new Uri(String.Format("{0}{1}", infoResponse.EndpointAddress.EndsWith("/") ? infoResponse.EndpointAddress : infoResponse.EndpointAddress + "/", 
                    serviceName));
            }

            var section = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            // Takes the first configured endpoint whose absolute URI contains the service name
            // past position zero; if none matches, the method returns null.
            var ep = section.Endpoints.Cast<ChannelEndpointElement>()
                .FirstOrDefault(endpoint => endpoint.Address.AbsoluteUri.IndexOf(serviceName, StringComparison.Ordinal) > 0);

            if (ep != null && ep.Address != null)
                return ep.Address;

            return null;
        }
    }
}
