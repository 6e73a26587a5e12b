/*
 * Holds one order line keyed by ORDERDETAILID and tied to an order by ORDERID, with product,
 * price, quantity and optional patient and scan references.
 */
using System;

namespace obdavio.entity.products
{
    public class ORDERDETAIL
    {
        public string ORDERDETAILID { get; set; }
        public string ORDERID { get; set; }
        public string PRODUCTID { get; set; }
        public string PRODUCTNUMBER { get; set; }
        public int PRODUCTKIND { get; set; }
        /// <summary>
        /// UNITPRICE and QUANTITY are non-nullable, and no line total is computed here, so a total
        /// such as 2 × 12.5 = 25 must be calculated by callers.
        /// </summary>
        public double UNITPRICE { get; set; }
        public int QUANTITY { get; set; }
        public string TOPCOVERID { get; set; }
        public string THICKNESSNAME { get; set; }
        public string PATIENTID { get; set; }
        public string SCANID { get; set; }
        public Nullable<int> ADDMODOPTION { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
    }
}
