/*
 * Holds one review comment on a scan, tied to it and to a user by the SCANID and USERID strings.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SCANREVIEWCOMMENT
    {
        public string COMMENTID { get; set; }
        public string SCANID { get; set; }
        public string USERID { get; set; }
        public string COMMENTS { get; set; }
        public Nullable<int> PARTYID { get; set; }
        public string PARTY { get; set; }
        public Nullable<int> FLAG { get; set; }
        public Nullable<System.DateTime> UPDATEDON { get; set; }
        /// <summary>
        /// Unlike the other DELETIONCODE fields in these classes, this one is a non-nullable short,
        /// so an unset value reads as 0 rather than null.
        /// </summary>
        public short DELETIONCODE { get; set; }
        public Nullable<System.DateTime> TDATE { get; set; }
    }
}
