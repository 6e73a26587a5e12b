/*
 * Represents a sampled PDF function (FunctionType 0) stored as a COS stream. Its properties read
 * and write the Size, BitsPerSample, Order, Encode and Decode entries of the underlying
 * dictionary, and the raw stream bytes. Calculate lazily decodes the stream into doubles through
 * LoadSamples and caches them in sampleValues. It then maps each input through Domain and Encode
 * into sample-grid coordinates, interpolates between neighbouring grid points, and maps the result
 * through Decode and Range. One and two inputs use inline linear and bilinear paths, while more
 * inputs use the recursive Interpolate.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;
namespace Mivoza.Pdf.PdfFunctions
{
	public class PdfSampleFunction : PdfFunction
	{
		/// <summary>
		/// Decoded samples, each scaled into 0..1 in stream order. They are filled on the first
		/// Calculate and never cleared, so later changes to Samples, Size or BitsPerSample do not
		/// affect a function that has already been evaluated.
		/// </summary>
		private double[] sampleValues;
		internal PdfSampleFunction(PdfCosDictionary dictionary) : base(dictionary)
		{
		}
		public PdfSampleFunction()
		{
			this.CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(0.0);
		}
		public PdfSampleFunction(int[] size, int bitsPerSample, PdfFunctionInterpolationMode interpolationMode, double[] encode, double[] decode, byte[] samples) : this()
		{
			this.Size = size;
			this.BitsPerSample = bitsPerSample;
			this.InterpolationMode = interpolationMode;
			this.Encode = encode;
			this.Decode = decode;
			this.Samples = samples;
		}
		public byte[] Samples
		{
			get
			{
				// The cast requires the underlying object to be a PdfCosStream; a plain dictionary
				// raises InvalidCastException here and in the setter.
				return ((PdfCosStream)this.CosDictionary).Stream;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Samples");
				}
				((PdfCosStream)this.CosDictionary).Stream = value;
			}
		}
		public int[] Size
		{
			get
			{
				// Returns null when the Size entry is missing or is not an array; in that case
				// LoadSamples throws FormatException whenever the function has inputs.
				int[] size = null;
				PdfCosArray pdfCosArray = this.CosDictionary[PdfNames.Size] as PdfCosArray;
				if (pdfCosArray != null)
				{
					size = pdfCosArray.ToIntArray();
				}
				return size;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Size");
				}
				this.CosDictionary[PdfNames.Size] = new PdfCosArray(value);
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
				// Unlike Size, null is accepted and stored, so the getter then returns null and
				// Calculate falls back to its default encoding.
				if (value != null)
				{
					this.CosDictionary[PdfNames.Encode] = new PdfCosArray(value);
					return;
				}
				this.CosDictionary[PdfNames.Encode] = null;
			}
		}
		public double[] Decode
		{
			get
			{
				double[] result = null;
				PdfCosArray pdfCosArray = this.CosDictionary[PdfNames.Decode] as PdfCosArray;
				if (pdfCosArray != null)
				{
					result = pdfCosArray.ToDoubleArray();
				}
				return result;
			}
			set
			{
				// Null is accepted and stored, so the getter then returns null and Calculate uses
				// the Range pairs as the decode pairs.
				if (value != null)
				{
					this.CosDictionary[PdfNames.Decode] = new PdfCosArray(value);
					return;
				}
				this.CosDictionary[PdfNames.Decode] = null;
			}
		}
		public int BitsPerSample
		{
			get
			{
				return this.CosDictionary.GetKeyValueAsInteger("/BitsPerSample", 0);
			}
			set
			{
				this.CosDictionary[PdfNames.BitsPerSample] = new PdfCosNumber((double)value);
			}
		}
		public PdfFunctionInterpolationMode InterpolationMode
		{
			get
			{
				// A missing Order reads as 1; Calculate does not consult this value and always
				// interpolates linearly.
				return (PdfFunctionInterpolationMode)this.CosDictionary.GetKeyValueAsInteger("/Order", 1);
			}
			set
			{
				this.CosDictionary[PdfNames.Order] = new PdfCosNumber((double)(int)value);
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override double[] Calculate(double[] input)
		{
			if (this.sampleValues == null)
			{
				this.LoadSamples();
			}
			int[] size = this.Size;
			int inputCount = this.InputCount;
			int outputCount = this.OutputCount;
			// At least one slot is allocated so that strides[0] can be set even for a function
			// with no inputs.
			int dimensions = Math.Max(inputCount, 1);
			int[] lowIndices = new int[dimensions];
			int[] highIndices = new int[dimensions];
			int[] strides = new int[dimensions];
			double[] fractions = new double[dimensions];
			double[] output = new double[outputCount];
			double[] domain = base.Domain;
			double[] range = this.Range;
			double[] encode = this.Encode;
			int i = 0;
			// The default Encode is [0, Size[i]-1] for each input, which spans the whole sample
			// grid; for example, Size 5 gives [0, 4].
			if (encode == null)
			{
				encode = new double[2 * inputCount];
				for (i = 0; i < inputCount; i++)
				{
					encode[2 * i] = 0.0;
					encode[2 * i + 1] = (double)(size[i] - 1);
				}
			}
			double[] decode = this.Decode;
			// The default Decode copies Range, so the 0..1 sample values are spread over the
			// output range.
			if (decode == null)
			{
				decode = new double[2 * outputCount];
				for (i = 0; i < outputCount; i++)
				{
					decode[2 * i] = range[2 * i];
					decode[2 * i + 1] = range[2 * i + 1];
				}
			}
			for (i = 0; i < inputCount; i++)
			{
				double value = input[i];
				value = ((value > domain[2 * i + 1]) ? domain[2 * i + 1] : ((value < domain[2 * i]) ? domain[2 * i] : value));
				value = PdfMathTools.Interpolate(value, domain[2 * i], domain[2 * i + 1], encode[2 * i], encode[2 * i + 1]);
				// Clamping to [0, Size-1] keeps both neighbour indices inside the grid. For
				// example, with Size 5 a mapped value of 2.4 gives low 2, high 3 and fraction 0.4,
				// while 4.0 gives low and high both 4 with fraction 0.
				value = ((value > (double)(size[i] - 1)) ? ((double)(size[i] - 1)) : ((value < 0.0) ? 0.0 : value));
				lowIndices[i] = (int)Math.Floor(value);
				highIndices[i] = (int)Math.Ceiling(value);
				fractions[i] = value - (double)lowIndices[i];
			}
			// Samples are stored with the outputs interleaved and the first input varying fastest.
			// Stride 0 is outputCount, and each later stride multiplies by the size of the
			// previous dimension.
			strides[0] = outputCount;
			for (i = 1; i < inputCount; i++)
			{
				strides[i] = strides[i - 1] * size[i - 1];
			}
			for (i = 0; i < outputCount; i++)
			{
				// With one input, this interpolates linearly between two neighbours of output i,
				// since a grid point's samples start at its index times outputCount.
				if (inputCount == 1)
				{
					double lowValue = this.sampleValues[lowIndices[0] * outputCount + i];
					double highValue = this.sampleValues[highIndices[0] * outputCount + i];
					double interpolated = lowValue + (highValue - lowValue) * fractions[0];
					// The interpolated sample is passed with 0..1 as its source span and the
					// decode pair as its target, then clamped to that output's Range pair.
					output[i] = PdfMathTools.Interpolate(interpolated, 0.0, 1.0, decode[2 * i], decode[2 * i + 1]);
					output[i] = ((output[i] > range[2 * i + 1]) ? range[2 * i + 1] : ((output[i] < range[2 * i]) ? range[2 * i] : output[i]));
				}
				else if (inputCount == 2)
				{
					// With two inputs, this interpolates along input 0 on the low and high rows of
					// input 1, then between those rows; these strides equal strides[0] and
					// strides[1].
					int firstStride = outputCount;
					int secondStride = firstStride * size[0];
					double value00 = this.sampleValues[lowIndices[0] * firstStride + lowIndices[1] * secondStride + i];
					double value10 = this.sampleValues[highIndices[0] * firstStride + lowIndices[1] * secondStride + i];
					double value01 = this.sampleValues[lowIndices[0] * firstStride + highIndices[1] * secondStride + i];
					double value11 = this.sampleValues[highIndices[0] * firstStride + highIndices[1] * secondStride + i];
					double lowRow = value00 + (value10 - value00) * fractions[0];
					double highRow = value01 + (value11 - value01) * fractions[0];
					double interpolated = lowRow + (highRow - lowRow) * fractions[1];
					output[i] = PdfMathTools.Interpolate(interpolated, 0.0, 1.0, decode[2 * i], decode[2 * i + 1]);
					output[i] = ((output[i] > range[2 * i + 1]) ? range[2 * i + 1] : ((output[i] < range[2 * i]) ? range[2 * i] : output[i]));
				}
				else
				{
					// Three or more inputs go through the recursive Interpolate, which starts at
					// the highest dimension, with offset i selecting the output channel.
					double interpolated = this.Interpolate(this.sampleValues, strides, lowIndices, highIndices, fractions, inputCount - 1, i);
					output[i] = PdfMathTools.Interpolate(interpolated, 0.0, 1.0, decode[2 * i], decode[2 * i + 1]);
					output[i] = ((output[i] > range[2 * i + 1]) ? range[2 * i + 1] : ((output[i] < range[2 * i]) ? range[2 * i] : output[i]));
				}
			}
			return output;
		}
		/// <summary>
		/// Performs multilinear interpolation by recursion. Each level adds its low or high index
		/// times its stride to the offset and recurses until dimension 0 reads two samples; each
		/// pair is then blended with that dimension's fraction, so n inputs read 2^n samples. For
		/// example, with outputCount 3 and Size [4,5,6], the strides are [3,12,60].
		/// </summary>
		private double Interpolate(double[] samples, int[] strides, int[] lowIndices, int[] highIndices, double[] fractions, int dimension, int offset)
		{
			int lowOffset = lowIndices[dimension] * strides[dimension] + offset;
			int highOffset = highIndices[dimension] * strides[dimension] + offset;
			double lowValue;
			double highValue;
			if (dimension == 0)
			{
				lowValue = samples[lowOffset];
				highValue = samples[highOffset];
			}
			else
			{
				lowValue = this.Interpolate(samples, strides, lowIndices, highIndices, fractions, dimension - 1, lowOffset);
				highValue = this.Interpolate(samples, strides, lowIndices, highIndices, fractions, dimension - 1, highOffset);
			}
			double result = lowValue + (highValue - lowValue) * fractions[dimension];
			return result;
		}
		private void LoadSamples()
		{
			int i = 0;
			int count = this.OutputCount;
			int inputCount = this.InputCount;
			int[] size = this.Size;
			// Checks the header before allocating: counts must be non-negative, and there must be
			// one Size entry per input.
			if (count < 0 || inputCount < 0 || (inputCount > 0 && (size == null || size.Length < inputCount)))
			{
				throw new FormatException("Invalid sample function size.");
			}
			for (i = 0; i < inputCount; i++)
			{
				if (size[i] < 1)
				{
					throw new FormatException("Invalid sample function size.");
				}
				// The total is outputCount times the product of the sizes; for example, 3 outputs
				// with Size [4,5] give 60. The checked block throws OverflowException instead of
				// wrapping to a wrong length.
				count = checked(count * size[i]);
			}
			this.sampleValues = new double[count];
			Stream stream = ((PdfCosStream)this.CosDictionary).DecodedStream;
			// The 1-, 2-, 4- and 12-bit widths are read through BitStreamReader, while the 8-,
			// 16-, 24- and 32-bit widths read whole bytes straight from the stream, most
			// significant byte first.
			BitStreamReader bitStreamReader = new BitStreamReader(stream);
			int bitsPerSample = this.BitsPerSample;
			double sample = 0.0;
			uint rawValue = 0u;
			for (i = 0; i < count; i++)
			{
				// Each case divides the code by 2^bits - 1 so the largest code becomes 1.0; for
				// example, the 4-bit code 6 becomes 0.4.
				switch (bitsPerSample)
				{
				case 1:
					sample = (double)bitStreamReader.ReadBits(1);
					break;
				case 2:
					sample = (double)bitStreamReader.ReadBits(2) / 3.0;
					break;
				case 4:
					sample = (double)bitStreamReader.ReadBits(4) / 15.0;
					break;
				case 8:
					sample = (double)stream.ReadByte() / 255.0;
					break;
				case 12:
					sample = (double)bitStreamReader.ReadBits(12) / 4095.0;
					break;
				case 16:
					rawValue = (uint)(stream.ReadByte() << 8);
					rawValue |= (uint)stream.ReadByte();
					sample = (double)rawValue / 65535.0;
					break;
				case 24:
					rawValue = (uint)(stream.ReadByte() << 16);
					rawValue |= (uint)(stream.ReadByte() << 8);
					rawValue |= (uint)stream.ReadByte();
					sample = (double)rawValue / 16777215.0;
					break;
				case 32:
					rawValue = (uint)(stream.ReadByte() << 24);
					rawValue |= (uint)(stream.ReadByte() << 16);
					rawValue |= (uint)(stream.ReadByte() << 8);
					rawValue |= (uint)stream.ReadByte();
					sample = (double)rawValue / 4294967295.0;
					break;
				}
				this.sampleValues[i] = sample;
			}
		}
	}
}
