/*
 * Callback signature passing an id, count, scan id, success flag and failure reason.
 */
namespace PririNex.Workers
{
    public delegate void UpdateCountHandler(
        int id,
        int count,
        string scanId,
        bool succeeded,
        string FailedReason);
}
