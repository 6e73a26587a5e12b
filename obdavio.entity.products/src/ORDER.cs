/*
 * Holds one order header: identifiers for the order, user, account, patient and scan, several
 * nullable dates and codes, shipping fields, and free-text notes.
 */
using System;

namespace obdavio.entity.products
{
    public class ORDER
    {
        public string ORDERID { get; set; }
        public string ORDERNUMBER { get; set; }
        public string USERID { get; set; }
        public string ACCOUNTNO { get; set; }
        public Nullable<DateTime> ORDERDATE { get; set; }
        public Nullable<DateTime> REQUIREDDATE { get; set; }
        public Nullable<DateTime> SHIPPEDDATE { get; set; }
        public string SHIPVIA { get; set; }
        public Nullable<double> FREIGHT { get; set; }
        public string TRACKNUMBER { get; set; }
        /// <summary>
        /// ORDERSTATUS, ORDERTYPE, ADDITIONALORDERINFO and SERVICEPRIORITY are nullable int codes
        /// stored without meaning; ORDERSTATU has an int STATUSID, but nothing in this class links
        /// to it.
        /// </summary>
        public Nullable<int> ORDERSTATUS { get; set; }
        public Nullable<int> ORDERTYPE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public string PATIENTID { get; set; }
        public string SCANID { get; set; }
        public Nullable<int> ADDITIONALORDERINFO { get; set; }
        public Nullable<int> SERVICEPRIORITY { get; set; }
        public string ORDERNOTES { get; set; }
        /// <summary>
        /// UPDATEDON and TDATE are plain settable values and are not refreshed when other
        /// properties change.
        /// </summary>
        public Nullable<DateTime> UPDATEDON { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
    }
}
