/*
 * Holds the shared state of a barcode (position, colors, text data, quiet zones and module sizes)
 * and gives subclasses helpers that turn bit patterns into run lengths and draw them as bars.
 * Subclasses override ValidateData, Render and the size getters; the base versions accept any
 * data, draw nothing and report zero size. Drawing goes through the renderer object, whose
 * graphics target TargetGraphics reads and sets.
 */
using System;

namespace Mivoza.Pdf.Graphics
{
    public abstract class PdfBarcode
    {
        internal Pcl.BarcodeRenderer renderer = new Pcl.BarcodeRenderer();

        protected double left;
        internal double top;
        protected PdfColor backgroundColor;
        protected PdfColor barColor;
        protected PdfColor textColor;
        protected string data;
        private PdfBarcodeQuietZones quietZones;
        protected double xDimension;
        protected double yDimension;
        
        /// <summary>
        /// Defaults are a white background, black bars and text, and a quiet zone of 3 on every
        /// side; subclass constructors run after this one and may overwrite the module sizes.
        /// </summary>
        public PdfBarcode()
        {
            backgroundColor = new PdfRgbColor((byte)0xff, (byte)0xff, (byte)0xff);
            barColor = new PdfRgbColor((byte)0x00, (byte)0x00, (byte)0x00);
            textColor= new PdfRgbColor((byte)0x00, (byte)0x00, (byte)0x00);
            xDimension = 0.864D;
            yDimension = 50.0D;
            quietZones = new PdfBarcodeQuietZones();
            quietZones.Left = quietZones.Right = quietZones.Top = quietZones.Bottom = 3;
        }

        internal PdfGraphics TargetGraphics
        {
            get
            {
                return renderer.Graphics;
            }
            set
            {
                renderer.Graphics = value;
            }
        }

        internal double QuietZoneLeft
        {
            get
            {
                return quietZones.Left;
            }
        }

        internal double QuietZoneRight
        {
            get
            {
                return quietZones.Right;
            }
        }

        internal double QuietZoneTop
        {
            get
            {
                return quietZones.Top;
            }
        }

        internal double QuietZoneBottom
        {
            get
            {
                return quietZones.Bottom;
            }
        }

        internal double Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        internal double Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        public double Width
        {
            get
            {
                return GetActualWidth();
            }
        }

        public double Height
        {
            get
            {
                return GetActualHeight();
            }
        }

        public PdfColor BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
            }
        }

        public PdfColor BarColor
        {
            get
            {
                return barColor;
            }
            set
            {
                barColor = value;
            }
        }

        public PdfColor TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }

        public string Data
        {
            get
            {
                return data;
            }
            set
            {
                // Validation runs before assignment, so a rejected value leaves the previous data
                // in place; a null value is passed to ValidateData unchanged.
                if (!ValidateData(value))
                {
                    throw new ArgumentOutOfRangeException("Data", "Unsupported characters in barcode data or invalid data length.");
                }
                data = value;
            }
        }

        public PdfBarcodeQuietZones QuietZones
        {
            get
            {
                return quietZones;
            }
        }

        public double XDimension
        {
            get
            {
                return xDimension;
            }
            set
            {
                // A rejected value throws and leaves the previous width unchanged.
                if (value <= 0.0D)
                {
                    throw new ArgumentOutOfRangeException("XDimension", "XDimension cannot be less than or equal to zero.");
                }
                xDimension = value;
            }
        }

        public virtual double YDimension
        {
            get
            {
                return yDimension;
            }
            set
            {
                if (value <= 0.0D)
                {
                    throw new ArgumentOutOfRangeException("YDimension", "YDimension cannot be less than or equal to zero.");
                }
                yDimension = value;
            }
        }

        protected virtual void Initialize()
        {
        }

        protected virtual double GetActualWidth()
        {
            return 0.0D;
        }

        protected virtual double GetActualHeight()
        {
            return 0.0D;
        }

        protected internal virtual bool ValidateData(string rawData)
        {
            return true;
        }

        protected internal virtual void Render()
        {
        }

        internal virtual double DrawChar(char symbol, double x, double y, double width, double height)
        {
            return 0.0D;
        }

        /// <summary>
        /// Walks the run lengths from left to right, alternating bar and space and starting with a
        /// bar when evenIsBar is true. It advances the local left by each run times barWidth and
        /// draws only the bars, then returns the total width covered. For bars {1,2,1}, barWidth
        /// 0.5 and evenIsBar true, it draws a 0.5-wide bar at left, skips a 1.0 gap, draws a
        /// 0.5-wide bar at left + 1.5, and returns 2.0.
        /// </summary>
        protected internal double RenderBars(byte[] bars, double left, double top, double barWidth, double barHeight, bool evenIsBar)
        {
            double left2 = left;

            bool flag = evenIsBar;
            for (int i = 0; i < bars.Length; i++)
            {
                if (flag)
                {
                    renderer.DrawBar(left, top, ((double)bars[i] * barWidth), barHeight, barColor);
                }

                left += ((double)bars[i] * barWidth);

                flag = !flag;
            }

            return left - left2;
        }

        /// <summary>
        /// Splits the low bitCount bits of bitCode into runs of equal bits and stores each run's
        /// length, with the run at the most significant end first and the lowest-bit run last,
        /// followed by stopBarWidth when it is non-zero. barCount must equal the number of runs:
        /// fewer runs leave leading zeros, and more runs drive the index below zero.
        /// </summary>
        protected internal byte[] GetBarsArray(int bitCode, byte bitCount, int barCount, byte stopBarWidth)
        {
            byte[] array = new byte[stopBarWidth > 0 ? barCount + 1 : barCount];
            int num = array.Length - 1;
            if (stopBarWidth > 0)
            {
                array[num] = stopBarWidth;
                num--;
            }

            byte b = 0;
            // Trace for 6 (binary 0110), bitCount 4, barCount 3 and no stop bar: the runs found
            // from bit 0 upward are 1, 2 and 1, and they are filled in from the end, giving {1, 2,
            // 1}.
            int num2 = bitCode & 1;
            for (int i = 0; i < bitCount; i++)
            {
                int num3 = bitCode >> i & 1;
                if (num3 == num2)
                {
                    b++;
                }
                else
                {
                    array[num] = b;
                    num--;
                    b = 1;
                }

                num2 = num3;
            }

            // The final run is never followed by a change of bit, so the loop does not store it
            // and it is written here.
            array[num] = b;
            return array;
        }
    }
}
