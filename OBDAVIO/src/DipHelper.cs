using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;

namespace OBDAVIO
{
    /*
     * 
     * DIP-OFFSET - CONVERSIONS start here
     * 
    */
    // Library for help to the Measure in DIP, pt, Inch, Cm, mm
    public static class DipHelper
    {
        // Fixed DPI base by definition
        private const double DpiBase = 96;

        /* 
         * Other measures to DIP
         * 
        */
        public static double MmToDip(double mm)
        {
            // Ten millimetres per centimetre, e.g. 25.4 mm gives 2.54 cm and then 96 DIP.
            return CmToDip(mm / 10);
        }
        public static double CmToDip(double cm)
        {
            // One DIP is 1/96 inch and an inch is 2.54 cm, so 2.54 cm gives 96 DIP.
            return cm * DpiBase / 2.54;
        }
        public static double InchToDip(double inch)
        {
            return inch * DpiBase;
        }


        /* 
         * DIP to other measures (and pt to DIP)
         * 
        */
        public static double DipToInch(this double dip)
        {
            return dip / DpiBase;
        }
        public static double PtToDip(this double pt)
        {
            // A point is 1/72 inch, so 12 pt gives 16 DIP.
            return pt * DpiBase / 72;
        }
        public static double DipToCm(this double dip)
        {
            return dip * 2.54 / DpiBase;
        }
        public static double DipToMm(double dip)
        {
            return DipToCm(dip) * 10;
        }

        /*
         * 
         * DIP-OFFSET - CONVERSIONS end here
         * 
        */

        /* 
         * 
         * SCREEN SCALE FACTOR & DPI start

        */
        //get the system's Dpi (not screen's)
        private static Point GetSystemDpiFactor()
        {
            // Needs the main window to be shown already; before that FromVisual returns null and
            // the next line throws.
            var source = PresentationSource.FromVisual(MyApp.AppMainWindow);
            var m = source.CompositionTarget.TransformToDevice;
            // M11 and M22 are the device-pixels-per-DIP scales, e.g. 1.25 at 120 DPI.
            return new Point(m.M11, m.M22);
        }

        /// <summary>
        /// Gets the DPI.
        /// </summary>
        public static Point GetSystemDpi()
        {
            var d = GetSystemDpiFactor();
            // A scale of 1.25 gives (120, 120).
            return new Point(d.X * DpiBase, d.Y * DpiBase);
        }

        /// <summary>
        /// Find the physical DPI of a screen with the specified diagonal size (in inch)
        /// </summary>
        /// <returns>The physical DPI value (horizontal and vertical)</returns>
        public static Point GetPhysicalDpi(double diagonalScreenSize)
        {
            // Using ratios in only one dimention we can't calculate the physical DPI because we don't have the diagonal pixel count.
            // But we can calculate the relationship between the horizontal DPI and the vertical DPI.
            // Thus, we can determine the exact horizontal and vertical DPI using only the horizontal or vertical ratio in addition to the diagonal ratio.

            var dpiScale = GetSystemDpiFactor();

            // Logical points
            var horizontalSizeL = SystemParameters.PrimaryScreenWidth;
            var verticalSizeL = SystemParameters.PrimaryScreenHeight;

            // Physical points
            var horizontalSizeP = horizontalSizeL * dpiScale.X;
            var verticalSizeP = verticalSizeL * dpiScale.Y;

            // Aspect ratio in device pixels, e.g. 1920/1080 ≈ 1.778.
            var ratio = horizontalSizeP / verticalSizeP;

            // Height of the screen in inches, from the diagonal and the aspect ratio
            var heightInch = diagonalScreenSize / Math.Sqrt(ratio * ratio + 1);

            // Use the aspect ratio to calculate the width as well
            var widthInch = ratio * heightInch;

            // Example: on a 24-inch 1920x1080 screen the height is about 11.77 in and the width
            // about 20.92 in, which gives roughly 92 DPI both ways.
            var horizontalDpi = Math.Round(horizontalSizeP / widthInch);
            var verticalDpi = Math.Round(verticalSizeP / heightInch);

            return new Point(horizontalDpi, verticalDpi);
        }

        /// <summary>
        /// Converts a DPI value to a corresponding scale factor
        /// </summary>
        /// <param name="dpi">The physical DPI of the screen</param>
        /// <returns>The scale factor corresponding to the specified physical DPI</returns>
        public static Point DpiToScaleFactor(Point dpi)
        {
            // Calculate the scale factor using the logical and physical DPI values
            var systemDpi = GetSystemDpi();
            // Physical DPI over system DPI, e.g. 92/96 ≈ 0.958, so sizes scaled by this show at
            // true physical size.
            return new Point(dpi.X / systemDpi.X, dpi.Y / systemDpi.Y);
        }

        /// <summary>
        /// Gets the screen independent scale factor.
        /// </summary>
        /// <param name="diagonalScreenSize">Size of the diagonal screen.</param>
        public static Point GetScreenIndependentScaleFactor(double diagonalScreenSize)
        {
            return DpiToScaleFactor(GetPhysicalDpi(diagonalScreenSize));
        }

        /*
         * SCREEN SCALE FACTOR & DPI end
        */
    }

}
