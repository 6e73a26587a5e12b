/*
 * Carries an order as settable properties. These are string identifiers and text, three nullable
 * dates plus UPDATEDON and TDATE, a nullable double FREIGHT, four nullable int codes, a short
 * DELETIONCODE, and PATIENTID and SCANID strings.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSCANORDERSSELECTALL_Result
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
        /// ORDERSTATUS, ORDERTYPE, ADDITIONALORDERINFO and SERVICEPRIORITY are bare nullable ints.
        /// This class puts no limit on their range or meaning, and null is a distinct state from
        /// zero.
        /// </summary>
        public Nullable<int> ORDERSTATUS { get; set; }
        public Nullable<int> ORDERTYPE { get; set; }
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
