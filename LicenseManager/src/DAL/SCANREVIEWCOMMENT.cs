/*
 * Holds one review comment on a scan, with the scan and user ids, text, party id and name, flag
 * and update dates.
 */
using System;

namespace LicenseManager.DAL
{
    public class SCANREVIEWCOMMENT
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
        /// Not nullable, unlike the other codes, so a new instance starts at 0.
        /// </summary>
        public short DELETIONCODE { get; set; }

        public Nullable<System.DateTime> TDATE { get; set; }
    }
}
