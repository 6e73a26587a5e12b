using System.Data.Entity.Core.EntityClient;
using TCSAppBase;

namespace OrderingSystem.Models
{
    /// <summary>
    /// The contexts over the local database that the services share, one per use, and the
    /// factories that renew them. Each context is built on an EntityConnection from the model
    /// metadata shipped with this assembly and AppBaseSettings.DbConnectionString.
    /// </summary>
    public static class EntityContext
    {
        public const string Metadata = "res://*/Models.OrderingSystemModel.csdl|res://*/Models.OrderingSystemModel.ssdl|res://*/Models.OrderingSystemModel.msl";

        public const string ProviderName = "FirebirdSql.Data.FirebirdClient";

        public static OrderingSystemEntities OrderingSystem;
        public static OrderingSystemEntities ProductServiceSystem;
        public static OrderingSystemEntities OrderResubmitSystem;
        public static OrderingSystemEntities OrderSendSystem;
        public static OrderingSystemEntities StockStatusServiceSystem;

        /// <summary>A new context on the local database.</summary>
        public static OrderingSystemEntities CreateContext()
        {
            var builder = new EntityConnectionStringBuilder
            {
                Metadata = Metadata,
                Provider = ProviderName,
                ProviderConnectionString = AppBaseSettings.DbConnectionString
            };
            return new OrderingSystemEntities(new EntityConnection(builder.ToString()));
        }

        public static OrderingSystemEntities CreateOrderingHelpSystemContext() => OrderingSystem = CreateContext();

        public static OrderingSystemEntities CreateProductSystemContext() => CreateContext();

        public static OrderingSystemEntities CreateScanReviewCommentSystemContext() => OrderingSystem = CreateContext();

        public static OrderingSystemEntities CreateProductServiceSystemContext() => ProductServiceSystem = CreateContext();

        public static OrderingSystemEntities CreateOrderSendSystemContext() => OrderSendSystem = CreateContext();

        public static OrderingSystemEntities CreateOrderResubmitSystemContext() => OrderResubmitSystem = CreateContext();

        public static OrderingSystemEntities CreateStockStatusServiceSystemContext() => StockStatusServiceSystem = CreateContext();
    }
}
