/*
 * Pairs an int ID with a CATEGORY string and holds no logic.
 */
namespace obdavio.entity.products
{
    public class GAITCATEGORY
    {
        public int ID { get; set; }
        public string CATEGORY { get; set; }
    }
}
