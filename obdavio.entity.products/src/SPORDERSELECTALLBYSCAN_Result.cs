/*
 * Holds one order row returned for a scan: ids and order number, order, required and shipped
 * dates, shipping method, freight as double?, tracking number, status and type codes, deletion
 * code and TDATE. It declares the same members as SPORDERSELECTONE_Result.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPORDERSELECTALLBYSCAN_Result
    {
        public string ORDERID { get; set; }
        public string USERID { get; set; }
        public string ORDERNUMBER { get; set; }
        public Nullable<System.DateTime> ORDERDATE { get; set; }
        public Nullable<System.DateTime> REQUIREDDATE { get; set; }
        public Nullable<System.DateTime> SHIPPEDDATE { get; set; }
        public string SHIPVIA { get; set; }
        public Nullable<double> FREIGHT { get; set; }
        public string TRACKNUMBER { get; set; }
        public Nullable<int> ORDERSTATUS { get; set; }
        public Nullable<int> ORDERTYPE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<System.DateTime> TDATE { get; set; }
    }
}
