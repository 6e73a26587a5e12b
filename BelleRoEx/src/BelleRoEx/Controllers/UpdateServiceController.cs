/*
 * Calls the update web service through an UpdateServiceClient that is created for each call, using
 * the endpoint configuration name given at construction, and closes the client after each request.
 */
using System.Collections.Generic;
using TCSServices.Contracts;
using BelleRoEx.Classes;
using welvario.logger;
using System;
using ElveVan;

namespace BelleRoEx.Controllers
{
    public class UpdateServiceController
    {
        //Members
        private readonly string _endpointName;
        //Constructors
        public UpdateServiceController(string endpointName)
        {
            _endpointName = endpointName;
        }
        //Methods
        public RemoteMethodResult AddTrackingRecords(List<VersionTrackerRecord> records)
        {
            // Exceptions here reach the caller, unlike in GetVersionList.
            using (UpdateServiceClient client = new UpdateServiceClient(_endpointName))
            {
                var ret = client.AddTrackingRecords(records);
                client.Close();
                return ret;
            }
        }
        public List<VersionInfo> GetVersionList()
        {
            try
            {
                using (UpdateServiceClient client = new UpdateServiceClient(_endpointName))
                {
                    // Sends the process-wide account number, which must be set first. Any failure
                    // is logged and turned into null, so callers must check for null.
                    var availList = client.LoadAvailableVersions(Globals.CallerAccountNumber);
                    client.Close();
                    return availList;
                }
            }
            catch (Exception exc)
            {
                LoggerAsync.Current.LogError(exc);
                return null;
            }
        }
    }
}
