/*
 * Saves the server URL and builds the Ninject kernel from this assembly's modules. The URL is
 * assigned first because BindingModule reads it while the kernel loads.
 */
using log4net;
using Ninject;
using Ninject.Modules;
using System.Reflection;
using welvario.logger;

namespace obdavio.webapi.client
{
    public static class Bootstrapper
    {
        public static void Init(string serverBaseUrl)
        {
            AppState.ServerBaseUrl = serverBaseUrl;
            AppState.NinjectKernel = new Ninject.StandardKernel();
            AppState.NinjectKernel.Load(Assembly.GetExecutingAssembly());
            LoggerAsync.Current.LogDebug("obdavio.webapi.client.Bootstrapper Init OK");
        }

    }
}
