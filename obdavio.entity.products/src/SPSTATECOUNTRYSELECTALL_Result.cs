/*
 * Holds a STATE, its STATECODE and a COUNTRY string, keyed by a nullable double ID.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSTATECOUNTRYSELECTALL_Result
    {
        public Nullable<double> ID { get; set; }
        public string STATE { get; set; }
        public string STATECODE { get; set; }
        public string COUNTRY { get; set; }
    }
}
