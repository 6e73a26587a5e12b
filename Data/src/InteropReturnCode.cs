namespace Data
{
    /// <summary>
    /// Return codes of the plate calls: 0 is success, -1 a failed call and -100 an unreachable
    /// plate, as the agent client (RSAPlateHandler) returns them.
    /// </summary>
    public enum InteropReturnCode
    {
        SUCCESS = 0,
        FAIL = -1,
        DEVICE_NOT_CONNECTED = -100,
        ACQUISITION_IN_PROGRESS = 1
    }
}
