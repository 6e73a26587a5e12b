/*
 * Holds an int ID and three string values, with no behaviour.
 */
namespace obdavio.entity.products
{
    public class COUNTRY
    {
        public int ID { get; set; }
        public string COUNTRYNAME { get; set; }
        public string COUNTRYCODE { get; set; }
        public string STATUS { get; set; }
    }
}
