/*
 * WCF client for the update service; it forwards tracking-record uploads and per-account version
 * queries unchanged to the channel, with the binding and address taken from the named endpoint
 * configuration unless an address is given.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ElveVan;

namespace TCSServices.Contracts
{
    public class UpdateServiceClient : ClientBase<IUpdateService>, IUpdateService
    {
        public UpdateServiceClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public UpdateServiceClient(string endpointConfigurationName, string address) : base(endpointConfigurationName, address)
        {
        }

        public RemoteMethodResult AddTrackingRecords(List<VersionTrackerRecord> records)
        {
            return Channel.AddTrackingRecords(records);
        }

        public List<VersionInfo> LoadAvailableVersions(string accountNumber)
        {
            return Channel.LoadAvailableVersions(accountNumber);            
        }
    }
}
