/*
 * Carries a country's name, code, nullable ID and STATUS string as plain properties.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPCOUNTRYSELECTALL_Result
    {
        public string COUNTRYNAME { get; set; }
        public string COUNTRYCODE { get; set; }
        public Nullable<int> ID { get; set; }
        public string STATUS { get; set; }
    }
}
