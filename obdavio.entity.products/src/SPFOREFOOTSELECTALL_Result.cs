/*
 * Pairs a VALUE string with a nullable integer ID and has no behaviour.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace obdavio.entity.products
{
    public class SPFOREFOOTSELECTALL_Result
    {
        public string VALUE { get; set; }

        public Nullable<int> ID { get; set; }
    }
}
