/*
 * One pie chart slice: a label, a decimal amount and a background color string, all set together
 * through the constructor.
 */
namespace OBDAVIO.Classes.Common
{
    public class PieChartItem
    {
        public string Name { get; set; }
        public decimal Value { get; set; }
        public string BgColor { get; set; }

        public PieChartItem(string name, decimal value, string bgColor)
        {
            this.Name = name;
            this.Value = value;
            this.BgColor = bgColor;
        }
    }
}
