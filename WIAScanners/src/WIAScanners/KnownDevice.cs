/*
 * Describes one supported scanner model and normalises its scans to a common page size. WIAStatic
 * builds one instance per database row and matches its name by substring against names that WIA
 * reports. With CropStyle None a scan comes back untouched. With Static, a region starting at the
 * constructor rectangle's top-left is copied. With Dynamic, FindOrigin searches each scan for that
 * top-left and stores it in croppingOrigin before drawing. In both cropping styles the region is
 * scaled into a fixed destination rectangle on a new bitmap of the shared StandardImageSize.
 */
namespace WIAScanners
{
    using welvario.logger;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    public class KnownDevice
    {
        private Point croppingOrigin;
        private Rectangle croppingRect;
        private CropStyle cropStyle;
        private string deviceName = string.Empty;
        private DeviceType devType;
        /// <summary>
        /// The destination area is 1162 by 2460 pixels starting 380 pixels from the left. With the
        /// default 1716-pixel width it ends at 1542, so side strips stay undrawn. It does not
        /// follow changes to StandardImageSize.
        /// </summary>
        private static Rectangle destRect = new Rectangle(380, 0, 0x48a, 0x99c);
        private static Point pastePoint = new Point(380, 0);
        /// <summary>
        /// Size of every cropped output, 1716 by 2464 pixels by default; it is static, so setting
        /// StandardImageSize affects all devices at once.
        /// </summary>
        private static Size standardSize = new Size(0x6b4, 0x9a0);
        private string twainName = string.Empty;

        public KnownDevice(string devName, DeviceType dt, CropStyle cs, Rectangle croppingRectangle)
        {
            if (devName.Equals(string.Empty))
            {
                throw new ArgumentException("KnownDevice(): device name can not be empty.");
            }
            if ((cs != CropStyle.None) && croppingRectangle.IsEmpty)
            {
                throw new ArgumentException("Cropping Rectangle must not be empty with Cropping Style set to Dynamic or Static.");
            }
            this.deviceName = devName;
            this.devType = dt;
            // Later matches overwrite earlier ones, so a name containing both "4010" and "4850"
            // ends with the 4800-series value; a name matching none keeps an empty TwainName.
            if (devName.Contains("4010"))
            {
                this.twainName = "WIA-HP Scanjet G4010";
            }
            if (devName.Contains("8200"))
            {
                this.twainName = "WIA-hp scanjet 8200 series";
            }
            if (devName.Contains("4800") || devName.Contains("4850"))
            {
                this.twainName = "WIA-HP Scanjet 4800 series";
            }
            // Only the rectangle's top-left becomes the origin; Static uses it for every scan,
            // while Dynamic replaces it on each crop.
            this.croppingOrigin = new Point(croppingRectangle.Left, croppingRectangle.Top);
            if (cs == CropStyle.Dynamic)
            {
                // Dynamic keeps just the size, because the position is found per scan.
                this.croppingRect = new Rectangle(0, 0, croppingRectangle.Width, croppingRectangle.Height);
            }
            else
            {
                this.croppingRect = croppingRectangle;
            }
            this.cropStyle = cs;
        }

        /// <summary>
        /// For None the same Image object is returned. Otherwise a new 24-bit bitmap is built and
        /// returned without being disposed here.
        /// </summary>
        public Image CropToStandardSize(Image original)
        {
            if (original == null)
            {
                throw new ArgumentException("KnownDevice.CropToStandardSize( Image, KnownDevice ) Image can not be null.");
            }
            if (this.cropStyle == CropStyle.None)
            {
                return original;
            }
            Bitmap image = new Bitmap(standardSize.Width, standardSize.Height, PixelFormat.Format24bppRgb);
            if (this.cropStyle == CropStyle.Dynamic)
            {
                // This overwrites the stored origin, so it persists until the next Dynamic crop
                // and is shared by all calls on this instance.
                this.croppingOrigin = this.FindOrigin(original);
            }
            Graphics graphics = Graphics.FromImage(image);
            // Nearest-neighbour sampling copies pixels without blending while the region is
            // stretched or shrunk to 1162 by 2460; a 2324-pixel-wide region, for example, is
            // halved horizontally.
            graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            // Only croppingRect's width and height are read here, so setting CroppingRectangle
            // changes the source size but never the origin.
            graphics.DrawImage(original, destRect, new Rectangle(this.croppingOrigin.X, this.croppingOrigin.Y, this.croppingRect.Width, this.croppingRect.Height), GraphicsUnit.Pixel);
            graphics.Dispose();
            return image;
        }

        /// <summary>
        /// The image must be a Bitmap at least 101 pixels in each direction. Samples reach 50
        /// pixels either side of the centre, and GetPixel throws outside the image.
        /// </summary>
        private Point FindOrigin(Image img)
        {
            Color sample1;
            Color sample2;
            Color sample3;
            Color sample4;
            Color sample5;
            int avgGreen;
            int avgBlue;
            // For the top edge, the loop walks down the centre column, averaging five pixels at 0,
            // 25 and 50 pixels either side. It stops at the first row whose red, green and blue
            // averages are each below 240. Integer division matters: a red sum of 1199 averages
            // 239 and passes.
            int scanX = img.Width / 2;
            int scanY = 0;
            int top = 0;
            int left = 0;
            bool found = false;
            int threshold = 240;
            // If no row qualifies, the loop stops after the last row and top stays 0 (left likewise).
            while (!found && (scanY < img.Height))
            {
                sample1 = ((Bitmap) img).GetPixel(scanX - 50, scanY);
                sample2 = ((Bitmap) img).GetPixel(scanX - 0x19, scanY);
                sample3 = ((Bitmap) img).GetPixel(scanX, scanY);
                sample4 = ((Bitmap) img).GetPixel(scanX + 0x19, scanY);
                sample5 = ((Bitmap) img).GetPixel(scanX + 50, scanY);
                int avgRedTop = ((((sample1.R + sample2.R) + sample3.R) + sample4.R) + sample5.R) / 5;
                avgGreen = ((((sample1.G + sample2.G) + sample3.G) + sample4.G) + sample5.G) / 5;
                avgBlue = ((((sample1.B + sample2.B) + sample3.B) + sample4.B) + sample5.B) / 5;
                if (((avgRedTop < threshold) & (avgGreen < threshold)) & (avgBlue < threshold))
                {
                    found = true;
                    top = scanY;
                }
                else
                {
                    scanY++;
                }
            }
            // For the left edge, the loop walks right from x = 20 along the middle row, sampling
            // 25 and 50 pixels above and below. The test is much darker: each average must be
            // below 100.
            scanX = 20;
            scanY = img.Height / 2;
            found = false;
            threshold = 100;
            while (!found && (scanX < img.Width))
            {
                sample1 = ((Bitmap) img).GetPixel(scanX, scanY - 50);
                sample2 = ((Bitmap) img).GetPixel(scanX, scanY - 0x19);
                sample3 = ((Bitmap) img).GetPixel(scanX, scanY);
                sample4 = ((Bitmap) img).GetPixel(scanX, scanY + 0x19);
                sample5 = ((Bitmap) img).GetPixel(scanX, scanY + 50);
                int avgRedLeft = ((((sample1.R + sample2.R) + sample3.R) + sample4.R) + sample5.R) / 5;
                avgGreen = ((((sample1.G + sample2.G) + sample3.G) + sample4.G) + sample5.G) / 5;
                avgBlue = ((((sample1.B + sample2.B) + sample3.B) + sample4.B) + sample5.B) / 5;
                if (((avgRedLeft < threshold) & (avgGreen < threshold)) & (avgBlue < threshold))
                {
                    found = true;
                    left = scanX;
                }
                else
                {
                    scanX++;
                }
            }
            // Example: the first non-white row is 37 and the first dark column is 212, so the crop
            // starts at (212, 37).
            return new Point(left, top);
        }

        /// <summary>
        /// The constructor rejects an empty name, so this is true only after DeviceName has been
        /// set to empty.
        /// </summary>
        public bool IsEmpty() => 
            this.deviceName.Equals(string.Empty);

        public Rectangle CroppingRectangle
        {
            get => 
                this.croppingRect;
            set => 
                this.croppingRect = value;
        }

        public string DeviceName
        {
            get => 
                this.deviceName;
            set => 
                this.deviceName = value;
        }

        public static Size StandardImageSize
        {
            get => 
                standardSize;
            set
            {
                if ((value.Width == 0) || (value.Height == 0))
                {
                    throw new ArgumentException("Size dimensions can't be zero");
                }
                standardSize = value;
            }
        }

        public string TwainName
        {
            get => 
                this.twainName;
            set => 
                this.twainName = value;
        }

        public enum CropStyle
        {
            None,
            Static,
            Dynamic
        }

        /// <summary>
        /// CustomDevice is 999, outside that range; LoadKnownScanners casts stored integers
        /// straight into this enum.
        /// </summary>
        public enum DeviceType
        {
            CustomDevice = 0x3e7,
            Unspecified = 0,
            WiaCamera = 2,
            WiaScanner = 1,
            WiaVideo = 3
        }
    }
}
