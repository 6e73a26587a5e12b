/*
 * Holds a settings record as plain properties. These are a nullable int ID, a DOCTORID string, a
 * RESOURCEDISPLAYORDER string, a CREATEDDATE and seventeen Nullable<short> fields. No defaults are
 * set, so every numeric field starts as null.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSETTINGSSELECTALL_Result
    {
        public Nullable<int> ID { get; set; }
        public string DOCTORID { get; set; }
        public Nullable<short> LENGTHUNIT { get; set; }
        public Nullable<short> WEIGHTUNIT { get; set; }
        public Nullable<short> SHOESIZEUNIT { get; set; }
        /// <summary>
        /// Switch-like fields such as HASVOICE are shorts, not bools, so callers compare them
        /// numerically and must decide what null means.
        /// </summary>
        public Nullable<short> HASVOICE { get; set; }
        public Nullable<short> SCANAUTOSAVE { get; set; }
        public Nullable<short> DOSTATIC { get; set; }
        public Nullable<short> DOPOSTURAL { get; set; }
        public Nullable<short> RTSPEED { get; set; }
        public Nullable<short> PATIENTSORTMODE { get; set; }
        public Nullable<short> PATIENTINFOOPTION { get; set; }
        public Nullable<short> ARCHITECHDEFAULTVIEW { get; set; }
        public Nullable<short> SHOWNAVIGATIONPANE { get; set; }
        public Nullable<short> HASGAITSCAN { get; set; }
        /// <summary>
        /// HASARCHITECH is a short here but an int on the scan records, so moving a value from a
        /// scan record into it needs an explicit cast.
        /// </summary>
        public Nullable<short> HASARCHITECH { get; set; }
        /// <summary>
        /// RESOURCEDISPLAYORDER is free text, and its format is not checked here.
        /// </summary>
        public string RESOURCEDISPLAYORDER { get; set; }
        public Nullable<short> ISSHOWADDMODSINONEVIEW { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<short> PROMPTONEXIT { get; set; }
    }
}
