/*
 * Represents a stitching PDF function (FunctionType 3) that splits a one-input domain into
 * subdomains and hands each subdomain to one child in Functions. Bounds, Encode and the function
 * list are stored in the underlying dictionary, and the collection is built over the same
 * Functions array that the dictionary holds. Calculate clamps the input to Domain, picks the
 * subdomain containing it, remaps the input through that child's Encode pair, and returns that
 * child's output.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;
namespace Mivoza.Pdf.PdfFunctions
{
	public class PdfStitchingFunction : PdfFunction
	{
		protected PdfFunctionCollection functions;
		/// <summary>
		/// Reuses an existing Functions array, or creates and stores an empty one, so the
		/// collection always wraps the array held in the dictionary.
		/// </summary>
		internal PdfStitchingFunction(PdfCosDictionary dictionary) : base(dictionary)
		{
			PdfCosArray pdfCosArray = this.CosDictionary[PdfNames.Functions] as PdfCosArray;
			if (pdfCosArray == null)
			{
				pdfCosArray = new PdfCosArray();
				this.CosDictionary[PdfNames.Functions] = pdfCosArray;
			}
			this.functions = new PdfFunctionCollection(pdfCosArray);
		}
		public PdfStitchingFunction()
		{
			PdfCosArray functionsArray = new PdfCosArray();
			this.CosDictionary[PdfNames.Functions] = functionsArray;
			this.functions = new PdfFunctionCollection(functionsArray);
			this.CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(3.0);
		}
		public PdfFunctionCollection Functions
		{
			get
			{
				return this.functions;
			}
		}
		public double[] Bounds
		{
			get
			{
				double[] result = null;
				PdfCosArray pdfCosArray = this.CosDictionary[PdfNames.Bounds] as PdfCosArray;
				if (pdfCosArray != null)
				{
					result = pdfCosArray.ToDoubleArray();
				}
				return result;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Bounds");
				}
				this.CosDictionary[PdfNames.Bounds] = new PdfCosArray(value);
			}
		}
		public double[] Encode
		{
			get
			{
				double[] result = null;
				PdfCosArray pdfCosArray = this.CosDictionary[PdfNames.Encode] as PdfCosArray;
				if (pdfCosArray != null)
				{
					result = pdfCosArray.ToDoubleArray();
				}
				return result;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Encode");
				}
				this.CosDictionary[PdfNames.Encode] = new PdfCosArray(value);
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override double[] Calculate(double[] input)
		{
			int i = 0;
			int count = this.functions.Count;
			double[] bounds = this.Bounds;
			double[] domain = base.Domain;
			double[] encode = this.Encode;
			double lower;
			double upper;
			// The default Encode is [0, 1] for every child function.
			if (encode == null)
			{
				encode = new double[2 * count];
				for (i = 0; i < count; i++)
				{
					encode[2 * i] = 0.0;
					encode[2 * i + 1] = 1.0;
				}
			}
			// This clamp and the later remapping overwrite input[0] in the caller's array.
			input[0] = ((input[0] > domain[1]) ? domain[1] : ((input[0] < domain[0]) ? domain[0] : input[0]));
			// Selects the first interval whose bound exceeds the input, or the last interval
			// otherwise. For example, with Domain [0,1], Bounds [0.3,0.7] and three functions, 0.5
			// gives i=1 with subdomain [0.3,0.7], while 0.7 gives i=2.
			for (i = 0; i < count - 1; i++)
			{
				if (input[0] < bounds[i])
				{
					break;
				}
			}
			// A single child function needs no Bounds and covers the whole Domain.
			if (i == 0 && count == 1)
			{
				lower = domain[0];
				upper = domain[1];
			}
			else if (i == 0)
			{
				lower = domain[0];
				upper = bounds[0];
			}
			else if (i == count - 1)
			{
				lower = bounds[count - 2];
				upper = domain[1];
			}
			else
			{
				lower = bounds[i - 1];
				upper = bounds[i];
			}
			input[0] = PdfMathTools.Interpolate(input[0], lower, upper, encode[2 * i], encode[2 * i + 1]);
			return this.functions[i].Calculate(input);
		}
	}
}
