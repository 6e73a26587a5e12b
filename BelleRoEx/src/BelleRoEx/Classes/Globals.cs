/*
 * Holds the caller's identity for the whole process; GetVersionList sends CallerAccountNumber, so
 * it must be set before that call.
 */
namespace BelleRoEx.Classes
{
    public static class Globals
    {
        public static string CallerAccountNumber;
        public static string CallerPcid;
    }
}
