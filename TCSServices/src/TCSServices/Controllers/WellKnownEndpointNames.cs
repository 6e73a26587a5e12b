/*
 * Shared names. Service file names are appended to a resolved base address, and endpoint names
 * select binding entries in the client configuration.
 */
namespace TCSServices.Controllers
{
    public static class WellKnownServiceNames
    {
        public const string REGISTRATION_SERVICE = "RegistrationService.svc";
        public const string UPLOAD_SERVICE = "UploadService.svc";
        public const string UPDATE_SERVICE = "UpdateService.svc";
        public const string TRANSFER_SERVICE = "TransferService.svc";
    }

    /// <summary>
    /// Each value must match an endpoint element name in the serviceModel client section.
    /// </summary>
    public static class WellKnownEndpointNames
    {
        public const string UPDATE_SERVICE_ENDPOINT = "BasicHttpBinding_IUpdateService";
        public const string TRANSFER_SERVICE_ENDPOINT = "BasicHttpBinding_ITransferService";
        public const string COMMON_SERVICE_ENDPOINT = "BasicHttpBinding_ICommonService";
    }
}
