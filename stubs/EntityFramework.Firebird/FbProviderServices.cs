// Stand-in for an Entity Framework 6 provider for Firebird (none is served): the provider services that EF
// resolves for the invariant name FirebirdSql.Data.FirebirdClient, over the served ADO.NET client. Own code,
// written from what EF6's public API asks of a provider and what the suite's three database-first models need.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;
using FirebirdSql.Data.FirebirdClient;

namespace EntityFramework.Firebird
{
    /// <summary>Registered in the config's &lt;entityFramework&gt;&lt;providers&gt; for FirebirdSql.Data.FirebirdClient.</summary>
    public sealed class FbProviderServices : DbProviderServices
    {
        public static FbProviderServices Instance { get; } = new FbProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new FbCommand();
            new SqlGenerator(command).Generate(commandTree);
            return CreateCommandDefinition(command);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection) => "3";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => new FbProviderManifest();

        /// <summary>The database exists when its connection opens.</summary>
        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            if (connection.State == ConnectionState.Open)
                return true;
            try
            {
                connection.Open();
                connection.Close();
                return true;
            }
            catch (FbException)
            {
                return false;
            }
        }
    }

    /// <summary>Store types of Firebird 3 as the models name them (ProviderManifest.xml) and their EDM counterparts.</summary>
    public sealed class FbProviderManifest : DbXmlEnabledProviderManifest
    {
        public FbProviderManifest() : base(XmlReader.Create(typeof(FbProviderManifest).Assembly.GetManifestResourceStream("EntityFramework.Firebird.ProviderManifest.xml")))
        {
        }

        public override bool SupportsInExpression() => true;

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            var edm = PrimitiveType.GetEdmPrimitiveType(kind);
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    return TypeUsage.CreateStringTypeUsage(edm, true, false, MaxLength(storeType) ?? 8191);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                case PrimitiveTypeKind.Decimal:
                    Facet p, s;
                    storeType.Facets.TryGetValue("Precision", false, out p);
                    storeType.Facets.TryGetValue("Scale", false, out s);
                    return TypeUsage.CreateDecimalTypeUsage(edm, (byte)(p?.Value ?? (byte)18), (byte)(s?.Value ?? (byte)4));
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["varchar"], true, false, MaxLength(edmType) ?? 8191);
                case PrimitiveTypeKind.Binary: return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["blob"], false);
                case PrimitiveTypeKind.Int16: return Store("smallint");
                case PrimitiveTypeKind.Int32: return Store("int");
                case PrimitiveTypeKind.Int64: return Store("bigint");
                case PrimitiveTypeKind.Single: return Store("float");
                case PrimitiveTypeKind.Double: return Store("double precision");
                case PrimitiveTypeKind.Boolean: return Store("boolean");
                case PrimitiveTypeKind.DateTime: return Store("timestamp");
                case PrimitiveTypeKind.Decimal: return Store("decimal");
                default: throw new NotSupportedException("No Firebird store type for " + kind);
            }
        }

        /// <summary>
        /// This returns null for every information type. The real provider returns the store schema
        /// definition and mapping here, so tools that read the database schema through it get
        /// nothing.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType) => null;

        private TypeUsage Store(string name) => TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[name]);

        internal static int? MaxLength(TypeUsage type)
        {
            Facet f;
            return type.Facets.TryGetValue("MaxLength", false, out f) && f.Value is int n ? n : (int?)null;
        }
    }
}
