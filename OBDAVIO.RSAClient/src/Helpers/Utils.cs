using OBDAVIO.RSAClient.Models;
using welvario.logger;

namespace OBDAVIO.RSAClient.Helpers
{
    public static class Utils
    {
        /// <summary>
        /// Client trace, written only when JalsaliaAppSettings.LogRSAClientInfo is set.
        /// </summary>
        public static void LogInfo(string message)
        {
            if (JalsaliaAppSettings.LogRSAClientInfo)
            {
                LoggerAsync.Current?.LogInfo(message);
            }
        }
    }
}
