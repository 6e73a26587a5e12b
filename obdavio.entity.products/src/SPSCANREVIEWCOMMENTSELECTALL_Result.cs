/*
 * Holds a comment record: string IDs and COMMENTS text, a PARTYID with a PARTY string, an int
 * FLAG, and nullable UPDATEDON, DELETIONCODE and TDATE fields.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSCANREVIEWCOMMENTSELECTALL_Result
    {
        public string COMMENTID { get; set; }
        public string SCANID { get; set; }
        public string USERID { get; set; }
        public string COMMENTS { get; set; }
        public Nullable<int> PARTYID { get; set; }
        public string PARTY { get; set; }
        /// <summary>
        /// FLAG is an unrestricted nullable int, and null differs from zero.
        /// </summary>
        public Nullable<int> FLAG { get; set; }
        public Nullable<System.DateTime> UPDATEDON { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<System.DateTime> TDATE { get; set; }
    }
}
