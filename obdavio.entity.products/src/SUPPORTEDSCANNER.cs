/*
 * Plain property bag for one scanner entry; DEVICETYPE and CROPSTYLE are bare ints defaulting to
 * zero, while RECTANGLEVALUES, PASTEPOINTVALUES and STANDARDSIZEVALUES are strings nothing here
 * parses.
 */
namespace obdavio.entity.products
{
    public class SUPPORTEDSCANNER
    {
        public string SUPPORTEDSCANNERID { get; set; }
        public string SCANNERDESCRIPTION { get; set; }
        public int DEVICETYPE { get; set; }
        public int CROPSTYLE { get; set; }
        public string RECTANGLEVALUES { get; set; }
        public string PASTEPOINTVALUES { get; set; }
        public string STANDARDSIZEVALUES { get; set; }
        public string TWAINDESCRIPTION { get; set; }
    }
}
