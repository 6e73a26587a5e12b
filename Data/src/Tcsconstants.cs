/*
 * Shared constants: plate size 12.8 by 19.2, interpolation factor 2 and 194 sensors.
 */
using System.Windows;

namespace Data
{
    public static class TcsConstants
    {
        public static readonly Size RealPlateSize = new Size(12.8f, 19.2f);
        public const int INTERPOLATION_FACTOR = 2;
        public const int NUMBER_OF_SENSORS = 194;
    }
}
