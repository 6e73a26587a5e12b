/*
 * Exposes the ordering database through Entity Framework: one DbSet per entity type for querying
 * and change tracking, plus three wrappers that run database functions through the underlying
 * ObjectContext. Both constructors turn lazy loading on, so related entities reachable through
 * navigation properties can be loaded on first access instead of up front. The model is never
 * built from code, because OnModelCreating throws, so the context must be given a connection
 * string that carries model metadata. Each function wrapper turns every null argument into a typed
 * parameter with no value, so every parameter is passed on each call, with NULL for missing ones.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Infrastructure;

    #region Contexts
    
    public class OrderingSystemEntities : DbContext
    {
        /// <summary>
        /// Initializes a new instance of the OrderingSystemEntities class.
        /// </summary>
        public OrderingSystemEntities()
            : base("name=OrderingSystemEntities")
        {
            this.Configuration.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Initializes a new instance of the OrderingSystemEntities class.
        /// </summary>
        public OrderingSystemEntities(EntityConnection connection)
            : base(connection, contextOwnsConnection: true)
        {
            this.Configuration.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Called when context that derives from DbContext is being created for a given model.
        /// Override this method to manually configure the model.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // If EF tries to build a Code First model for this context, for example because the
            // connection string lacks model metadata, this exception stops it instead of deriving
            // tables from the classes.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each set below is the entry point for LINQ queries, Add and Remove on one entity type,
        /// and tracked changes are written back by SaveChanges.
        /// </summary>
        public virtual DbSet<ACCOUNT> ACCOUNTs { get; set; }
        public virtual DbSet<ADDMOD> ADDMODs { get; set; }
        public virtual DbSet<ADDMODCOMBINATION> ADDMODCOMBINATIONs { get; set; }
        public virtual DbSet<ADDMODLANGUAGE> ADDMODLANGUAGEs { get; set; }
        public virtual DbSet<EXAMINATION> EXAMINATIONs { get; set; }
        public virtual DbSet<EXAMINATIONDETAIL> EXAMINATIONDETAILS { get; set; }
        public virtual DbSet<EXAMINATIONEX> EXAMINATIONEXs { get; set; }
        public virtual DbSet<EXAMINATIONEXDETAIL> EXAMINATIONEXDETAILS { get; set; }
        public virtual DbSet<FLATBED> FLATBEDs { get; set; }
        public virtual DbSet<FLATBEDIMAGE> FLATBEDIMAGEs { get; set; }
        public virtual DbSet<FOOTWEARBRANDLOGOIMAGE> FOOTWEARBRANDLOGOIMAGEs { get; set; }
        public virtual DbSet<FOOTWEARPRODUCT> FOOTWEARPRODUCTs { get; set; }
        public virtual DbSet<FOOTWEARPRODUCTIMAGE> FOOTWEARPRODUCTIMAGEs { get; set; }
        public virtual DbSet<FOOTWEARPRODUCTLANGUAGE> FOOTWEARPRODUCTLANGUAGEs { get; set; }
        public virtual DbSet<GAITSCAN> GAITSCANs { get; set; }
        public virtual DbSet<GAITSCANDETAIL> GAITSCANDETAILs { get; set; }
        public virtual DbSet<LOOKUPMAPPINGLANGUAGE> LOOKUPMAPPINGLANGUAGEs { get; set; }
        public virtual DbSet<ORDER> ORDERs { get; set; }
        public virtual DbSet<ORDERDETAIL> ORDERDETAILs { get; set; }
        public virtual DbSet<ORDERDETAILADDMOD> ORDERDETAILADDMODs { get; set; }
        public virtual DbSet<ORDERINGSYSTEMPARAMETER> ORDERINGSYSTEMPARAMETERS { get; set; }
        public virtual DbSet<ORDERSTATU> ORDERSTATUS { get; set; }
        public virtual DbSet<ORTHOTICADDMOD> ORTHOTICADDMODs { get; set; }
        public virtual DbSet<ORTHOTICADDMODLANGUAGE> ORTHOTICADDMODLANGUAGEs { get; set; }
        public virtual DbSet<ORTHOTICCONTROLOPTIONIMAGE> ORTHOTICCONTROLOPTIONIMAGEs { get; set; }
        public virtual DbSet<ORTHOTICPRODUCT> ORTHOTICPRODUCTs { get; set; }
        public virtual DbSet<ORTHOTICPRODUCTIMAGE> ORTHOTICPRODUCTIMAGEs { get; set; }
        public virtual DbSet<ORTHOTICPRODUCTLANGUAGE> ORTHOTICPRODUCTLANGUAGEs { get; set; }
        public virtual DbSet<ORTHOTICTOPCOVER> ORTHOTICTOPCOVERs { get; set; }
        public virtual DbSet<ORTHOTICTOPCOVERLANGUAGE> ORTHOTICTOPCOVERLANGUAGEs { get; set; }
        public virtual DbSet<ORTHOTICTOPCOVERLENGTHIMAGE> ORTHOTICTOPCOVERLENGTHIMAGEs { get; set; }
        public virtual DbSet<OTHERPRODUCT> OTHERPRODUCTs { get; set; }
        public virtual DbSet<OTHERPRODUCTLANGUAGE> OTHERPRODUCTLANGUAGEs { get; set; }
        public virtual DbSet<PATIENT> PATIENTs { get; set; }
        public virtual DbSet<SCAN> SCANs { get; set; }
        public virtual DbSet<SCANIMAGE> SCANIMAGEs { get; set; }
        public virtual DbSet<SCANREVIEWCOMMENT> SCANREVIEWCOMMENTs { get; set; }
        public virtual DbSet<SCANTYPE> SCANTYPEs { get; set; }
        public virtual DbSet<SETTING> SETTINGS { get; set; }
        public virtual DbSet<SHOESIZE> SHOESIZEs { get; set; }
        public virtual DbSet<TORSALIAPRODUCT> TORSALIAPRODUCTs { get; set; }
        public virtual DbSet<TORSALIAPRODUCTIMAGE> TORSALIAPRODUCTIMAGEs { get; set; }
        public virtual DbSet<TORSALIAPRODUCTLANGUAGE> TORSALIAPRODUCTLANGUAGEs { get; set; }
        public virtual DbSet<USER> USERs { get; set; }
    
        public virtual int UpdateStockStatus(string xmlFootWear, string xmlTorsalia, string lang)
        {
            // A null string becomes a string-typed parameter with no value, which reaches the
            // function as a database NULL, while a non-null string is passed as its value.
            var xmlFootWearParameter = xmlFootWear != null ?
                new ObjectParameter("xmlFootWear", xmlFootWear) :
                new ObjectParameter("xmlFootWear", typeof(string));
    
            var xmlTorsaliaParameter = xmlTorsalia != null ?
                new ObjectParameter("xmlTorsalia", xmlTorsalia) :
                new ObjectParameter("xmlTorsalia", typeof(string));
    
            var langParameter = lang != null ?
                new ObjectParameter("lang", lang) :
                new ObjectParameter("lang", typeof(string));
    
            // ExecuteFunction runs the function import named UpdateStockStatus with the three
            // parameters, whose names must match the import's, and returns the affected-row count
            // reported by the database.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("UpdateStockStatus", xmlFootWearParameter, xmlTorsaliaParameter, langParameter);
        }
    
        public virtual int UpdateScanReviewState(string scanId, Nullable<int> reviewState, string lang)
        {
            var scanIdParameter = scanId != null ?
                new ObjectParameter("ScanId", scanId) :
                new ObjectParameter("ScanId", typeof(string));
    
            // Example: reviewState null gives an int-typed parameter with no value, so the
            // function receives NULL, while reviewState 2 passes 2.
            var reviewStateParameter = reviewState.HasValue ?
                new ObjectParameter("ReviewState", reviewState) :
                new ObjectParameter("ReviewState", typeof(int));
    
            var langParameter = lang != null ?
                new ObjectParameter("lang", lang) :
                new ObjectParameter("lang", typeof(string));
    
            // Same call shape as UpdateStockStatus, and the returned count likewise comes from the
            // database, not from this method.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("UpdateScanReviewState", scanIdParameter, reviewStateParameter, langParameter);
        }
    
        public virtual int AddScanReviewComment(string scanId, string userId, string comments, Nullable<int> flag, Nullable<int> isKeepReviewState, string lang)
        {
            var scanIdParameter = scanId != null ?
                new ObjectParameter("ScanId", scanId) :
                new ObjectParameter("ScanId", typeof(System.Guid));
    
            var userIdParameter = userId != null ?
                new ObjectParameter("UserId", userId) :
                new ObjectParameter("UserId", typeof(System.Guid));
    
            var commentsParameter = comments != null ?
                new ObjectParameter("Comments", comments) :
                new ObjectParameter("Comments", typeof(string));
    
            // Flag and IsKeepReviewState follow the nullable-int rule, where only null becomes
            // NULL: isKeepReviewState 0 passes 0, not NULL.
            var flagParameter = flag.HasValue ?
                new ObjectParameter("Flag", flag) :
                new ObjectParameter("Flag", typeof(int));
    
            var isKeepReviewStateParameter = isKeepReviewState.HasValue ?
                new ObjectParameter("IsKeepReviewState", isKeepReviewState) :
                new ObjectParameter("IsKeepReviewState", typeof(int));
    
            var langParameter = lang != null ?
                new ObjectParameter("lang", lang) :
                new ObjectParameter("lang", typeof(string));
    
            // All six parameters are passed in this order on every call, including the value-less
            // ones built for null arguments.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("AddScanReviewComment", scanIdParameter, userIdParameter, commentsParameter, flagParameter, isKeepReviewStateParameter, langParameter);
        }
    }

    #endregion
}
