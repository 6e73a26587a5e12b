/*
 * Converts pounds to kilograms: 10 lb gives 4.535924 kg.
 */
namespace OBDAVIO.Classes.Converter
{
    public static class MetricConverter
    {
        public static float FormPoundToKg(this float source)
        {
            return source * 0.4535924f;
        }
    }
}
