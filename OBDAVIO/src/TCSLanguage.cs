/*
 * Plain data holder for a language's name, culture string and integer display order.
 */
namespace OBDAVIO
{
    internal class TCSLanguage
    {
        public string Name { get; set; }
        public string Culture { get; set; }
        public int DisplayOrder { get; set; }
    }
}
