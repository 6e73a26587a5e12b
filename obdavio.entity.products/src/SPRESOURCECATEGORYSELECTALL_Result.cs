/*
 * Pairs a RESOURCECATEGORY string with a nullable int ID, with properties only.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPRESOURCECATEGORYSELECTALL_Result
    {
        public string RESOURCECATEGORY { get; set; }
        public Nullable<int> ID { get; set; }
    }
}
