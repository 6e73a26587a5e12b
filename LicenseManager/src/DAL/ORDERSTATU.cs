/*
 * Holds an order status: an int id, its text, filter display text and a flag.
 */
namespace LicenseManager.DAL
{
    public class ORDERSTATU
    {
        public int STATUSID { get; set; }

        public string STATUS { get; set; }

        public string FILTERDISPLAY { get; set; }

        public string FLAG { get; set; }
    }
}
