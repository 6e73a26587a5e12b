/*
 * WCF service contract that UpdateServiceController calls to store version tracking records and to
 * list the versions available to an account number.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ElveVan;
using UserInfo = TCSServices.DataTransfer.UserInfo;

namespace TCSServices.Contracts
{
    [ServiceContract]
    public interface IUpdateService
    {
        [OperationContract]
        RemoteMethodResult AddTrackingRecords(List<VersionTrackerRecord> records);
        [OperationContract]
        List<VersionInfo> LoadAvailableVersions(string accountNumber);
        
    }
}
