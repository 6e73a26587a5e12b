/*
 * Wraps a single nullable TOTALCOUNT, which reads as null, not 0, when no value is present.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPEXAMINATIONTOTALCOUNT_Result
    {
        public Nullable<int> TOTALCOUNT { get; set; }
    }
}
