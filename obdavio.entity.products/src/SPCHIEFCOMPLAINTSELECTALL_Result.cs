/*
 * Holds a VALUE text and its nullable integer ID and has no behavior.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPCHIEFCOMPLAINTSELECTALL_Result
    {
        public string VALUE { get; set; }
        public Nullable<int> ID { get; set; }
    }
}
