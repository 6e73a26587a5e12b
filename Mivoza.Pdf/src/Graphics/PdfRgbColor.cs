using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents RGB (Red Green Blue) PDF graphics color.
    /// </summary>
    public class PdfRgbColor : PdfColor
    {
        private byte r;
        private byte g;
        private byte b;

        /// <summary>
        /// Initializes a new instance of the PdfRgbColor class.
        /// </summary>
        public PdfRgbColor()
            : base(new PdfRgbColorSpace())
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfRgbColor class.
        /// </summary>
        /// <param name="r">Red color value.</param>
        /// <param name="g">Green color value.</param>
        /// <param name="b">Blue color value.</param>
        public PdfRgbColor(byte r, byte g, byte b)
            :this()
        {
            // The base color space is already set by the parameterless constructor chained above.
            this.r = r;
            this.g = g;
            this.b = b;
        }

        /// <summary>
        /// Gets or sets red color value.
        /// </summary>
        public byte R
        {
            get
            {
                return r;
            }
            set
            {
                r = value;
            }
        }

        /// <summary>
        /// Gets or sets green color value.
        /// </summary>
        public byte G
        {
            get
            {
                return g;
            }
            set
            {
                g = value;
            }
        }

        /// <summary>
        /// Gets or sets blue color value.
        /// </summary>
        public byte B
        {
            get
            {
                return b;
            }
            set
            {
                b = value;
            }
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // A non-null object of any other type, including another PdfColor subclass, compares
            // unequal.
            PdfRgbColor rgbColor = obj as PdfRgbColor;

            if (rgbColor == null)
            {
                return false;
            }

            // Only the three channel values are compared; the color space is not part of equality.
            return rgbColor.R == r && rgbColor.G == g && rgbColor.B == b;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current System.Object.</returns>
        public override int GetHashCode()
        {
            return (r << 16 + g << 8 + b).GetHashCode();
        }

        /// <summary>
        /// Creates a new PdfRgbColor that is copy of current PdfRgbColor.
        /// </summary>
        /// <returns>New PdfColor instance.</returns>
        public override PdfColor Copy()
        {
            // Builds a separate instance, so later changes to R, G or B on either color do not
            // reach the other.
            PdfRgbColor pdfRgbColor = new PdfRgbColor(R, G, B);
            return (PdfColor)pdfRgbColor;
        }

        /// <summary>
        /// Converts current PdfColor to PdfRgbColor representation.
        /// </summary>
        /// <returns>PdfRgbColor.</returns>
        public override PdfRgbColor ToRgbColor()
        {
            // Returns this instance rather than a copy, so setting R, G or B on the result changes
            // this color.
            return this;
        }

        /// <summary>
        /// Writes three entries starting at offset, so the array needs at least offset + 3 slots.
        /// Each byte is scaled into 0..1, e.g. 255 gives 1.0 and 128 gives about 0.502. The return
        /// value is how many entries were written.
        /// </summary>
        internal override int GetComponents(double[] components, int offset)
        {
            components[offset] = r / 255.0;
            components[offset + 1] = g / 255.0;
            components[offset + 2] = b / 255.0;

            // Must match ColorComponentCount of PdfRgbColorSpace, which is also 3.
            return 3;
        }

        #region Named colors

        /// <summary>
        /// Gets AliceBlue PDF color.
        /// </summary>
        public static PdfRgbColor AliceBlue
        {
            get
            {
                // Every named color getter builds a new instance on each access, so callers may
                // change the result without touching the value other callers receive.
                return new PdfRgbColor((byte)240, (byte)248, (byte)255);
            }
        }

        /// <summary>
        /// Gets AntiqueWhite PDF color.
        /// </summary>
        public static PdfRgbColor AntiqueWhite
        {
            get
            {
                return new PdfRgbColor((byte)250, (byte)235, (byte)215);
            }
        }

        /// <summary>
        /// Gets Aqua PDF color.
        /// </summary>
        public static PdfRgbColor Aqua
        {
            get
            {
                // Holds the same channel values as Cyan, so the two compare equal through Equals.
                return new PdfRgbColor((byte)0, (byte)255, (byte)255);
            }
        }

        /// <summary>
        /// Gets Aquamarine PDF color.
        /// </summary>
        public static PdfRgbColor Aquamarine
        {
            get
            {
                return new PdfRgbColor((byte)127, (byte)255, (byte)212);
            }
        }

        /// <summary>
        /// Gets Azure PDF color.
        /// </summary>
        public static PdfRgbColor Azure
        {
            get
            {
                return new PdfRgbColor((byte)240, (byte)255, (byte)255);
            }
        }

        /// <summary>
        /// Gets Beige PDF color.
        /// </summary>
        public static PdfRgbColor Beige
        {
            get
            {
                return new PdfRgbColor((byte)245, (byte)245, (byte)220);
            }
        }

        /// <summary>
        /// Gets Bisque PDF color.
        /// </summary>
        public static PdfRgbColor Bisque
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)228, (byte)196);
            }
        }

        /// <summary>
        /// Gets Black PDF color.
        /// </summary>
        public static PdfRgbColor Black
        {
            get
            {
                // All channels 0; in the 0..1 form written by GetComponents this is 0, 0, 0.
                return new PdfRgbColor((byte)0, (byte)0, (byte)0);
            }
        }

        /// <summary>
        /// Gets BlanchedAlmond PDF color.
        /// </summary>
        public static PdfRgbColor BlanchedAlmond
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)235, (byte)205);
            }
        }

        /// <summary>
        /// Gets Blue PDF color.
        /// </summary>
        public static PdfRgbColor Blue
        {
            get
            {
                // Converts to 0, 0, 1 in the 0..1 form.
                return new PdfRgbColor((byte)0, (byte)0, (byte)255);
            }
        }

        /// <summary>
        /// Gets BlueViolet PDF color.
        /// </summary>
        public static PdfRgbColor BlueViolet
        {
            get
            {
                return new PdfRgbColor((byte)138, (byte)43, (byte)226);
            }
        }

        /// <summary>
        /// Gets Brown PDF color.
        /// </summary>
        public static PdfRgbColor Brown
        {
            get
            {
                return new PdfRgbColor((byte)165, (byte)42, (byte)42);
            }
        }

        /// <summary>
        /// Gets BurlyWood PDF color.
        /// </summary>
        public static PdfRgbColor BurlyWood
        {
            get
            {
                return new PdfRgbColor((byte)222, (byte)184, (byte)135);
            }
        }

        /// <summary>
        /// Gets CadetBlue PDF color.
        /// </summary>
        public static PdfRgbColor CadetBlue
        {
            get
            {
                return new PdfRgbColor((byte)95, (byte)158, (byte)160);
            }
        }

        /// <summary>
        /// Gets Chartreuse PDF color.
        /// </summary>
        public static PdfRgbColor Chartreuse
        {
            get
            {
                return new PdfRgbColor((byte)127, (byte)255, (byte)0);
            }
        }

        /// <summary>
        /// Gets Chocolate PDF color.
        /// </summary>
        public static PdfRgbColor Chocolate
        {
            get
            {
                return new PdfRgbColor((byte)210, (byte)105, (byte)30);
            }
        }

        /// <summary>
        /// Gets Coral PDF color.
        /// </summary>
        public static PdfRgbColor Coral
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)127, (byte)80);
            }
        }

        /// <summary>
        /// Gets CornflowerBlue PDF color.
        /// </summary>
        public static PdfRgbColor CornflowerBlue
        {
            get
            {
                return new PdfRgbColor((byte)100, (byte)149, (byte)237);
            }
        }

        /// <summary>
        /// Gets Cornsilk PDF color.
        /// </summary>
        public static PdfRgbColor Cornsilk
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)248, (byte)220);
            }
        }

        /// <summary>
        /// Gets Crimson PDF color.
        /// </summary>
        public static PdfRgbColor Crimson
        {
            get
            {
                return new PdfRgbColor((byte)220, (byte)20, (byte)60);
            }
        }

        /// <summary>
        /// Gets Cyan PDF color.
        /// </summary>
        public static PdfRgbColor Cyan
        {
            get
            {
                // Holds the same channel values as Aqua, so the two compare equal through Equals.
                return new PdfRgbColor((byte)0, (byte)255, (byte)255);
            }
        }

        /// <summary>
        /// Gets DarkBlue PDF color.
        /// </summary>
        public static PdfRgbColor DarkBlue
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)0, (byte)139);
            }
        }

        /// <summary>
        /// Gets DarkCyan PDF color.
        /// </summary>
        public static PdfRgbColor DarkCyan
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)139, (byte)139);
            }
        }

        /// <summary>
        /// Gets DarkGoldenrod PDF color.
        /// </summary>
        public static PdfRgbColor DarkGoldenrod
        {
            get
            {
                return new PdfRgbColor((byte)184, (byte)134, (byte)11);
            }
        }

        /// <summary>
        /// Gets DarkGray PDF color.
        /// </summary>
        public static PdfRgbColor DarkGray
        {
            get
            {
                return new PdfRgbColor((byte)169, (byte)169, (byte)169);
            }
        }

        /// <summary>
        /// Gets DarkGreen PDF color.
        /// </summary>
        public static PdfRgbColor DarkGreen
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)100, (byte)0);
            }
        }

        /// <summary>
        /// Gets DarkKhaki PDF color.
        /// </summary>
        public static PdfRgbColor DarkKhaki
        {
            get
            {
                return new PdfRgbColor((byte)189, (byte)183, (byte)107);
            }
        }

        /// <summary>
        /// Gets DarkMagenta PDF color.
        /// </summary>
        public static PdfRgbColor DarkMagenta
        {
            get
            {
                return new PdfRgbColor((byte)139, (byte)0, (byte)139);
            }
        }

        /// <summary>
        /// Gets DarkOliveGreen PDF color.
        /// </summary>
        public static PdfRgbColor DarkOliveGreen
        {
            get
            {
                return new PdfRgbColor((byte)85, (byte)107, (byte)47);
            }
        }

        /// <summary>
        /// Gets DarkOrange PDF color.
        /// </summary>
        public static PdfRgbColor DarkOrange
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)140, (byte)0);
            }
        }

        /// <summary>
        /// Gets DarkOrchid PDF color.
        /// </summary>
        public static PdfRgbColor DarkOrchid
        {
            get
            {
                return new PdfRgbColor((byte)153, (byte)50, (byte)204);
            }
        }

        /// <summary>
        /// Gets DarkRed PDF color.
        /// </summary>
        public static PdfRgbColor DarkRed
        {
            get
            {
                return new PdfRgbColor((byte)139, (byte)0, (byte)0);
            }
        }

        /// <summary>
        /// Gets DarkSalmon PDF color.
        /// </summary>
        public static PdfRgbColor DarkSalmon
        {
            get
            {
                return new PdfRgbColor((byte)233, (byte)150, (byte)122);
            }
        }

        /// <summary>
        /// Gets DarkSeaGreen PDF color.
        /// </summary>
        public static PdfRgbColor DarkSeaGreen
        {
            get
            {
                return new PdfRgbColor((byte)143, (byte)188, (byte)139);
            }
        }

        /// <summary>
        /// Gets DarkSlateBlue PDF color.
        /// </summary>
        public static PdfRgbColor DarkSlateBlue
        {
            get
            {
                return new PdfRgbColor((byte)72, (byte)61, (byte)139);
            }
        }

        /// <summary>
        /// Gets DarkSlateGray PDF color.
        /// </summary>
        public static PdfRgbColor DarkSlateGray
        {
            get
            {
                return new PdfRgbColor((byte)47, (byte)79, (byte)79);
            }
        }

        /// <summary>
        /// Gets DarkTurquoise PDF color.
        /// </summary>
        public static PdfRgbColor DarkTurquoise
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)206, (byte)209);
            }
        }

        /// <summary>
        /// Gets DarkViolet PDF color.
        /// </summary>
        public static PdfRgbColor DarkViolet
        {
            get
            {
                return new PdfRgbColor((byte)148, (byte)0, (byte)211);
            }
        }

        /// <summary>
        /// Gets DeepPink PDF color.
        /// </summary>
        public static PdfRgbColor DeepPink
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)20, (byte)147);
            }
        }

        /// <summary>
        /// Gets DeepSkyBlue PDF color.
        /// </summary>
        public static PdfRgbColor DeepSkyBlue
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)191, (byte)255);
            }
        }

        /// <summary>
        /// Gets DimGray PDF color.
        /// </summary>
        public static PdfRgbColor DimGray
        {
            get
            {
                return new PdfRgbColor((byte)105, (byte)105, (byte)105);
            }
        }

        /// <summary>
        /// Gets DodgerBlue PDF color.
        /// </summary>
        public static PdfRgbColor DodgerBlue
        {
            get
            {
                return new PdfRgbColor((byte)30, (byte)144, (byte)255);
            }
        }

        /// <summary>
        /// Gets Firebrick PDF color.
        /// </summary>
        public static PdfRgbColor Firebrick
        {
            get
            {
                return new PdfRgbColor((byte)178, (byte)34, (byte)34);
            }
        }

        /// <summary>
        /// Gets FloralWhite PDF color.
        /// </summary>
        public static PdfRgbColor FloralWhite
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)250, (byte)240);
            }
        }

        /// <summary>
        /// Gets ForestGreen PDF color.
        /// </summary>
        public static PdfRgbColor ForestGreen
        {
            get
            {
                return new PdfRgbColor((byte)34, (byte)139, (byte)34);
            }
        }

        /// <summary>
        /// Gets Fuchsia PDF color.
        /// </summary>
        public static PdfRgbColor Fuchsia
        {
            get
            {
                // Holds the same channel values as Magenta, so the two compare equal through
                // Equals.
                return new PdfRgbColor((byte)255, (byte)0, (byte)255);
            }
        }

        /// <summary>
        /// Gets Gainsboro PDF color.
        /// </summary>
        public static PdfRgbColor Gainsboro
        {
            get
            {
                return new PdfRgbColor((byte)220, (byte)220, (byte)220);
            }
        }

        /// <summary>
        /// Gets GhostWhite PDF color.
        /// </summary>
        public static PdfRgbColor GhostWhite
        {
            get
            {
                return new PdfRgbColor((byte)248, (byte)248, (byte)255);
            }
        }

        /// <summary>
        /// Gets Gold PDF color.
        /// </summary>
        public static PdfRgbColor Gold
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)215, (byte)0);
            }
        }

        /// <summary>
        /// Gets Goldenrod PDF color.
        /// </summary>
        public static PdfRgbColor Goldenrod
        {
            get
            {
                return new PdfRgbColor((byte)218, (byte)165, (byte)32);
            }
        }

        /// <summary>
        /// Gets Gray PDF color.
        /// </summary>
        public static PdfRgbColor Gray
        {
            get
            {
                // 128 per channel is about 0.502 in the 0..1 form, not exactly 0.5.
                return new PdfRgbColor((byte)128, (byte)128, (byte)128);
            }
        }

        /// <summary>
        /// Gets Green PDF color.
        /// </summary>
        public static PdfRgbColor Green
        {
            get
            {
                // Green uses 128 for its green channel, while Lime uses the full 255.
                return new PdfRgbColor((byte)0, (byte)128, (byte)0);
            }
        }

        /// <summary>
        /// Gets GreenYellow PDF color.
        /// </summary>
        public static PdfRgbColor GreenYellow
        {
            get
            {
                return new PdfRgbColor((byte)173, (byte)255, (byte)47);
            }
        }

        /// <summary>
        /// Gets Honeydew PDF color.
        /// </summary>
        public static PdfRgbColor Honeydew
        {
            get
            {
                return new PdfRgbColor((byte)240, (byte)255, (byte)240);
            }
        }

        /// <summary>
        /// Gets HotPink PDF color.
        /// </summary>
        public static PdfRgbColor HotPink
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)105, (byte)180);
            }
        }

        /// <summary>
        /// Gets IndianRed PDF color.
        /// </summary>
        public static PdfRgbColor IndianRed
        {
            get
            {
                return new PdfRgbColor((byte)205, (byte)92, (byte)92);
            }
        }

        /// <summary>
        /// Gets Indigo PDF color.
        /// </summary>
        public static PdfRgbColor Indigo
        {
            get
            {
                return new PdfRgbColor((byte)75, (byte)0, (byte)130);
            }
        }

        /// <summary>
        /// Gets Ivory PDF color.
        /// </summary>
        public static PdfRgbColor Ivory
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)255, (byte)240);
            }
        }

        /// <summary>
        /// Gets Khaki PDF color.
        /// </summary>
        public static PdfRgbColor Khaki
        {
            get
            {
                return new PdfRgbColor((byte)240, (byte)230, (byte)140);
            }
        }

        /// <summary>
        /// Gets Lavender PDF color.
        /// </summary>
        public static PdfRgbColor Lavender
        {
            get
            {
                return new PdfRgbColor((byte)230, (byte)230, (byte)250);
            }
        }

        /// <summary>
        /// Gets LavenderBlush PDF color.
        /// </summary>
        public static PdfRgbColor LavenderBlush
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)240, (byte)245);
            }
        }

        /// <summary>
        /// Gets LawnGreen PDF color.
        /// </summary>
        public static PdfRgbColor LawnGreen
        {
            get
            {
                return new PdfRgbColor((byte)124, (byte)252, (byte)0);
            }
        }

        /// <summary>
        /// Gets LemonChiffon PDF color.
        /// </summary>
        public static PdfRgbColor LemonChiffon
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)250, (byte)205);
            }
        }

        /// <summary>
        /// Gets LightBlue PDF color.
        /// </summary>
        public static PdfRgbColor LightBlue
        {
            get
            {
                return new PdfRgbColor((byte)173, (byte)216, (byte)230);
            }
        }

        /// <summary>
        /// Gets LightCoral PDF color.
        /// </summary>
        public static PdfRgbColor LightCoral
        {
            get
            {
                return new PdfRgbColor((byte)240, (byte)128, (byte)128);
            }
        }

        /// <summary>
        /// Gets LightCyan PDF color.
        /// </summary>
        public static PdfRgbColor LightCyan
        {
            get
            {
                return new PdfRgbColor((byte)224, (byte)255, (byte)255);
            }
        }

        /// <summary>
        /// Gets LightGoldenrodYellow PDF color.
        /// </summary>
        public static PdfRgbColor LightGoldenrodYellow
        {
            get
            {
                return new PdfRgbColor((byte)250, (byte)250, (byte)210);
            }
        }

        /// <summary>
        /// Gets LightGreen PDF color.
        /// </summary>
        public static PdfRgbColor LightGreen
        {
            get
            {
                return new PdfRgbColor((byte)144, (byte)238, (byte)144);
            }
        }

        /// <summary>
        /// Gets LightGray PDF color.
        /// </summary>
        public static PdfRgbColor LightGray
        {
            get
            {
                return new PdfRgbColor((byte)211, (byte)211, (byte)211);
            }
        }

        /// <summary>
        /// Gets LightPink PDF color.
        /// </summary>
        public static PdfRgbColor LightPink
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)182, (byte)193);
            }
        }

        /// <summary>
        /// Gets LightSalmon PDF color.
        /// </summary>
        public static PdfRgbColor LightSalmon
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)160, (byte)122);
            }
        }

        /// <summary>
        /// Gets LightSeaGreen PDF color.
        /// </summary>
        public static PdfRgbColor LightSeaGreen
        {
            get
            {
                return new PdfRgbColor((byte)32, (byte)178, (byte)170);
            }
        }

        /// <summary>
        /// Gets LightSkyBlue PDF color.
        /// </summary>
        public static PdfRgbColor LightSkyBlue
        {
            get
            {
                return new PdfRgbColor((byte)135, (byte)206, (byte)250);
            }
        }

        /// <summary>
        /// Gets LightSlateGray PDF color.
        /// </summary>
        public static PdfRgbColor LightSlateGray
        {
            get
            {
                return new PdfRgbColor((byte)119, (byte)136, (byte)153);
            }
        }

        /// <summary>
        /// Gets LightSteelBlue PDF color.
        /// </summary>
        public static PdfRgbColor LightSteelBlue
        {
            get
            {
                return new PdfRgbColor((byte)176, (byte)196, (byte)222);
            }
        }

        /// <summary>
        /// Gets LightYellow PDF color.
        /// </summary>
        public static PdfRgbColor LightYellow
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)255, (byte)224);
            }
        }

        /// <summary>
        /// Gets Lime PDF color.
        /// </summary>
        public static PdfRgbColor Lime
        {
            get
            {
                // Full green channel, 255; the Green property uses only 128.
                return new PdfRgbColor((byte)0, (byte)255, (byte)0);
            }
        }

        /// <summary>
        /// Gets LimeGreen PDF color.
        /// </summary>
        public static PdfRgbColor LimeGreen
        {
            get
            {
                return new PdfRgbColor((byte)50, (byte)205, (byte)50);
            }
        }

        /// <summary>
        /// Gets Linen PDF color.
        /// </summary>
        public static PdfRgbColor Linen
        {
            get
            {
                return new PdfRgbColor((byte)250, (byte)240, (byte)230);
            }
        }

        /// <summary>
        /// Gets Magenta PDF color.
        /// </summary>
        public static PdfRgbColor Magenta
        {
            get
            {
                // Holds the same channel values as Fuchsia, so the two compare equal through
                // Equals.
                return new PdfRgbColor((byte)255, (byte)0, (byte)255);
            }
        }

        /// <summary>
        /// Gets Maroon PDF color.
        /// </summary>
        public static PdfRgbColor Maroon
        {
            get
            {
                return new PdfRgbColor((byte)128, (byte)0, (byte)0);
            }
        }

        /// <summary>
        /// Gets MediumAquamarine PDF color.
        /// </summary>
        public static PdfRgbColor MediumAquamarine
        {
            get
            {
                return new PdfRgbColor((byte)102, (byte)205, (byte)170);
            }
        }

        /// <summary>
        /// Gets MediumBlue PDF color.
        /// </summary>
        public static PdfRgbColor MediumBlue
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)0, (byte)205);
            }
        }

        /// <summary>
        /// Gets MediumOrchid PDF color.
        /// </summary>
        public static PdfRgbColor MediumOrchid
        {
            get
            {
                return new PdfRgbColor((byte)186, (byte)85, (byte)211);
            }
        }

        /// <summary>
        /// Gets MediumPurple PDF color.
        /// </summary>
        public static PdfRgbColor MediumPurple
        {
            get
            {
                return new PdfRgbColor((byte)147, (byte)112, (byte)219);
            }
        }

        /// <summary>
        /// Gets MediumSeaGreen PDF color.
        /// </summary>
        public static PdfRgbColor MediumSeaGreen
        {
            get
            {
                return new PdfRgbColor((byte)60, (byte)179, (byte)113);
            }
        }

        /// <summary>
        /// Gets MediumSlateBlue PDF color.
        /// </summary>
        public static PdfRgbColor MediumSlateBlue
        {
            get
            {
                return new PdfRgbColor((byte)123, (byte)104, (byte)238);
            }
        }

        /// <summary>
        /// Gets MediumSpringGreen PDF color.
        /// </summary>
        public static PdfRgbColor MediumSpringGreen
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)250, (byte)154);
            }
        }

        /// <summary>
        /// Gets MediumTurquoise PDF color.
        /// </summary>
        public static PdfRgbColor MediumTurquoise
        {
            get
            {
                return new PdfRgbColor((byte)72, (byte)209, (byte)204);
            }
        }

        /// <summary>
        /// Gets MediumVioletRed PDF color.
        /// </summary>
        public static PdfRgbColor MediumVioletRed
        {
            get
            {
                return new PdfRgbColor((byte)199, (byte)21, (byte)133);
            }
        }

        /// <summary>
        /// Gets MidnightBlue PDF color.
        /// </summary>
        public static PdfRgbColor MidnightBlue
        {
            get
            {
                return new PdfRgbColor((byte)25, (byte)25, (byte)112);
            }
        }

        /// <summary>
        /// Gets MintCream PDF color.
        /// </summary>
        public static PdfRgbColor MintCream
        {
            get
            {
                return new PdfRgbColor((byte)245, (byte)255, (byte)250);
            }
        }

        /// <summary>
        /// Gets MistyRose PDF color.
        /// </summary>
        public static PdfRgbColor MistyRose
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)228, (byte)225);
            }
        }

        /// <summary>
        /// Gets Moccasin PDF color.
        /// </summary>
        public static PdfRgbColor Moccasin
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)228, (byte)181);
            }
        }

        /// <summary>
        /// Gets NavajoWhite PDF color.
        /// </summary>
        public static PdfRgbColor NavajoWhite
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)222, (byte)173);
            }
        }

        /// <summary>
        /// Gets Navy PDF color.
        /// </summary>
        public static PdfRgbColor Navy
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)0, (byte)128);
            }
        }

        /// <summary>
        /// Gets OldLace PDF color.
        /// </summary>
        public static PdfRgbColor OldLace
        {
            get
            {
                return new PdfRgbColor((byte)253, (byte)245, (byte)230);
            }
        }

        /// <summary>
        /// Gets Olive PDF color.
        /// </summary>
        public static PdfRgbColor Olive
        {
            get
            {
                return new PdfRgbColor((byte)128, (byte)128, (byte)0);
            }
        }

        /// <summary>
        /// Gets OliveDrab PDF color.
        /// </summary>
        public static PdfRgbColor OliveDrab
        {
            get
            {
                return new PdfRgbColor((byte)107, (byte)142, (byte)35);
            }
        }

        /// <summary>
        /// Gets Orange PDF color.
        /// </summary>
        public static PdfRgbColor Orange
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)165, (byte)0);
            }
        }

        /// <summary>
        /// Gets OrangeRed PDF color.
        /// </summary>
        public static PdfRgbColor OrangeRed
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)69, (byte)0);
            }
        }

        /// <summary>
        /// Gets Orchid PDF color.
        /// </summary>
        public static PdfRgbColor Orchid
        {
            get
            {
                return new PdfRgbColor((byte)218, (byte)112, (byte)214);
            }
        }

        /// <summary>
        /// Gets PaleGoldenrod PDF color.
        /// </summary>
        public static PdfRgbColor PaleGoldenrod
        {
            get
            {
                return new PdfRgbColor((byte)238, (byte)232, (byte)170);
            }
        }

        /// <summary>
        /// Gets PaleGreen PDF color.
        /// </summary>
        public static PdfRgbColor PaleGreen
        {
            get
            {
                return new PdfRgbColor((byte)152, (byte)251, (byte)152);
            }
        }

        /// <summary>
        /// Gets PaleTurquoise PDF color.
        /// </summary>
        public static PdfRgbColor PaleTurquoise
        {
            get
            {
                return new PdfRgbColor((byte)175, (byte)238, (byte)238);
            }
        }

        /// <summary>
        /// Gets PaleVioletRed PDF color.
        /// </summary>
        public static PdfRgbColor PaleVioletRed
        {
            get
            {
                return new PdfRgbColor((byte)219, (byte)112, (byte)147);
            }
        }

        /// <summary>
        /// Gets PapayaWhip PDF color.
        /// </summary>
        public static PdfRgbColor PapayaWhip
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)239, (byte)213);
            }
        }

        /// <summary>
        /// Gets PeachPuff PDF color.
        /// </summary>
        public static PdfRgbColor PeachPuff
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)218, (byte)185);
            }
        }

        /// <summary>
        /// Gets Peru PDF color.
        /// </summary>
        public static PdfRgbColor Peru
        {
            get
            {
                return new PdfRgbColor((byte)205, (byte)133, (byte)63);
            }
        }

        /// <summary>
        /// Gets Pink PDF color.
        /// </summary>
        public static PdfRgbColor Pink
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)192, (byte)203);
            }
        }

        /// <summary>
        /// Gets Plum PDF color.
        /// </summary>
        public static PdfRgbColor Plum
        {
            get
            {
                return new PdfRgbColor((byte)221, (byte)160, (byte)221);
            }
        }

        /// <summary>
        /// Gets PowderBlue PDF color.
        /// </summary>
        public static PdfRgbColor PowderBlue
        {
            get
            {
                return new PdfRgbColor((byte)176, (byte)224, (byte)230);
            }
        }

        /// <summary>
        /// Gets Purple PDF color.
        /// </summary>
        public static PdfRgbColor Purple
        {
            get
            {
                return new PdfRgbColor((byte)128, (byte)0, (byte)128);
            }
        }

        /// <summary>
        /// Gets Red PDF color.
        /// </summary>
        public static PdfRgbColor Red
        {
            get
            {
                // Converts to 1, 0, 0 in the 0..1 form.
                return new PdfRgbColor((byte)255, (byte)0, (byte)0);
            }
        }

        /// <summary>
        /// Gets RosyBrown PDF color.
        /// </summary>
        public static PdfRgbColor RosyBrown
        {
            get
            {
                return new PdfRgbColor((byte)188, (byte)143, (byte)143);
            }
        }

        /// <summary>
        /// Gets RoyalBlue PDF color.
        /// </summary>
        public static PdfRgbColor RoyalBlue
        {
            get
            {
                return new PdfRgbColor((byte)65, (byte)105, (byte)225);
            }
        }

        /// <summary>
        /// Gets SaddleBrown PDF color.
        /// </summary>
        public static PdfRgbColor SaddleBrown
        {
            get
            {
                return new PdfRgbColor((byte)139, (byte)69, (byte)19);
            }
        }

        /// <summary>
        /// Gets Salmon PDF color.
        /// </summary>
        public static PdfRgbColor Salmon
        {
            get
            {
                return new PdfRgbColor((byte)250, (byte)128, (byte)114);
            }
        }

        /// <summary>
        /// Gets SandyBrown PDF color.
        /// </summary>
        public static PdfRgbColor SandyBrown
        {
            get
            {
                return new PdfRgbColor((byte)244, (byte)164, (byte)96);
            }
        }

        /// <summary>
        /// Gets SeaGreen PDF color.
        /// </summary>
        public static PdfRgbColor SeaGreen
        {
            get
            {
                return new PdfRgbColor((byte)46, (byte)139, (byte)87);
            }
        }

        /// <summary>
        /// Gets SeaShell PDF color.
        /// </summary>
        public static PdfRgbColor SeaShell
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)245, (byte)238);
            }
        }

        /// <summary>
        /// Gets Sienna PDF color.
        /// </summary>
        public static PdfRgbColor Sienna
        {
            get
            {
                return new PdfRgbColor((byte)160, (byte)82, (byte)45);
            }
        }

        /// <summary>
        /// Gets Silver PDF color.
        /// </summary>
        public static PdfRgbColor Silver
        {
            get
            {
                return new PdfRgbColor((byte)192, (byte)192, (byte)192);
            }
        }

        /// <summary>
        /// Gets SkyBlue PDF color.
        /// </summary>
        public static PdfRgbColor SkyBlue
        {
            get
            {
                return new PdfRgbColor((byte)135, (byte)206, (byte)235);
            }
        }

        /// <summary>
        /// Gets SlateBlue PDF color.
        /// </summary>
        public static PdfRgbColor SlateBlue
        {
            get
            {
                return new PdfRgbColor((byte)106, (byte)90, (byte)205);
            }
        }

        /// <summary>
        /// Gets SlateGray PDF color.
        /// </summary>
        public static PdfRgbColor SlateGray
        {
            get
            {
                return new PdfRgbColor((byte)112, (byte)128, (byte)144);
            }
        }

        /// <summary>
        /// Gets Snow PDF color.
        /// </summary>
        public static PdfRgbColor Snow
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)250, (byte)250);
            }
        }

        /// <summary>
        /// Gets SpringGreen PDF color.
        /// </summary>
        public static PdfRgbColor SpringGreen
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)255, (byte)127);
            }
        }

        /// <summary>
        /// Gets SteelBlue PDF color.
        /// </summary>
        public static PdfRgbColor SteelBlue
        {
            get
            {
                return new PdfRgbColor((byte)70, (byte)130, (byte)180);
            }
        }

        /// <summary>
        /// Gets Tan PDF color.
        /// </summary>
        public static PdfRgbColor Tan
        {
            get
            {
                return new PdfRgbColor((byte)210, (byte)180, (byte)140);
            }
        }

        /// <summary>
        /// Gets Teal PDF color.
        /// </summary>
        public static PdfRgbColor Teal
        {
            get
            {
                return new PdfRgbColor((byte)0, (byte)128, (byte)128);
            }
        }

        /// <summary>
        /// Gets Thistle PDF color.
        /// </summary>
        public static PdfRgbColor Thistle
        {
            get
            {
                return new PdfRgbColor((byte)216, (byte)191, (byte)216);
            }
        }

        /// <summary>
        /// Gets Tomato PDF color.
        /// </summary>
        public static PdfRgbColor Tomato
        {
            get
            {
                return new PdfRgbColor((byte)255, (byte)99, (byte)71);
            }
        }

        /// <summary>
        /// Gets Turquoise PDF color.
        /// </summary>
        public static PdfRgbColor Turquoise
        {
            get
            {
                return new PdfRgbColor((byte)64, (byte)224, (byte)208);
            }
        }

        /// <summary>
        /// Gets Violet PDF color.
        /// </summary>
        public static PdfRgbColor Violet
        {
            get
            {
                return new PdfRgbColor((byte)238, (byte)130, (byte)238);
            }
        }

        /// <summary>
        /// Gets Wheat PDF color.
        /// </summary>
        public static PdfRgbColor Wheat
        {
            get
            {
                return new PdfRgbColor((byte)245, (byte)222, (byte)179);
            }
        }

        /// <summary>
        /// Gets White PDF color.
        /// </summary>
        public static PdfRgbColor White
        {
            get
            {
                // Converts to 1, 1, 1 in the 0..1 form.
                return new PdfRgbColor((byte)255, (byte)255, (byte)255);
            }
        }

        /// <summary>
        /// Gets WhiteSmoke PDF color.
        /// </summary>
        public static PdfRgbColor WhiteSmoke
        {
            get
            {
                return new PdfRgbColor((byte)245, (byte)245, (byte)245);
            }
        }

        /// <summary>
        /// Gets Yellow PDF color.
        /// </summary>
        public static PdfRgbColor Yellow
        {
            get
            {
                // Converts to 1, 1, 0 in the 0..1 form.
                return new PdfRgbColor((byte)255, (byte)255, (byte)0);
            }
        }

        /// <summary>
        /// Gets YellowGreen PDF color.
        /// </summary>
        public static PdfRgbColor YellowGreen
        {
            get
            {
                return new PdfRgbColor((byte)154, (byte)205, (byte)50);
            }
        }

        #endregion
    }
}
