/*
 * Associates a GENDER and a nullable double SIZE with a nullable int VALUE and a NAME, and holds
 * data only.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SHOESIZECONVERSION
    {
        public int ID { get; set; }
        public string GENDER { get; set; }
        public Nullable<double> SIZE { get; set; }
        public Nullable<int> VALUE { get; set; }
        public string NAME { get; set; }
    }
}
