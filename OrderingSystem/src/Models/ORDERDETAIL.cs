using System;

namespace OrderingSystem.Models
{
    /// <summary>
    /// Order line under ORDERID (table ORDERDETAIL); OrderedItem, IsDisplayOnly and IsRegenerated
    /// are the wizard's state of the line and are not stored.
    /// </summary>
    public class ORDERDETAIL
    {
        public string ORDERDETAILID { get; set; }
        public string ORDERID { get; set; }
        public string PRODUCTID { get; set; }
        public string PRODUCTNUMBER { get; set; }
        public int PRODUCTKIND { get; set; }
        public double UNITPRICE { get; set; }
        public int QUANTITY { get; set; }
        public string TOPCOVERID { get; set; }
        public string THICKNESSNAME { get; set; }
        public string PATIENTID { get; set; }
        public string SCANID { get; set; }
        public Nullable<int> ADDMODOPTION { get; set; }
        public Nullable<DateTime> TDATE { get; set; }

        public object OrderedItem { get; set; }
        public Services.Interfaces.IProduct Product { get; set; }
        public bool IsDisplayOnly { get; set; }
        public bool IsRegenerated { get; set; }

        public ORDERDETAIL Clone()
        {
            return (ORDERDETAIL)MemberwiseClone();
        }
    }
}
