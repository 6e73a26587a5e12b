using System;

namespace OrderingSystem.Models
{
    /// <summary>One add-on applied to an order line (table ORDERDETAILADDMOD).</summary>
    public class ORDERDETAILADDMOD
    {
        public string ID { get; set; }
        public string ORDERDETAILID { get; set; }
        public string ADDMODID { get; set; }
        public string ADDMODDETAILID { get; set; }
        public Nullable<int> ADDMODLEFTRIGHT { get; set; }
        public Nullable<DateTime> TDATE { get; set; }

        /// <summary>Set on rows rebuilt from a stored order; not stored.</summary>
        public bool IsRegenerated { get; set; }
    }
}
