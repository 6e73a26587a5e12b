/*
 * Base class for PDF functions that wraps the function's COS dictionary. Domain and Range are read
 * from and written to that dictionary as number arrays, and the input and output counts are half
 * their lengths. CreateFromCosFunction picks the subclass from the FunctionType value. The base
 * Calculate throws, so evaluation depends on a subclass override.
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
    /// Represents a function.
    /// </summary>
    public abstract class PdfFunction
    {
        internal PdfFunction(PdfCosDictionary functionDictionary)
        {
            this.functionDictionary = functionDictionary;
        }

        /// <summary>
        /// The new dictionary starts empty; subclass constructors add FunctionType.
        /// </summary>
        public PdfFunction()
		{
			this.functionDictionary = new PdfCosDictionaryContainer();
		}

		private PdfCosDictionary functionDictionary;

        internal PdfCosDictionary CosDictionary
        {
            get { return this.functionDictionary; }
			set { this.functionDictionary = value; }
        }

        #region Properties
        /// <summary>
        /// For example, Domain [0, 1, 0, 1] gives 2 inputs, and a missing Domain gives 0.
        /// </summary>
        internal int InputCount
        {
            get
            {
                if (this.Domain == null)
				{
					return 0;
				}
                else
                {
                    return this.Domain.Length / 2;
                }
            }
        }

        /// <summary>
        /// Subclasses can override this. The exponential function falls back to its C0 or C1 length
        /// when the base returns 0.
        /// </summary>
        internal virtual int OutputCount
        {
            get
            {
                if (this.Range == null)
                {
                    return 0;
                }
                else
                {
                    return this.Range.Length / 2;
                }
            }
        }

		/// <summary>
        /// Get or sets domain.
		/// </summary>
		public double[] Domain
		{
			get
			{
				double[] domain = null;

                PdfCosArray domainArray = this.CosDictionary[PdfNames.Domain] as PdfCosArray;

				if (domainArray != null)
				{
					domain = domainArray.ToDoubleArray();
				}

				return domain;
			}

			set
			{
				// Unlike Range, Domain cannot be cleared: null is rejected instead of being
				// stored.
				if (value == null)
				{
					throw new ArgumentNullException("Domain");
				}

                this.CosDictionary[PdfNames.Domain] = new PdfCosArray(value);
			}
		}

        /// <summary>
        /// Get or sets range.
        /// </summary>
        public double[] Range
        {
            get
            {
                double[] range = null;

                PdfCosArray rangeArray = this.CosDictionary[PdfNames.Range] as PdfCosArray;

                if (rangeArray != null)
                {
                    range = rangeArray.ToDoubleArray();
                }

                return range;
            }

            set
            {
                if (value != null)
                {
                    this.CosDictionary[PdfNames.Range] = new PdfCosArray(value);
                }
                else
                {
                    this.CosDictionary[PdfNames.Range] = null;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A missing FunctionType, or a value other than 0, 2, 3 or 4, returns null, so callers
        /// need to handle a null result.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static PdfFunction CreateFromCosFunction(PdfCosDictionary cosFunction)
        {
			PdfFunction function = null;
            int typeValue = cosFunction.GetKeyValueAsInteger("/FunctionType", -1);

            switch (typeValue)
            {
                case 0:
                    function = new PdfSampleFunction(cosFunction);
                    break;
                case 2:
                    function = new PdfExponentialFunction(cosFunction);
                    break;
                case 3:
                    function = new PdfStitchingFunction(cosFunction);
                    break;
                case 4:
                    function = new PdfPostScriptFunction(cosFunction);
                    break;
            }

            return function;
        }

		/// <summary>
		/// Calling this on a function type without an override throws NotSupportedException.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual double[] Calculate(double[] input)
		{
			throw new NotSupportedException();
		}

        #endregion
    }
}
