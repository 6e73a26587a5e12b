/*
 * Holds one order as settable properties: string ids for the order, user, account, patient and
 * scan, nullable dates for ordering, requirement, shipping, update and TDATE, and nullable numeric
 * codes for freight, status, type, deletion, extra info and priority.
 */
using System;

namespace LicenseManager.DAL
{
    public class ORDER
    {
        public string ORDERID { get; set; }

        public string ORDERNUMBER { get; set; }

        public string USERID { get; set; }

        public string ACCOUNTNO { get; set; }

        public Nullable<System.DateTime> ORDERDATE { get; set; }

        public Nullable<System.DateTime> REQUIREDDATE { get; set; }

        public Nullable<System.DateTime> SHIPPEDDATE { get; set; }

        public string SHIPVIA { get; set; }

        public Nullable<double> FREIGHT { get; set; }

        public string TRACKNUMBER { get; set; }

        /// <summary>
        /// A plain nullable int; no property here links it to ORDERSTATU.
        /// </summary>
        public Nullable<int> ORDERSTATUS { get; set; }

        public Nullable<int> ORDERTYPE { get; set; }

        /// <summary>
        /// Nullable here, while SCANREVIEWCOMMENT.DELETIONCODE is a plain short.
        /// </summary>
        public Nullable<short> DELETIONCODE { get; set; }

        public string PATIENTID { get; set; }

        public string SCANID { get; set; }

        public Nullable<int> ADDITIONALORDERINFO { get; set; }

        public Nullable<int> SERVICEPRIORITY { get; set; }

        public string ORDERNOTES { get; set; }

        public Nullable<System.DateTime> UPDATEDON { get; set; }

        public Nullable<System.DateTime> TDATE { get; set; }
    }
}
