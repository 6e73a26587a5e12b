/*
 * Names of WCF client endpoint configurations, passed to client constructors such as
 * UpdateServiceClient to select the binding and address from config.
 */
namespace BelleRoEx.Infrastrucure
{
    public static class WellKnownEndpointNames
    {
        public const string UPDATE_SERVICE_ENDPOINT = "BasicHttpBinding_IUpdateService";
        public const string TRANSFER_SERVICE_ENDPOINT = "BasicHttpBinding_ITransferService";
        public const string COMMON_SERVICE_ENDPOINT = "BasicHttpBinding_ICommonService";
    }
}
