/*
 * Outcome codes for client-side service calls, numbered from 1. CheckServiceAvailable returns only
 * Succeeded, TimeDiff, NoInternetConnection, NoServiceConnection or Undefined.
 */
namespace TCSServices.DataContracts
{
    public enum SvcExecutionErrorType
    {
        Undefined = 1,
        /// <summary>
        /// Succeeded is 2, so a default value of zero is not any named member.
        /// </summary>
        Succeeded = 2,
        TimeDiff = 3,
        TransportError = 4,
        EndPointNotFound = 5,
        InputParamsInvalid = 6,
        NoDataToSend = 7,
        NoInternetConnection = 8,
        NoServiceConnection = 9,
        Other = 10,
        ExceptionOccured = 11,
        MethodError = 12,
        InvalidToken = 13,
        AuthenticationFailure = 14,
        UploadServiceException = 15,
        AccessDenied = 16,
        Failed = 17,
        NoRecordHasBeenUpdated = 18,
        Update = 19,
        omsnotavailable = 20,
        webapi = 21,
        epractices = 22,
        epop = 23,
    }
}
