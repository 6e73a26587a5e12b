using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Represents a number format used to display measurement information.
    /// </summary>
	public class PdfNumberFormat
	{
        /// <summary>
        /// Every property reads and writes this dictionary directly; nothing is cached.
        /// </summary>
        private PdfCosDictionary dictionary;

        /// <summary>
        /// Initializes new instance of the <see cref="PdfNumberFormat"/> class.
        /// </summary>
        public PdfNumberFormat()
        {
            dictionary = new PdfCosDictionaryContainer();
            dictionary[PdfNames.Type] = PdfNames.NumberFormat;
        }

        internal PdfNumberFormat(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return dictionary; }
        }

        /// <summary>
        /// Gets or sets a measurement unit label.
        /// </summary>
        public string MeasureUnit
        {
            // Returns null when U is absent.
            get { return dictionary.GetKeyValueAsString("/U", null); }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("MeasureUnit");
                }

                dictionary[PdfNames.U] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the value by which to multiply the user space units to get the number of units expressed in  <see cref="MeasureUnit"/>.
        /// </summary>
        public double ConversionFactor
        {
            // Returns 0 when C is absent.
            get { return dictionary.GetKeyValueAsNumber("/C", 0); }
            set
            {
                dictionary[PdfNames.C] = new PdfCosNumber(value); 
            }
        }

        /// <summary>
        /// Gets or sets the display mode for values expressed as fractions.
        /// </summary>
        public PdfFractionDisplay FractionDisplay
        {
            get
            {
                PdfFractionDisplay display = PdfFractionDisplay.Decimal;
                // A missing F reads as "/D", and any unknown name falls back to Decimal.
                string name = dictionary.GetKeyValueAsString("/F", "/D");

                switch (name)
                {
                    case "/F":
                        display = PdfFractionDisplay.Fraction;
                        break;
                    case "/R":
                        display = PdfFractionDisplay.Round;
                        break;
                    case "/T":
                        display = PdfFractionDisplay.Truncate;
                        break;
                }

                return display;
            }
            set
            {
                // Values outside the four cases are ignored and leave F unchanged.
                switch (value)
                {
                    case PdfFractionDisplay.Decimal:
                        dictionary[PdfNames.F] = PdfNames.D;
                        break;
                    case PdfFractionDisplay.Fraction:
                        dictionary[PdfNames.F] = PdfNames.F;
                        break;
                    case PdfFractionDisplay.Round:
                        dictionary[PdfNames.F] = PdfNames.R;
                        break;
                    case PdfFractionDisplay.Truncate:
                        dictionary[PdfNames.F] = PdfNames.T;
                        break;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the number of decimal places to show.
        /// </summary>
        public int Precision
        {
            // Precision and Denominator share the D entry, so setting one overwrites the other; -1
            // is returned when D is absent.
            get { return dictionary.GetKeyValueAsInteger("/D", -1); }
            set 
            {
                // Only multiples of 10 are accepted, so 0, 10 and 100 pass and 2 throws.
                if (value % 10 != 0)
                {
                    throw new System.ArgumentOutOfRangeException("Precision");
                }

                dictionary[PdfNames.D] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets rounds fractions to the nearest multiple of the denominator
        /// specified in this item.
        /// </summary>
        public int Denominator
        {
            get { return dictionary.GetKeyValueAsInteger("/D", -1); }
            set 
            {
                // Zero is rejected as a denominator; negative values pass.
                if (value == 0)
                {
                    throw new System.ArgumentOutOfRangeException("Denominator");
                }

                dictionary[PdfNames.D] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets whether the fraction should be reduced.
        /// </summary>
        public bool ReduceFraction
        {
            // FD is read as a boolean and defaults to false.
            get { return dictionary.GetKeyValueAsBool("/FD", false); }
            set { dictionary[PdfNames.FD] = value ? PdfCosBoolean.True : PdfCosBoolean.False; }
        }

        /// <summary>
        /// Gets or sets thousands separator.
        /// </summary>
        public string ThousandsSeparator
        {
            get { return dictionary.GetKeyValueAsString("/RT", null); }
            set
            {
                // Null removes RT instead of storing an empty string.
                if (value != null)
                {
                    dictionary[PdfNames.RT] = new PdfCosString(value);
                }
                else
                {
                    dictionary[PdfNames.RT] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets decimal separator.
        /// </summary>
        public string DecimalSeparator
        {
            get { return dictionary.GetKeyValueAsString("/RD", null); }
            set
            {
                if (value != null)
                {
                    dictionary[PdfNames.RD] = new PdfCosString(value);
                }
                else
                {
                    dictionary[PdfNames.RD] = null;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a prefix indicator that shall be prepended to labels. 
        /// </summary>
        public string Prefix
        {
            get { return dictionary.GetKeyValueAsString("/PS", null); }
            set
            {
                if (value != null)
                {
                    dictionary[PdfNames.PS] = new PdfCosString(value);
                }
                else
                {
                    dictionary[PdfNames.PS] = null;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a suffix indicator that shall be appended to labels.
        /// </summary>
        public string Suffix
        {
            get { return dictionary.GetKeyValueAsString("/SS", null); }
            set
            {
                if (value != null)
                {
                    dictionary[PdfNames.SS] = new PdfCosString(value);
                }
                else
                {
                    dictionary[PdfNames.SS] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether measurement unit should be displayed as a prefix.
        /// </summary>
        public bool DisplayMeasureUnitAsPrefix
        {
            // The setter writes the names P or S, and the getter reads O as a name; a missing O
            // reads as "/S".
            get { return dictionary.GetKeyValueAsString("/O", "/S") == "/P"; }
            set { dictionary[PdfNames.O] = value ? PdfNames.P : PdfNames.S; }
        }
	}
}
