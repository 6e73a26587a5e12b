/*
 * Talks to the update service for one account. It reports version-tracking records and fetches the
 * available versions, resolving the address through GetUri and using a fresh client each time.
 */
using System;
using System.Collections.Generic;
using welvario.logger;
using TCSServices.DataContracts;
using TCSServices.Contracts;

namespace TCSServices.Controllers
{
    public class UpdateServiceController : TCSServiceControllerBase
    {
        private const string ENDPOINT_NAME = WellKnownEndpointNames.UPDATE_SERVICE_ENDPOINT;

        /// <summary>
        /// The service name given to the base is always UPDATE_SERVICE.
        /// </summary>
        public UpdateServiceController(string serviceName, string accountNumber)
            : base(WellKnownServiceNames.UPDATE_SERVICE, accountNumber)
        {
        }

        /// <summary>
        /// Unlike GetVersionList, this method does not catch exceptions, so they reach the caller.
        /// </summary>
        public ElveVan.RemoteMethodResult AddTrackingRecords(List<ElveVan.VersionTrackerRecord> records)
        {
            ElveVan.RemoteMethodResult result;
            var uri = GetUri();

            using (var client = new UpdateServiceClient(ENDPOINT_NAME, uri.AbsoluteUri))
            {
                result = client.AddTrackingRecords(records);
                client.Close();
            }

            return result;
        }

        /// <summary>
        /// On any failure it logs the error and returns null, not an empty list.
        /// </summary>
        public List<ElveVan.VersionInfo> GetVersionList()
        {
            try
            {
                var uri = GetUri();
                using (var client = new UpdateServiceClient(ENDPOINT_NAME, uri.AbsoluteUri))
                {
                    var versions = client.LoadAvailableVersions(AccountNumber);
                    client.Close();
                    return versions;
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            return null;
        }
    }
}
