/*
 * Implements a PDF type 2 exponential interpolation function stored in a COS dictionary under C0,
 * C1 and N. Calculate clamps the first input to the Domain, raises it to the exponent, and blends
 * each output between its C0 and C1 entries. It then clamps each output to its Range pair. Missing
 * C0, C1 or Range arrays are filled with zeros or [0, 1] pairs sized by OutputCount. OutputCount
 * comes from Range, then C0, then C1, and is otherwise 1.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

//<exclude>
namespace Mivoza.Pdf.PdfFunctions
//</exclude>
{
    /// <summary>
    /// Represents an exponential interpolation function. 
    /// Interpolating polynomial of degree 1.
    /// </summary>
    public class PdfExponentialFunction : PdfFunction
    {
        /// <summary>
        /// This wraps an existing dictionary without writing FunctionType.
        /// </summary>
        internal PdfExponentialFunction(PdfCosDictionary functionDictionary)
            : base(functionDictionary)
        {
        }

		public PdfExponentialFunction() : base()
        {
            this.CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(2);
        }

		/// <summary>
		/// The defaults give one input over [0, 1], four outputs each limited to [0, 1], exponent 1
		/// and C0 of zeros. C1 is left unset, so Calculate treats it as zeros.
		/// </summary>
		internal PdfExponentialFunction(bool useDefaults) : this()
		{
			this.Domain = new double[]{0, 1};

			this.Range = new double[]{0, 1, 0, 1, 0, 1, 0, 1};

			this.Exponent = 1;
			this.C0 = new double[]{0, 0, 0, 0};

			this.CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(2);
		}

        /// <summary>
        /// Initializes new instance of PdfExponentialFunction class.
        /// </summary>
        /// <param name="c0">Array of C0 values.</param> 
        /// <param name="c1">Array of C1 values.</param> 
        /// <param name="exponent">Exponent.</param> 
        public PdfExponentialFunction(double[] c0, double[] c1, int exponent)
        {
            // A null c0 or c1 goes through the setter, which stores null under that key. The
            // getter then reports null.
            this.C0 = c0;
            this.C1 = c1;
            this.Exponent = exponent;
            this.CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(2);
        }

        #region Properties

        /// <summary>
        /// Get or sets C0 value.
        /// </summary>
        public double[] C0
        {
            get
            {
                double[] c0 = null;

                PdfCosArray c0Array = this.CosDictionary[PdfNames.C0] as PdfCosArray;

                if (c0Array != null)
                {
                    c0 = c0Array.ToDoubleArray();
                }

                return c0;
            }

            set
            {
                if (value != null)
                {
                    this.CosDictionary[PdfNames.C0] = new PdfCosArray(value);
                }
                else
                {
                    this.CosDictionary[PdfNames.C0] = null;
                }
            }
        }

        /// <summary>
        /// Get or sets C1 value.
        /// </summary>
        public double[] C1
        {
            get
            {
                double[] c1 = null;

                PdfCosArray c1Array = this.CosDictionary[PdfNames.C1] as PdfCosArray;

                if (c1Array != null)
                {
                    c1 = c1Array.ToDoubleArray();
                }

                return c1;
            }

            set
            {
                if (value != null)
                {
                    this.CosDictionary[PdfNames.C1] = new PdfCosArray(value);
                }
                else
                {
                    this.CosDictionary[PdfNames.C1] = null;
                }
            }
        }

        /// <summary>
        /// Get or sets exponent.
        /// </summary>
        public double Exponent
        {
            get
            {
                // The exponent defaults to 0 when N is absent. Because Math.Pow(x, 0) is 1, every
                // output then equals its C1 value before clamping.
                return this.CosDictionary.GetKeyValueAsNumber("/N", 0.0);
            }

            set
            {
                this.CosDictionary[PdfNames.N] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Range wins when present, because the base count is half the Range length. Without Range,
        /// a C0 of 3 values gives 3 outputs. With no arrays at all, the count is 1.
        /// </summary>
        internal override int OutputCount
        {
            get
            {
                int type = base.OutputCount;

                if (type == 0)
                {
                    double[] c0 = this.C0;

                    if (c0 != null)
                    {
                        type = c0.Length;
                    }
                    else
                    {
                        double[] c1 = this.C1;

                        if (c1 != null)
                        {
                            type = c1.Length;
                        }
                        else
                        {
                            type = 1;
                        }
                    }
                }

                return type;
            }
        }
        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override double[] Calculate(double[] input)
        {
            // The output count is fixed first, so any padded C0, C1 or Range arrays all have
            // matching sizes.
            int n = this.OutputCount;

            double[] c0 = this.C0;

            if (c0 == null)
            {
                c0 = new double[n];
            }

            double[] c1 = this.C1;

            if (c1 == null)
            {
                c1 = new double[n];
            }

            double[] range = this.Range;

            if (range == null)
            {
                range = new double[2 * n];

                for (int i = 0; i < range.Length; i += 2)
                {
                    range[i] = 0;
                    range[i + 1] = 1;
                }
            }

            double[] domain = this.Domain;

            double exponent = this.Exponent;

            // Only the first input value is used. It is clamped to the first Domain pair only when
            // Domain has at least two entries.
            double x = input[0];

            if (domain != null && domain.Length >= 2)
            {
                x = (x > domain[1]) ? domain[1] : ((x < domain[0]) ? domain[0] : x);
            }

            // For example, with C0 = [0], C1 = [1], N = 2 and input 0.5, a = 0.25 and the output
            // is 0.25. An input of 1.5 with Domain [0, 1] clamps to 1, which gives 1.
            double a = Math.Pow(x, exponent);

            double[] result = new double[n];

            for (int i = 0; i < n; i++)
            {
                // Positions beyond the end of a shorter C0 or C1 array count as 0.
                double c0Value = (i < c0.Length) ? c0[i] : 0.0;
                double c1Value = (i < c1.Length) ? c1[i] : 0.0;
                result[i] = c0Value + a * (c1Value - c0Value);

                // An output is clamped only when its Range pair exists, so a short Range leaves
                // later outputs unbounded.
                if (2 * i + 1 < range.Length)
                {
                    result[i] = (result[i] > range[2 * i + 1]) ? range[2 * i + 1] : ((result[i] < range[2 * i]) ? range[2 * i] : result[i]);
                }
            }

            return result;
        }
    }
}
