/*
 * Static, process-wide holder for a Ninject kernel and a server base URL.
 */
using Ninject;
using obdavio.webapi.client.Services;

namespace obdavio.webapi.client
{
    public static class AppState
    {
        public static IKernel NinjectKernel;
        public static string ServerBaseUrl;
    }
}
