/*
 * Describes one barcode character: its symbol, a numeric value that check-character code looks up,
 * and an array of element widths that Pdf1DBarcode.DrawChar walks as alternating bars and spaces.
 * GetWidth reports the character's width in narrow modules. The base version either sums the raw
 * widths or classes each element as narrow or wide, while SingleWidthBarcodeSymbolData ignores the
 * width values and counts elements instead.
 */
namespace Mivoza.Pdf.Pcl
{
    internal class BarcodeSymbolData
    {
        protected char symbol;
        protected int value;
        protected byte[] elements;

        internal BarcodeSymbolData()
        {
        }

        internal BarcodeSymbolData(char symbol, int value, byte[] elements)
        {
            this.symbol = symbol;
            this.value = value;
            this.elements = elements;
        }

        internal char Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                symbol = value;
            }
        }

        internal int Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        internal byte[] Elements
        {
            get
            {
                return elements;
            }
            set
            {
                elements = value;
            }
        }

        internal virtual double GetWidth(double wideRatio)
        {
            double width = 0;
            double narrowWidth = 1;

            if (elements != null)
            {
                // A ratio of 1 sums the raw values, so 1, 2, 1 gives 4. Any other ratio counts
                // elements above 1 as wideRatio and the rest as 1, so 1, 2, 1 at a ratio of 3
                // gives 5.
                if (wideRatio == 1)
                {
                    for (int b = 0; b < this.elements.Length; b++)
                    {
                        width += elements[b];
                    }
                }
                else
                {
                    for (int b = 0; b < this.elements.Length; b++)
                    {
                        if (elements[b] > 1)
                        {
                            width += wideRatio * narrowWidth;
                        }
                        else
                        {
                            width += narrowWidth;
                        }
                    }
                }
            }

            // Null elements give a width of 0.
            return width;
        }
    }

    internal class SingleWidthBarcodeSymbolData : BarcodeSymbolData
    {
        internal SingleWidthBarcodeSymbolData()
        {
        }

        internal SingleWidthBarcodeSymbolData(char symbol, int value, byte[] elements)
            : base(symbol, value, elements)
        {
        }

        internal override double GetWidth(double wideRatio)
        {
            double width = 0;

            if (elements != null)
            {
                // Counts each element as 1 plus 1 between each pair, so 4 elements give 7 whatever
                // their values.
                width = elements.Length * 2 - 1;
            }

            return width;
        }
    }
}
