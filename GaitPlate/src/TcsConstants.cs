/*
 * Fixed plate values: the interpolation factor passed to Load, the sensor count, and a plate size.
 */
namespace GaitPlate
{
    using System.Windows;

    public static class TcsConstants
    {
        public const int INTERPOLATION_FACTOR = 4;
        public const int NUMBER_OF_SENSORS = 324;
        public static readonly Size RealPlateSize = new Size(12.8f, 19.2f);
    }
}
