/*
 * Holds a STATECODE, a STATE name, a COUNTRYNAME and a SALESPERSON string, keyed by a nullable int
 * ID.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSTATEPROVINCESELECTALL_Result
    {
        public Nullable<int> ID { get; set; }
        public string STATECODE { get; set; }
        public string STATE { get; set; }
        public string COUNTRYNAME { get; set; }
        public string SALESPERSON { get; set; }
    }
}
