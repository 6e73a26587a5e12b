namespace TCSServices.DataContracts
{
    public enum SvcExecutionErrorType
    {
        Undefined = 1,
        Succeeded = 2,
        TimeDiff = 3,
        TransportError = 4,
        EndPointNotFound = 5,
        InputParamsInvalid = 6,
        NoDataToSend = 7,
        NoInternetConnection = 8,
        NoServiceConnection = 9,
    }
}
