/*
 * Pairs a VALUE string with a nullable int ID and has no behaviour.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPRANGESELECTALL_Result
    {
        public string VALUE { get; set; }
        public Nullable<int> ID { get; set; }
    }
}
