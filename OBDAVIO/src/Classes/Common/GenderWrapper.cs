/*
 * Pairs a Gender value with the text to show for it.
 */
namespace OBDAVIO.Classes.Common
{
    public class GenderWrapper
    {
        public string DisplayValue { get; set; }
        public Gender Value { get; set; }
    }
}
