/*
 * Holds one result row as plain get/set properties with no logic; both dates are
 * Nullable<DateTime>, so null stands for a missing value.
 */
using System;

namespace obdavio.entity.products
{
    public class SPVERSIONSELECTALL_Result
    {
        public string ID { get; set; }
        public string VERSION { get; set; }
        public string FILENAME { get; set; }
        public Nullable<DateTime> ACTIVEDON { get; set; }
        public Nullable<DateTime> CREATEDON { get; set; }
        public string TYPE { get; set; }
        public string USERNAME { get; set; }
        public string COMPUTERNAME { get; set; }
        public string SEVERITY { get; set; }
    }
}
