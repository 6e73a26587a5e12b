/*
 * Pairs a NAME string with a nullable STOCKUPDATEDATE and has no behaviour.
 */
using System;

namespace obdavio.entity.products
{
    public class ORDERINGSYSTEMPARAMETER
    {
        public string NAME { get; set; }
        public Nullable<DateTime> STOCKUPDATEDATE { get; set; }
    }
}
