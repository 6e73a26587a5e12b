/*
 * Registers the inventory service client with Ninject and passes AppState.ServerBaseUrl as
 * serverBaseUrl, so that value must be set before Load runs.
 */
using Ninject.Modules;
using obdavio.webapi.client.Services.Inventory;

namespace obdavio.webapi.client.Modules
{
    public class BindingModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IInventoryServiceClient>().To<InventoryServiceClient>().WithConstructorArgument("serverBaseUrl", AppState.ServerBaseUrl);
            Bind<InventoryServiceClient>().ToSelf().InSingletonScope();
            
        }
    }
}
