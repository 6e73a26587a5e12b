/*
 * Pairs an integer category identifier with its text VALUE and does nothing else.
 */
namespace obdavio.entity.products
{
    public partial class RESOURCECATEGORy
    {
        public int RESOURCECATEGORYID { get; set; }
        public string VALUE { get; set; }
    }
}
