/*
 * Holds one order row for a patient, with order fields plus account number, patient and scan ids,
 * service priority, notes and update time. Compared with SPORDERSELECTONE_Result it adds
 * ACCOUNTNO, PATIENTID, SCANID, ADDITIONALORDERINFO, SERVICEPRIORITY, ORDERNOTES and UPDATEDON.
 * Every value defaults to null until set.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPPATIENTORDERSELECTALL_Result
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
