namespace LicenseManager.DAL
{
    using System.Data.Entity;
    using System.Data.Entity.Core.EntityClient;
    using obdavio.entity.products;

    /// <summary>
    /// Database-first context of the licence tables; its model is LicenseEntities.csdl/.ssdl/.msl,
    /// embedded in this assembly and loaded by LicenseController.CreateContext.
    /// </summary>
    public class LicenseEntities : DbContext
    {
        public LicenseEntities(EntityConnection connection)
            : base(connection, true)
        {
        }

        public virtual DbSet<ACCOUNT> ACCOUNTs { get; set; }
        public virtual DbSet<DEVICE> DEVICEs { get; set; }
        public virtual DbSet<USER> USERs { get; set; }
        public virtual DbSet<ORDER> ORDERs { get; set; }
        public virtual DbSet<ORDERSTATU> ORDERSTATUS { get; set; }
        public virtual DbSet<SCAN> SCANs { get; set; }
        public virtual DbSet<SCANREVIEWCOMMENT> SCANREVIEWCOMMENTs { get; set; }
    }
}
