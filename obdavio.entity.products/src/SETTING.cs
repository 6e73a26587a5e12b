/*
 * Holds one settings record keyed by DOCTORID. Nearly every option is a nullable short, and
 * RESOURCEDISPLAYORDER is a string. Nothing here supplies defaults.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SETTING
    {
        public int ID { get; set; }
        public string DOCTORID { get; set; }
        /// <summary>
        /// Each nullable short reads as null when unset, and GetValueOrDefault() turns that null
        /// into 0. Callers must decide whether null and 0 mean the same thing.
        /// </summary>
        public Nullable<short> LENGTHUNIT { get; set; }
        public Nullable<short> WEIGHTUNIT { get; set; }
        public Nullable<short> SHOESIZEUNIT { get; set; }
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
        public Nullable<short> HASARCHITECH { get; set; }
        /// <summary>
        /// This is a free-form string, and its format is not checked here.
        /// </summary>
        public string RESOURCEDISPLAYORDER { get; set; }
        public Nullable<short> ISSHOWADDMODSINONEVIEW { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<short> PROMPTONEXIT { get; set; }
    }
}
