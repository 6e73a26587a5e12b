/*
 * Holds a VALUE string, a nullable int ID, a nullable double SIZE, and NAME and GENDER strings as
 * plain properties with no logic.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSHOESIZECONVERSIONSELECTALL_Result
    {
        public string VALUE { get; set; }
        public Nullable<int> ID { get; set; }
        public Nullable<double> SIZE { get; set; }
        public string NAME { get; set; }
        public string GENDER { get; set; }
    }
}
