/*
 * Provides rounded 0–255 scaling and linear interpolation between two points.
 */
namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Numeric helper methods.
    /// </summary>
    internal class PdfMathTools
    {
        #region Constructors

        public PdfMathTools()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Approximates value*factor/255 with rounding, using shifts instead of a division. For 255
        /// and 255: 65153, plus 254, shifted gives 255.
        /// </summary>
        internal static int MulDiv255(int value, int factor)
        {
            int product = value * factor + 128;
            product += product >> 8;
            return (product >> 8);
        }

        internal static double Interpolate(double x, double x0, double x1, double y0, double y1)
        {
            // Equal x bounds return y0, which avoids a division by zero.
            if (x0 == x1)
            {
                return y0;
            }

            if (y0 == y1)
            {
                return y0;
            }

            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        #endregion Methods
    }
}
