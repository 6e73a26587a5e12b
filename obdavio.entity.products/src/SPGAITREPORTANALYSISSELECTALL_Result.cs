/*
 * Pairs a VALUE string with a nullable GAITANALYSISREPORTID integer and has no behaviour.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace obdavio.entity.products
{
    public class SPGAITREPORTANALYSISSELECTALL_Result
    {
        public string VALUE { get; set; }
        public Nullable<int> GAITANALYSISREPORTID { get; set; }
    }
}
