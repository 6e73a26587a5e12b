using System.Collections.Generic;
using System.Windows;
using OBDAVIO;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The gait-plate and flatbed jobs of TCS, below their WPF windows.</summary>
    public class ScanningTests
    {
        [Fact]
        public void PainPointsAreStoredAsTextAndReadBack()
        {
            var pain = new Dictionary<Point, int> { { new Point(10, 20), 3 }, { new Point(5, 7), 8 } };
            // The pain map must come back from its text form with the same points and levels.
            Assert.Equal(pain, FlatbedHelper.ConvertStringToPain(FlatbedHelper.ConvertPainToString(pain)));
        }

        [Fact]
        public void ColourBalanceStretchesEachChannelToItsLevel()
        {
            var pf = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            using (var scan = new System.Drawing.Bitmap(4, 4, pf))
            {
                scan.SetPixel(1, 1, System.Drawing.Color.FromArgb(60, 120, 100));
                // Red 60 and blue 100 both end at 127; green 120 is kept.
                using (System.Drawing.Bitmap balanced = scan.ColorBalance(200, 255, 120, pf))
                    Assert.Equal(System.Drawing.Color.FromArgb(127, 120, 127).ToArgb(), balanced.GetPixel(1, 1).ToArgb());
            }
        }

        [Fact]
        public void ColourBalanceKeepsTheChannelsOfRowsWithPaddingAndOfFourBytePixels()
        {
            // A 24-bit row of 5 pixels takes 15 bytes and is padded to 16; a 32-bit pixel takes 4 bytes.
            foreach (var pf in new[] { System.Drawing.Imaging.PixelFormat.Format24bppRgb, System.Drawing.Imaging.PixelFormat.Format32bppArgb })
                using (var scan = new System.Drawing.Bitmap(5, 3, pf))
                {
                    // Taking a 24-bit row as 15 bytes would start row 2 at byte 30 instead of 32
                    // and shift the channels read for pixel (2, 2).
                    scan.SetPixel(2, 2, System.Drawing.Color.FromArgb(60, 120, 100));
                    using (System.Drawing.Bitmap balanced = scan.ColorBalance(200, 255, 120, pf))
                        Assert.Equal(System.Drawing.Color.FromArgb(127, 120, 127).ToArgb(), balanced.GetPixel(2, 2).ToArgb());
                }
        }
    }
}
