/*
 * Plain property bag with an int ID that defaults to zero and four string fields that stay null
 * until set.
 */
namespace obdavio.entity.products
{
    public class STATEPROVINCE
    {
        public int ID { get; set; }
        public string STATECODE { get; set; }
        public string STATE { get; set; }
        public string COUNTRYNAME { get; set; }
        public string SALESPERSON { get; set; }
    }
}
