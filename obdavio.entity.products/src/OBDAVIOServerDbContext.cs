/*
 * Exposes a database-first Entity Framework 6 context: one DbSet per mapped entity type, plus one
 * method per function import that wraps its string arguments in ObjectParameters and returns a
 * deferred IQueryable built from an Entity SQL call. The model must come from EDMX metadata
 * reached through the connection string, because OnModelCreating refuses Code First. Every
 * function method takes a first argument named LANG, LAN or LANGG, and most add one or two string
 * identifiers. A null argument is sent as a typed NULL. Queries run only when enumerated, and only
 * while the context that built them is undisposed.
 */
namespace obdavio.entity.products
{
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Infrastructure;
    using System.Linq;

    /// <summary>
    /// Each instance wraps one ObjectContext with its own connection handling and change tracker,
    /// which the DbSets and the function methods share. Like any DbContext it is not thread-safe,
    /// so each unit of work should create, use and dispose its own instance.
    /// </summary>
    public class OBDAVIOServerDbContext : DbContext
    {
        /// <summary>
        /// The "name=" form requires an entry called OBDAVIOServerDbContext in the application
        /// config file. Without it, construction fails with an exception instead of falling back to
        /// a convention-based database.
        /// </summary>
        public OBDAVIOServerDbContext()
            : base("name=OBDAVIOServerDbContext")
        {
        }

        /// <summary>
        /// The bool is never read; it only gives a second signature that chains to the
        /// parameterless constructor. C# prefers the overload with no omitted optional arguments,
        /// so new OBDAVIOServerDbContext() resolves to the parameterless constructor. This one runs
        /// only when a bool is passed explicitly. For example, new OBDAVIOServerDbContext(false)
        /// still uses the configured name, and the false has no effect.
        /// </summary>
        public OBDAVIOServerDbContext(bool dummy = true)
            : this() // empty constructor
        {
        }

        /// <summary>
        /// The string goes straight to DbContext, which accepts either a "name=..." entry or a full
        /// connection string. OnModelCreating throws, so a full connection string must be an
        /// EntityClient string that carries the model metadata. A plain provider connection string
        /// would make EF build a Code First model, and that fails with the exception the first time
        /// the context is used.
        /// </summary>
        public OBDAVIOServerDbContext(string connectionString) :
            base(connectionString)
        {
        }

        /// <summary>
        /// Only this constructor changes these two switches; the others keep EF's defaults, which
        /// are both true. One flag drives both switches, so change tracking cannot be turned off
        /// while validation stays on through this overload.
        /// </summary>
        public OBDAVIOServerDbContext(string connectionString, bool changeTrackingOn) : 
            base(connectionString)
        {
            // With false, EF no longer calls DetectChanges automatically, for example inside Add,
            // Find or SaveChanges. Edits made to properties of tracked entities may then go
            // unsaved unless the caller runs ChangeTracker.DetectChanges or sets the entry state
            // itself.
            this.Configuration.AutoDetectChangesEnabled = changeTrackingOn;
            // With false, SaveChanges skips entity validation against the model's facets and
            // annotations, such as required values or maximum lengths, before sending commands.
            this.Configuration.ValidateOnSaveEnabled = changeTrackingOn;
        }

        /// <summary>
        /// EF reaches this method only when it tries to build the model by Code First convention,
        /// which happens when the context gets a connection without EDMX metadata. Throwing here
        /// makes that configuration fail at once, instead of EF quietly deriving a mapping from the
        /// DbSet types.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
        /// <summary>
        /// When the context is constructed, EF finds these public settable DbSet properties and
        /// assigns each a set bound to this context, so none is null. They are virtual so that a
        /// test double can override them. Each entity type must exist in the EDMX model; a set
        /// whose type is missing throws when it is first queried.
        /// </summary>
        public virtual DbSet<ACCOUNT> ACCOUNTs { get; set; }
        public virtual DbSet<ADDMOD> ADDMODs { get; set; }
        public virtual DbSet<ADDMODCOMBINATION> ADDMODCOMBINATIONs { get; set; }
        public virtual DbSet<ADDMODLANGUAGE> ADDMODLANGUAGEs { get; set; }
        public virtual DbSet<DEVICE> DEVICEs { get; set; }
        public virtual DbSet<EXAMINATION> EXAMINATIONs { get; set; }
        /// <summary>
        /// Several property names here do not follow the type-name-plus-s pattern of the others.
        /// Queries must use them exactly as spelled, for example EXAMINATIONCATEGORIES for the
        /// EXAMINATIONCATEGORy type.
        /// </summary>
        public virtual DbSet<EXAMINATIONCATEGORy> EXAMINATIONCATEGORIES { get; set; }
        public virtual DbSet<EXAMINATIONDETAIL> EXAMINATIONDETAILS { get; set; }
        public virtual DbSet<EXAMINATIONSUBCATEGORy> EXAMINATIONSUBCATEGORIES { get; set; }
        public virtual DbSet<FLATBED> FLATBEDs { get; set; }
        public virtual DbSet<FLATBEDIMAGE> FLATBEDIMAGEs { get; set; }
        public virtual DbSet<FOOTWEARBRANDLOGOIMAGE> FOOTWEARBRANDLOGOIMAGEs { get; set; }
        public virtual DbSet<FOOTWEARPRODUCT> FOOTWEARPRODUCTs { get; set; }
        public virtual DbSet<FOOTWEARPRODUCTIMAGE> FOOTWEARPRODUCTIMAGEs { get; set; }
        public virtual DbSet<FOOTWEARPRODUCTLANGUAGE> FOOTWEARPRODUCTLANGUAGEs { get; set; }
        public virtual DbSet<GAITPOSTURALCONDITIONTYPE> GAITPOSTURALCONDITIONTYPEs { get; set; }
        public virtual DbSet<GAITREPORT> GAITREPORTs { get; set; }
        public virtual DbSet<GAITREPORTANALYSI> GAITREPORTANALYSIS { get; set; }
        public virtual DbSet<GAITSCAN> GAITSCANs { get; set; }
        public virtual DbSet<GAITSCANDETAIL> GAITSCANDETAILs { get; set; }
        public virtual DbSet<GAITSCANTYPE> GAITSCANTYPEs { get; set; }
        public virtual DbSet<LOOKUPMAPPINGLANGUAGE> LOOKUPMAPPINGLANGUAGEs { get; set; }
        public virtual DbSet<ORDER> ORDERs { get; set; }
        public virtual DbSet<ORDERDETAIL> ORDERDETAILs { get; set; }
        public virtual DbSet<ORDERDETAILADDMOD> ORDERDETAILADDMODs { get; set; }
        public virtual DbSet<ORDERINGSYSTEMPARAMETER> ORDERINGSYSTEMPARAMETERS { get; set; }
        /// <summary>
        /// The property is spelled ORDERSTATUS while its entity type is ORDERSTATU; both are used
        /// as written.
        /// </summary>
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
        public virtual DbSet<RESOURCE> RESOURCES { get; set; }
        public virtual DbSet<RESOURCESLANGUAGE> RESOURCESLANGUAGEs { get; set; }
        public virtual DbSet<SCAN> SCANs { get; set; }
        public virtual DbSet<SCANIMAGE> SCANIMAGEs { get; set; }
        public virtual DbSet<SCANREVIEWCOMMENT> SCANREVIEWCOMMENTs { get; set; }
        public virtual DbSet<SCANTYPE> SCANTYPEs { get; set; }
        public virtual DbSet<SETTING> SETTINGS { get; set; }
        public virtual DbSet<SHOESIZE> SHOESIZEs { get; set; }
        public virtual DbSet<SHOESIZECONVERSION> SHOESIZECONVERSIONs { get; set; }
        public virtual DbSet<TBLORDERLEGACY> TBLORDERLEGACies { get; set; }
        public virtual DbSet<TORSALIAPRODUCT> TORSALIAPRODUCTs { get; set; }
        public virtual DbSet<TORSALIAPRODUCTIMAGE> TORSALIAPRODUCTIMAGEs { get; set; }
        public virtual DbSet<TORSALIAPRODUCTLANGUAGE> TORSALIAPRODUCTLANGUAGEs { get; set; }
        public virtual DbSet<USER> USERs { get; set; }
        public virtual DbSet<COUNTRY> COUNTRies { get; set; }
        public virtual DbSet<GAITCATEGORY> GAITCATEGORies { get; set; }
        public virtual DbSet<GAITZONE> GAITZONEs { get; set; }
        public virtual DbSet<LOG> LOGs { get; set; }
        public virtual DbSet<PATIENTLANGUAGE> PATIENTLANGUAGEs { get; set; }
        public virtual DbSet<RESOURCECATEGORy> RESOURCECATEGORIES { get; set; }
        public virtual DbSet<STATEPROVINCE> STATEPROVINCEs { get; set; }
        public virtual DbSet<STRINGSONREPORT> STRINGSONREPORTs { get; set; }
        public virtual DbSet<SUPPORTEDSCANNER> SUPPORTEDSCANNERs { get; set; }
        public virtual DbSet<VERSION> VERSIONs { get; set; }

        /// <summary>
        /// The attribute ties this method to the function import of the same name in the model's
        /// OBDAVIOServerDbContext namespace. When the call appears inside a larger LINQ to Entities
        /// query, EF translates it there and does not run the method body.
        /// </summary>
        [DbFunction("OBDAVIOServerDbContext", "SPANKLESELECTALL")]
        public virtual IQueryable<SPANKLESELECTALL_Result> SPANKLESELECTALL(string lANG) {
            // ObjectParameter infers its type from a value, and a null has none. A null argument
            // therefore gets the (name, Type) overload: a string-typed parameter with no value,
            // which reaches the function as NULL. The name LANG must match both the @LANG in the
            // query text and the parameter name the model declares for this import.
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // CreateQuery only builds an Entity SQL query that calls the import by its
            // container-qualified name. Nothing is sent to the database until the result is
            // enumerated, and each enumeration runs the function again. LINQ operators added to
            // the returned IQueryable are composed into the same server query.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPANKLESELECTALL_Result>("[OBDAVIOServerDbContext].[SPANKLESELECTALL](@LANG)", lANGParameter);
        }
    
        /// <summary>
        /// Same one-argument shape as SPANKLESELECTALL; only the import name and the _Result row
        /// type differ. The row type's properties must line up with the columns the function
        /// returns, or materialization fails during enumeration.
        /// </summary>
        [DbFunction("OBDAVIOServerDbContext", "SPARCHHEIGHTSELECTALL")]
        public virtual IQueryable<SPARCHHEIGHTSELECTALL_Result> SPARCHHEIGHTSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPARCHHEIGHTSELECTALL_Result>("[OBDAVIOServerDbContext].[SPARCHHEIGHTSELECTALL](@LANG)", lANGParameter);
        }
    
        /// <summary>
        /// Only null becomes a database NULL. An empty string is sent as an empty string, so the
        /// two can select different rows.
        /// </summary>
        [DbFunction("OBDAVIOServerDbContext", "SPCHIEFCOMPLAINTSELECTALL")]
        public virtual IQueryable<SPCHIEFCOMPLAINTSELECTALL_Result> SPCHIEFCOMPLAINTSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPCHIEFCOMPLAINTSELECTALL_Result>("[OBDAVIOServerDbContext].[SPCHIEFCOMPLAINTSELECTALL](@LANG)", lANGParameter);
        }
    
        /// <summary>
        /// The returned query is bound to this context, so enumerating it after Dispose throws.
        /// Materialize it with ToList first when the rows must outlive the context.
        /// </summary>
        [DbFunction("OBDAVIOServerDbContext", "SPCOUNTRYSELECTALL")]
        public virtual IQueryable<SPCOUNTRYSELECTALL_Result> SPCOUNTRYSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPCOUNTRYSELECTALL_Result>("[OBDAVIOServerDbContext].[SPCOUNTRYSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPDEVICESELECTALL")]
        public virtual IQueryable<SPDEVICESELECTALL_Result> SPDEVICESELECTALL(string lANG, string aCCOUNTNO)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // A null account number is sent as NULL. How the function treats a NULL filter is
            // decided in the database, not here.
            var aCCOUNTNOParameter = aCCOUNTNO != null ? new ObjectParameter("ACCOUNTNO", aCCOUNTNO) : new ObjectParameter("ACCOUNTNO", typeof(string));
    
            // Parameters bind by name, not by position: @LANG and @ACCOUNTNO in the text resolve
            // to the ObjectParameters with those names. Two parameters in one query may not share
            // a name.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPDEVICESELECTALL_Result>("[OBDAVIOServerDbContext].[SPDEVICESELECTALL](@LANG, @ACCOUNTNO)", lANGParameter, aCCOUNTNOParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPEXAMINATIONALLDATASELECTONE")]
        public virtual IQueryable<SPEXAMINATIONALLDATASELECTONE_Result> SPEXAMINATIONALLDATASELECTONE(string lANG, string sCANNID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // SCANNID has two N's in both the ObjectParameter and the query text. The model's
            // parameter name must match that spelling.
            var sCANNIDParameter = sCANNID != null ? new ObjectParameter("SCANNID", sCANNID) : new ObjectParameter("SCANNID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPEXAMINATIONALLDATASELECTONE_Result>("[OBDAVIOServerDbContext].[SPEXAMINATIONALLDATASELECTONE](@LANG, @SCANNID)", lANGParameter, sCANNIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPEXAMINATIONREPORTSELECTONE")]
        public virtual IQueryable<SPEXAMINATIONREPORTSELECTONE_Result> SPEXAMINATIONREPORTSELECTONE(string lAN, string sCANIDD)
        {
            // This import names its first parameter LAN rather than LANG. The ObjectParameter and
            // the @LAN in the text must keep that spelling to match the model.
            var lANParameter = lAN != null ? new ObjectParameter("LAN", lAN) : new ObjectParameter("LAN", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPEXAMINATIONREPORTSELECTONE_Result>("[OBDAVIOServerDbContext].[SPEXAMINATIONREPORTSELECTONE](@LAN, @SCANIDD)", lANParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPEXAMINATIONSELECTALL")]
        public virtual IQueryable<SPEXAMINATIONSELECTALL_Result> SPEXAMINATIONSELECTALL(string lANG)
        {
            // A Where, OrderBy or Select added by the caller is folded into the server query
            // around the function call, so no filtering happens in memory.
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPEXAMINATIONSELECTALL_Result>("[OBDAVIOServerDbContext].[SPEXAMINATIONSELECTALL](@LANG)", lANGParameter);
        }
    
        /// <summary>
        /// Despite the SELECTONE name, the result is an IQueryable that can hold zero or several
        /// rows. The caller picks FirstOrDefault, Single or similar, and that choice is translated
        /// into the server query.
        /// </summary>
        [DbFunction("OBDAVIOServerDbContext", "SPEXAMINATIONSELECTONE")]
        public virtual IQueryable<SPEXAMINATIONSELECTONE_Result> SPEXAMINATIONSELECTONE(string lAN, string sCANIDD)
        {
            var lANParameter = lAN != null ? new ObjectParameter("LAN", lAN) : new ObjectParameter("LAN", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPEXAMINATIONSELECTONE_Result>("[OBDAVIOServerDbContext].[SPEXAMINATIONSELECTONE](@LAN, @SCANIDD)", lANParameter, sCANIDDParameter);
        }
    
        /// <summary>
        /// The count arrives as rows of SPEXAMINATIONTOTALCOUNT_Result rather than as a scalar. The
        /// caller must enumerate the query and read the value from a row.
        /// </summary>
        [DbFunction("OBDAVIOServerDbContext", "SPEXAMINATIONTOTALCOUNT")]
        public virtual IQueryable<SPEXAMINATIONTOTALCOUNT_Result> SPEXAMINATIONTOTALCOUNT(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPEXAMINATIONTOTALCOUNT_Result>("[OBDAVIOServerDbContext].[SPEXAMINATIONTOTALCOUNT](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPFLATBEDIMAGESELECTALL")]
        public virtual IQueryable<SPFLATBEDIMAGESELECTALL_Result> SPFLATBEDIMAGESELECTALL(string lANG)
        {
            // Because the method is virtual, a test double can override it to return an in-memory
            // sequence through AsQueryable, with no database behind it.
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPFLATBEDIMAGESELECTALL_Result>("[OBDAVIOServerDbContext].[SPFLATBEDIMAGESELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPFLATBEDIMAGESELECTONE")]
        public virtual IQueryable<SPFLATBEDIMAGESELECTONE_Result> SPFLATBEDIMAGESELECTONE(string lAN, string sCANIDD)
        {
            // Uses LAN like SPEXAMINATIONREPORTSELECTONE, while the sibling SPFLATBEDSELECTONE
            // uses LANG; each method's spelling must follow its own import.
            var lANParameter = lAN != null ? new ObjectParameter("LAN", lAN) : new ObjectParameter("LAN", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPFLATBEDIMAGESELECTONE_Result>("[OBDAVIOServerDbContext].[SPFLATBEDIMAGESELECTONE](@LAN, @SCANIDD)", lANParameter, sCANIDDParameter);
        }
    
        /// <summary>
        /// LINQ to Entities requires an OrderBy before Skip, so paging this result needs one. The
        /// ordering and the Skip and Take are then applied to the function's output on the server.
        /// </summary>
        [DbFunction("OBDAVIOServerDbContext", "SPFLATBEDSELECTALL")]
        public virtual IQueryable<SPFLATBEDSELECTALL_Result> SPFLATBEDSELECTALL(string lANG, string dOCID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var dOCIDParameter = dOCID != null ? new ObjectParameter("DOCID", dOCID) : new ObjectParameter("DOCID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPFLATBEDSELECTALL_Result>("[OBDAVIOServerDbContext].[SPFLATBEDSELECTALL](@LANG, @DOCID)", lANGParameter, dOCIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPFLATBEDSELECTALLBYPATIENTID")]
        public virtual IQueryable<SPFLATBEDSELECTALLBYPATIENTID_Result> SPFLATBEDSELECTALLBYPATIENTID(string lANG, string pATID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // PATID is the parameter name in this import, in SPORDERLEGACYSELECTALLBYPATID and in
            // SPPATIENTSCANSELECTALL, while the gait scan variant uses PATIENTIDD. The names
            // cannot be swapped between methods.
            var pATIDParameter = pATID != null ? new ObjectParameter("PATID", pATID) : new ObjectParameter("PATID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPFLATBEDSELECTALLBYPATIENTID_Result>("[OBDAVIOServerDbContext].[SPFLATBEDSELECTALLBYPATIENTID](@LANG, @PATID)", lANGParameter, pATIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPFLATBEDSELECTONE")]
        public virtual IQueryable<SPFLATBEDSELECTONE_Result> SPFLATBEDSELECTONE(string lANG, string sCANIDD)
        {
            // This SELECTONE import keeps LANG, unlike SPFLATBEDIMAGESELECTONE, which uses LAN.
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPFLATBEDSELECTONE_Result>("[OBDAVIOServerDbContext].[SPFLATBEDSELECTONE](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPFOREFOOTSELECTALL")]
        public virtual IQueryable<SPFOREFOOTSELECTALL_Result> SPFOREFOOTSELECTALL(string lANG)
        {
            // The ObjectContext reached through IObjectContextAdapter is the one this DbContext
            // wraps for its whole life, so this query shares its connection with the DbSet
            // properties.
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPFOREFOOTSELECTALL_Result>("[OBDAVIOServerDbContext].[SPFOREFOOTSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPGAITREPORTANALYSISSELECTALL")]
        public virtual IQueryable<SPGAITREPORTANALYSISSELECTALL_Result> SPGAITREPORTANALYSISSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // The call itself issues no command. An error from a function that is missing or
            // changed in the database therefore appears only at enumeration, not here.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGAITREPORTANALYSISSELECTALL_Result>("[OBDAVIOServerDbContext].[SPGAITREPORTANALYSISSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPGAITREPORTSELECTALL")]
        public virtual IQueryable<SPGAITREPORTSELECTALL_Result> SPGAITREPORTSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // Each enumeration runs the function again. Keep the materialized list when the same
            // rows are needed twice.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGAITREPORTSELECTALL_Result>("[OBDAVIOServerDbContext].[SPGAITREPORTSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPGAITREPORTSELECTONE")]
        public virtual IQueryable<SPGAITREPORTSELECTONE_Result> SPGAITREPORTSELECTONE(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // SCANIDD is string-typed, so a caller holding another kind of identifier must convert
            // it to text. A null runs the function with a NULL identifier instead of failing in
            // C#.
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGAITREPORTSELECTONE_Result>("[OBDAVIOServerDbContext].[SPGAITREPORTSELECTONE](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPGAITSCANARCHITECHEXAMINATION")]
        public virtual IQueryable<SPGAITSCANARCHITECHEXAMINATION_Result> SPGAITSCANARCHITECHEXAMINATION(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // If the model renames this parameter, the ObjectParameter names and the @ names in
            // the text must change together.
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGAITSCANARCHITECHEXAMINATION_Result>("[OBDAVIOServerDbContext].[SPGAITSCANARCHITECHEXAMINATION](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        /// <summary>
        /// Takes the same arguments as SPGAITSCANARCHITECHEXAMINATION but yields
        /// SPGAITSCANARCHITECHIMAGES_Result rows, so the two methods are not interchangeable.
        /// </summary>
        [DbFunction("OBDAVIOServerDbContext", "SPGAITSCANARCHITECHIMAGES")]
        public virtual IQueryable<SPGAITSCANARCHITECHIMAGES_Result> SPGAITSCANARCHITECHIMAGES(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGAITSCANARCHITECHIMAGES_Result>("[OBDAVIOServerDbContext].[SPGAITSCANARCHITECHIMAGES](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPGAITSCANSELECTALL")]
        public virtual IQueryable<SPGAITSCANSELECTALL_Result> SPGAITSCANSELECTALL(string lANG, string dOCID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var dOCIDParameter = dOCID != null ? new ObjectParameter("DOCID", dOCID) : new ObjectParameter("DOCID", typeof(string));
    
            // The query object created here supports EF's async enumeration, so ToListAsync and
            // the other async extensions from System.Data.Entity work on the result.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGAITSCANSELECTALL_Result>("[OBDAVIOServerDbContext].[SPGAITSCANSELECTALL](@LANG, @DOCID)", lANGParameter, dOCIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPGAITSCANSELECTALLBYPATIENTID")]
        public virtual IQueryable<SPGAITSCANSELECTALLBYPATIENTID_Result> SPGAITSCANSELECTALLBYPATIENTID(string lANG, string pATIENTIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // PATIENTIDD, with two D's, is the name this query text uses. PATID, which other
            // by-patient methods use, would not bind here.
            var pATIENTIDDParameter = pATIENTIDD != null ? new ObjectParameter("PATIENTIDD", pATIENTIDD) : new ObjectParameter("PATIENTIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGAITSCANSELECTALLBYPATIENTID_Result>("[OBDAVIOServerDbContext].[SPGAITSCANSELECTALLBYPATIENTID](@LANG, @PATIENTIDD)", lANGParameter, pATIENTIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPGAITSCANSELECTONE")]
        public virtual IQueryable<SPGAITSCANSELECTONE_Result> SPGAITSCANSELECTONE(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            // Applying FirstOrDefault to the result adds a row limit to the translated query, so
            // only one row is fetched even when the function yields more.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGAITSCANSELECTONE_Result>("[OBDAVIOServerDbContext].[SPGAITSCANSELECTONE](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        /// <summary>
        /// The attribute's namespace string and the container name inside the query text are the
        /// same here, and both must change if the model container is renamed.
        /// </summary>
        [DbFunction("OBDAVIOServerDbContext", "SPGAITSELECTALL")]
        public virtual IQueryable<SPGAITSELECTALL_Result> SPGAITSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGAITSELECTALL_Result>("[OBDAVIOServerDbContext].[SPGAITSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPGENERALFOOTMOTIONSELECTALL")]
        public virtual IQueryable<SPGENERALFOOTMOTIONSELECTALL_Result> SPGENERALFOOTMOTIONSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // Casting the result to ObjectQuery and calling ToTraceString shows the store command
            // that will run. This helps when the function's output does not match the _Result
            // type.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGENERALFOOTMOTIONSELECTALL_Result>("[OBDAVIOServerDbContext].[SPGENERALFOOTMOTIONSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPGETMAILLABELDATA")]
        public virtual IQueryable<SPGETMAILLABELDATA_Result> SPGETMAILLABELDATA(string lANG, string uID, string oRDERIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var uIDParameter = uID != null ? new ObjectParameter("UID", uID) : new ObjectParameter("UID", typeof(string));
    
            var oRDERIDDParameter = oRDERIDD != null ? new ObjectParameter("ORDERIDD", oRDERIDD) : new ObjectParameter("ORDERIDD", typeof(string));
    
            // Three parameters, each null-checked on its own, so any mix of supplied and NULL
            // arguments reaches the function.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPGETMAILLABELDATA_Result>("[OBDAVIOServerDbContext].[SPGETMAILLABELDATA](@LANG, @UID, @ORDERIDD)", lANGParameter, uIDParameter, oRDERIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPLOOKUPMAPLANGUAGESELECTALL")]
        public virtual IQueryable<SPLOOKUPMAPLANGUAGESELECTALL_Result> SPLOOKUPMAPLANGUAGESELECTALL(string lANGG)
        {
            // Uses LANGG, so the argument, the ObjectParameter and @LANGG must all keep the double
            // G that this import declares.
            var lANGGParameter = lANGG != null ? new ObjectParameter("LANGG", lANGG) : new ObjectParameter("LANGG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPLOOKUPMAPLANGUAGESELECTALL_Result>("[OBDAVIOServerDbContext].[SPLOOKUPMAPLANGUAGESELECTALL](@LANGG)", lANGGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPORDERLEGACYSELECTALL")]
        public virtual IQueryable<SPORDERLEGACYSELECTALL_Result> SPORDERLEGACYSELECTALL(string lANG, string dOCID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // A null dOCID is sent as a typed NULL; nothing here rejects it, and the function
            // decides what a NULL filter returns.
            var dOCIDParameter = dOCID != null ? new ObjectParameter("DOCID", dOCID) : new ObjectParameter("DOCID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPORDERLEGACYSELECTALL_Result>("[OBDAVIOServerDbContext].[SPORDERLEGACYSELECTALL](@LANG, @DOCID)", lANGParameter, dOCIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPORDERLEGACYSELECTALLBYPATID")]
        public virtual IQueryable<SPORDERLEGACYSELECTALLBYPATID_Result> SPORDERLEGACYSELECTALLBYPATID(string lANG, string pATID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var pATIDParameter = pATID != null ? new ObjectParameter("PATID", pATID) : new ObjectParameter("PATID", typeof(string));
    
            // Same shape as SPORDERLEGACYSELECTALL, with PATID in place of DOCID.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPORDERLEGACYSELECTALLBYPATID_Result>("[OBDAVIOServerDbContext].[SPORDERLEGACYSELECTALLBYPATID](@LANG, @PATID)", lANGParameter, pATIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPORDERLEGACYSELECTONE")]
        public virtual IQueryable<SPORDERLEGACYSELECTONE_Result> SPORDERLEGACYSELECTONE(string lANG, string oRDRID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // ORDRID is spelled without the E, unlike ORDERIDD in SPORDERSELECTONE; each spelling
            // belongs to its own import.
            var oRDRIDParameter = oRDRID != null ? new ObjectParameter("ORDRID", oRDRID) : new ObjectParameter("ORDRID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPORDERLEGACYSELECTONE_Result>("[OBDAVIOServerDbContext].[SPORDERLEGACYSELECTONE](@LANG, @ORDRID)", lANGParameter, oRDRIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPORDERSCANSELECTALL")]
        public virtual IQueryable<SPORDERSCANSELECTALL_Result> SPORDERSCANSELECTALL(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // SCANIDD is also the key for SPORDERSELECTALLBYSCAN and SPSCANORDERSSELECTALL. Those
            // are separate imports with their own result types.
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPORDERSCANSELECTALL_Result>("[OBDAVIOServerDbContext].[SPORDERSCANSELECTALL](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPORDERSELECTALL")]
        public virtual IQueryable<SPORDERSELECTALL_Result> SPORDERSELECTALL(string lANG, string aCCOUNTNUMBERR)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // ACCOUNTNUMBERR carries a double R, while SPDEVICESELECTALL names its account
            // parameter ACCOUNTNO.
            var aCCOUNTNUMBERRParameter = aCCOUNTNUMBERR != null ? new ObjectParameter("ACCOUNTNUMBERR", aCCOUNTNUMBERR) : new ObjectParameter("ACCOUNTNUMBERR", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPORDERSELECTALL_Result>("[OBDAVIOServerDbContext].[SPORDERSELECTALL](@LANG, @ACCOUNTNUMBERR)", lANGParameter, aCCOUNTNUMBERRParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPORDERSELECTALLBYSCAN")]
        public virtual IQueryable<SPORDERSELECTALLBYSCAN_Result> SPORDERSELECTALLBYSCAN(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            // LANG and SCANIDD bind the same way as in SPORDERSCANSELECTALL; only the import
            // called and the row type differ.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPORDERSELECTALLBYSCAN_Result>("[OBDAVIOServerDbContext].[SPORDERSELECTALLBYSCAN](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPORDERSELECTONE")]
        public virtual IQueryable<SPORDERSELECTONE_Result> SPORDERSELECTONE(string lANG, string oRDERIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // ORDERIDD matches the name SPGETMAILLABELDATA uses for its order parameter.
            var oRDERIDDParameter = oRDERIDD != null ? new ObjectParameter("ORDERIDD", oRDERIDD) : new ObjectParameter("ORDERIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPORDERSELECTONE_Result>("[OBDAVIOServerDbContext].[SPORDERSELECTONE](@LANG, @ORDERIDD)", lANGParameter, oRDERIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPPATIENTORDERSELECTALL")]
        public virtual IQueryable<SPPATIENTORDERSELECTALL_Result> SPPATIENTORDERSELECTALL(string lANG, string pATIENTIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // Keyed by PATIENTIDD, as in SPGAITSCANSELECTALLBYPATIENTID.
            var pATIENTIDDParameter = pATIENTIDD != null ? new ObjectParameter("PATIENTIDD", pATIENTIDD) : new ObjectParameter("PATIENTIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPPATIENTORDERSELECTALL_Result>("[OBDAVIOServerDbContext].[SPPATIENTORDERSELECTALL](@LANG, @PATIENTIDD)", lANGParameter, pATIENTIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPPATIENTSCANSELECTALL")]
        public virtual IQueryable<SPPATIENTSCANSELECTALL_Result> SPPATIENTSCANSELECTALL(string lANG, string pATID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // A null patient id runs the function with NULL, so an unset id in the caller does not
            // throw here.
            var pATIDParameter = pATID != null ? new ObjectParameter("PATID", pATID) : new ObjectParameter("PATID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPPATIENTSCANSELECTALL_Result>("[OBDAVIOServerDbContext].[SPPATIENTSCANSELECTALL](@LANG, @PATID)", lANGParameter, pATIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPPATIENTSELECTALL")]
        public virtual IQueryable<SPPATIENTSELECTALL_Result> SPPATIENTSELECTALL(string lANGG, string dOCID)
        {
            // The first parameter is LANGG here, while SPPATIENTSELECTONE below uses LANG.
            // Changing either name in only one place leaves its @ reference unbound, and the query
            // fails at enumeration.
            var lANGGParameter = lANGG != null ? new ObjectParameter("LANGG", lANGG) : new ObjectParameter("LANGG", typeof(string));
    
            var dOCIDParameter = dOCID != null ? new ObjectParameter("DOCID", dOCID) : new ObjectParameter("DOCID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPPATIENTSELECTALL_Result>("[OBDAVIOServerDbContext].[SPPATIENTSELECTALL](@LANGG, @DOCID)", lANGGParameter, dOCIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPPATIENTSELECTONE")]
        public virtual IQueryable<SPPATIENTSELECTONE_Result> SPPATIENTSELECTONE(string lANG, string pATID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // The ObjectParameter names and the @ names in the text are LANG and PATID and must
            // stay paired.
            var pATIDParameter = pATID != null ? new ObjectParameter("PATID", pATID) : new ObjectParameter("PATID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPPATIENTSELECTONE_Result>("[OBDAVIOServerDbContext].[SPPATIENTSELECTONE](@LANG, @PATID)", lANGParameter, pATIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPRANGESELECTALL")]
        public virtual IQueryable<SPRANGESELECTALL_Result> SPRANGESELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // The result is composable, so a caller's Count() becomes a server-side count over the
            // function's rows and does not load them.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPRANGESELECTALL_Result>("[OBDAVIOServerDbContext].[SPRANGESELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPRESOURCECATEGORYSELECTALL")]
        public virtual IQueryable<SPRESOURCECATEGORYSELECTALL_Result> SPRESOURCECATEGORYSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // Any() on the result is translated into a server-side existence check, which also
            // avoids loading rows.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPRESOURCECATEGORYSELECTALL_Result>("[OBDAVIOServerDbContext].[SPRESOURCECATEGORYSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPRESOURCESELECTALL")]
        public virtual IQueryable<SPRESOURCESELECTALL_Result> SPRESOURCESELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // Each call creates new ObjectParameters and a new query object, so two calls give two
            // independent queries.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPRESOURCESELECTALL_Result>("[OBDAVIOServerDbContext].[SPRESOURCESELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPRESOURCESELECTONE")]
        public virtual IQueryable<SPRESOURCESELECTONE_Result> SPRESOURCESELECTONE(string lANG, string rESID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // RESID is the second parameter; a null is sent as NULL.
            var rESIDParameter = rESID != null ? new ObjectParameter("RESID", rESID) : new ObjectParameter("RESID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPRESOURCESELECTONE_Result>("[OBDAVIOServerDbContext].[SPRESOURCESELECTONE](@LANG, @RESID)", lANGParameter, rESIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSCANIMAGESELECTALL")]
        public virtual IQueryable<SPSCANIMAGESELECTALL_Result> SPSCANIMAGESELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // Projecting with Select narrows the columns the server returns to those the caller
            // names, rather than every column of the _Result type.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSCANIMAGESELECTALL_Result>("[OBDAVIOServerDbContext].[SPSCANIMAGESELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSCANIMAGESELECTONE")]
        public virtual IQueryable<SPSCANIMAGESELECTONE_Result> SPSCANIMAGESELECTONE(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            // The result can hold zero or several rows, so the caller chooses which single-row
            // operator to apply.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSCANIMAGESELECTONE_Result>("[OBDAVIOServerDbContext].[SPSCANIMAGESELECTONE](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSCANORDERSSELECTALL")]
        public virtual IQueryable<SPSCANORDERSSELECTALL_Result> SPSCANORDERSSELECTALL(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // Rows of SPSCANORDERSSELECTALL_Result are keyed by SCANIDD; this is distinct from
            // SPORDERSCANSELECTALL despite the similar name.
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSCANORDERSSELECTALL_Result>("[OBDAVIOServerDbContext].[SPSCANORDERSSELECTALL](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSCANREVIEWCOMMENTSELECTALL")]
        public virtual IQueryable<SPSCANREVIEWCOMMENTSELECTALL_Result> SPSCANREVIEWCOMMENTSELECTALL(string lANG, string uSERIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // The second parameter is named USERIDD; it binds only to @USERIDD in the text below.
            var uSERIDDParameter = uSERIDD != null ? new ObjectParameter("USERIDD", uSERIDD) : new ObjectParameter("USERIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSCANREVIEWCOMMENTSELECTALL_Result>("[OBDAVIOServerDbContext].[SPSCANREVIEWCOMMENTSELECTALL](@LANG, @USERIDD)", lANGParameter, uSERIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSCANSELECTALL")]
        public virtual IQueryable<SPSCANSELECTALL_Result> SPSCANSELECTALL(string lANG, string dOCID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var dOCIDParameter = dOCID != null ? new ObjectParameter("DOCID", dOCID) : new ObjectParameter("DOCID", typeof(string));
    
            // The DOCID-keyed list follows the same two-parameter pattern as SPGAITSCANSELECTALL.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSCANSELECTALL_Result>("[OBDAVIOServerDbContext].[SPSCANSELECTALL](@LANG, @DOCID)", lANGParameter, dOCIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSCANSELECTONE")]
        public virtual IQueryable<SPSCANSELECTONE_Result> SPSCANSELECTONE(string lANG, string sCANIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var sCANIDDParameter = sCANIDD != null ? new ObjectParameter("SCANIDD", sCANIDD) : new ObjectParameter("SCANIDD", typeof(string));
    
            // SCANIDD binds the same way here as in the other scan lookups; only the import and
            // its row type change.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSCANSELECTONE_Result>("[OBDAVIOServerDbContext].[SPSCANSELECTONE](@LANG, @SCANIDD)", lANGParameter, sCANIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSETTINGSSELECTALL")]
        public virtual IQueryable<SPSETTINGSSELECTALL_Result> SPSETTINGSSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // This settings list takes only the LANG argument.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSETTINGSSELECTALL_Result>("[OBDAVIOServerDbContext].[SPSETTINGSSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSETTINGSSELECTONE")]
        public virtual IQueryable<SPSETTINGSSELECTONE_Result> SPSETTINGSSELECTONE(string lANG, string dOCID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // The settings lookup is keyed by DOCID, unlike the list above, which takes no key.
            var dOCIDParameter = dOCID != null ? new ObjectParameter("DOCID", dOCID) : new ObjectParameter("DOCID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSETTINGSSELECTONE_Result>("[OBDAVIOServerDbContext].[SPSETTINGSSELECTONE](@LANG, @DOCID)", lANGParameter, dOCIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSHOESIZECONVERSION")]
        public virtual IQueryable<SPSHOESIZECONVERSION_Result> SPSHOESIZECONVERSION(string lANG)
        {
            // SPSHOESIZECONVERSION and SPSHOESIZECONVERSIONSELECTALL are distinct imports with the
            // same single argument and different _Result types.
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSHOESIZECONVERSION_Result>("[OBDAVIOServerDbContext].[SPSHOESIZECONVERSION](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSHOESIZECONVERSIONSELECTALL")]
        public virtual IQueryable<SPSHOESIZECONVERSIONSELECTALL_Result> SPSHOESIZECONVERSIONSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSHOESIZECONVERSIONSELECTALL_Result>("[OBDAVIOServerDbContext].[SPSHOESIZECONVERSIONSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSHOESIZESELECTALL")]
        public virtual IQueryable<SPSHOESIZESELECTALL_Result> SPSHOESIZESELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // A one-argument list; every filter the caller adds runs on the server.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSHOESIZESELECTALL_Result>("[OBDAVIOServerDbContext].[SPSHOESIZESELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSTATECOUNTRYSELECTALL")]
        public virtual IQueryable<SPSTATECOUNTRYSELECTALL_Result> SPSTATECOUNTRYSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // SPSTATECOUNTRYSELECTALL and SPSTATEPROVINCESELECTALL are separate imports with
            // separate row types.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSTATECOUNTRYSELECTALL_Result>("[OBDAVIOServerDbContext].[SPSTATECOUNTRYSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSTATEPROVINCESELECTALL")]
        public virtual IQueryable<SPSTATEPROVINCESELECTALL_Result> SPSTATEPROVINCESELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // The query is deferred like the others; an error in the function surfaces at
            // enumeration.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSTATEPROVINCESELECTALL_Result>("[OBDAVIOServerDbContext].[SPSTATEPROVINCESELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSUPPORTEDSCANNERSELECTALL")]
        public virtual IQueryable<SPSUPPORTEDSCANNERSELECTALL_Result> SPSUPPORTEDSCANNERSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // Same one-argument shape as the other list imports.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSUPPORTEDSCANNERSELECTALL_Result>("[OBDAVIOServerDbContext].[SPSUPPORTEDSCANNERSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPSUPPORTEDSCANNERSELECTONE")]
        public virtual IQueryable<SPSUPPORTEDSCANNERSELECTONE_Result> SPSUPPORTEDSCANNERSELECTONE(string lANG, string sUPPORTEDSCANNERIDD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // SUPPORTEDSCANNERIDD must match the model's parameter name exactly, in both the
            // ObjectParameter and the @ reference.
            var sUPPORTEDSCANNERIDDParameter = sUPPORTEDSCANNERIDD != null ? new ObjectParameter("SUPPORTEDSCANNERIDD", sUPPORTEDSCANNERIDD) : new ObjectParameter("SUPPORTEDSCANNERIDD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPSUPPORTEDSCANNERSELECTONE_Result>("[OBDAVIOServerDbContext].[SPSUPPORTEDSCANNERSELECTONE](@LANG, @SUPPORTEDSCANNERIDD)", lANGParameter, sUPPORTEDSCANNERIDDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPUSERSELECTALL")]
        public virtual IQueryable<SPUSERSELECTALL_Result> SPUSERSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // Like every list import here, the query is bound to this context and must be
            // enumerated before disposal.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPUSERSELECTALL_Result>("[OBDAVIOServerDbContext].[SPUSERSELECTALL](@LANG)", lANGParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPUSERSELECTONE")]
        public virtual IQueryable<SPUSERSELECTONE_Result> SPUSERSELECTONE(string lANG, string uNAME, string pWD)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            var uNAMEParameter = uNAME != null ? new ObjectParameter("UNAME", uNAME) : new ObjectParameter("UNAME", typeof(string));
    
            // UNAME and PWD are each null-checked on their own and travel as separate named string
            // parameters. A null in either reaches the function as NULL.
            var pWDParameter = pWD != null ? new ObjectParameter("PWD", pWD) : new ObjectParameter("PWD", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPUSERSELECTONE_Result>("[OBDAVIOServerDbContext].[SPUSERSELECTONE](@LANG, @UNAME, @PWD)", lANGParameter, uNAMEParameter, pWDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPUSERSELECTONEBYID")]
        public virtual IQueryable<SPUSERSELECTONEBYID_Result> SPUSERSELECTONEBYID(string lANG, string uID)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // UID is the same parameter name that SPGETMAILLABELDATA uses.
            var uIDParameter = uID != null ? new ObjectParameter("UID", uID) : new ObjectParameter("UID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPUSERSELECTONEBYID_Result>("[OBDAVIOServerDbContext].[SPUSERSELECTONEBYID](@LANG, @UID)", lANGParameter, uIDParameter);
        }
    
        [DbFunction("OBDAVIOServerDbContext", "SPVERSIONSELECTALL")]
        public virtual IQueryable<SPVERSIONSELECTALL_Result> SPVERSIONSELECTALL(string lANG)
        {
            var lANGParameter = lANG != null ? new ObjectParameter("LANG", lANG) : new ObjectParameter("LANG", typeof(string));
    
            // As throughout, LANG is the only input, and the rows come back as
            // SPVERSIONSELECTALL_Result once enumerated.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<SPVERSIONSELECTALL_Result>("[OBDAVIOServerDbContext].[SPVERSIONSELECTALL](@LANG)", lANGParameter);
        }
    
    }

}
