/*
 * Plain property bag: an int ID plus LANG, STRINGNAME and STRINGVALUE strings, none validated.
 */
namespace obdavio.entity.products
{
    public class STRINGSONREPORT
    {
        public int ID { get; set; }
        public string LANG { get; set; }
        public string STRINGNAME { get; set; }
        public string STRINGVALUE { get; set; }
    }
}
