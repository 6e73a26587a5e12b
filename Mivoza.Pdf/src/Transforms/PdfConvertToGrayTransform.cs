/*
 * Converts a page's colour to grey as its content stream is rewritten, one operator at a time.
 * TransformOperator tracks the current stroke and fill colour spaces in two stacks that follow q/Q
 * nesting. It rewrites colour-space and colour operators so that most colours become one
 * DeviceGray value, each worked out from the space recorded on the stack. Named colour spaces are
 * looked up in the container's resources and cached per container. Image XObjects drawn by Do are
 * re-encoded as grey images, or have their palettes turned grey, and are written back into the
 * resource dictionary under the same name.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Transforms
{
	public class PdfConvertToGrayTransform : PdfPageTransform
	{
		/// <summary>
		/// Colour space in force for stroking at each graphics-state depth; the last entry is the
		/// current one. It starts with one DeviceGray entry, and Q never removes that entry, so
		/// indexing Count - 1 always finds an element.
		/// </summary>
		List<PdfColorSpace> m_strokeColorSpaceStack;
		/// <summary>
		/// Fill-side counterpart of the stroke stack, kept in step with it by q and Q.
		/// </summary>
		List<PdfColorSpace> m_fillColorSpaceStack;
		/// <summary>
		/// Resolved colour spaces, keyed first by content stream container and then by resource
		/// name, so each name in each container is resolved only once.
		/// </summary>
		Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> m_colorCache;
		/// <summary>
		/// Scratch buffer reused for the component values filled by ToDeviceComponents. Eight slots
		/// leaves room for the largest component count used here.
		/// </summary>
		double[] m_colorArray;

		/// <summary>
		/// Both stacks start at DeviceGray, the default PDF colour space, so colour operators that
		/// come before any CS or cs are read as grey.
		/// </summary>
		public PdfConvertToGrayTransform()
		{
			m_strokeColorSpaceStack = new List<PdfColorSpace>();
			m_strokeColorSpaceStack.Add(new PdfGrayColorSpace());

			m_fillColorSpaceStack = new List<PdfColorSpace>();
			m_fillColorSpaceStack.Add(new PdfGrayColorSpace());

			m_colorCache = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();
			m_colorArray = new double[8];
		}

		/// <summary>
		/// Handles one operator and appends exactly one operator to output: either the input itself
		/// or a grey replacement. Operators that change colour state also update the matching stack
		/// top, because later SC, sc, SCN and scn operators are converted using that top entry.
		/// </summary>
		protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
		{
			if (input.Type == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				// q pushes a copy of the current top entry, so a space set inside the saved state
				// is dropped again by the matching Q.
				m_strokeColorSpaceStack.Add(m_strokeColorSpaceStack[m_strokeColorSpaceStack.Count - 1]);
				m_fillColorSpaceStack.Add(m_fillColorSpaceStack[m_fillColorSpaceStack.Count - 1]);
			}
			else if (input.Type == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				// An unbalanced Q is ignored once only the base entry is left, rather than
				// emptying the stack.
				if (m_strokeColorSpaceStack.Count > 1)
				{
					m_strokeColorSpaceStack.RemoveAt(m_strokeColorSpaceStack.Count - 1);
				}

				if (m_fillColorSpaceStack.Count > 1)
				{
					m_fillColorSpaceStack.RemoveAt(m_fillColorSpaceStack.Count - 1);
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace || input.Type == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				PdfColorSpace colorSpace = null;
				PdfCosName colorSpaceID = null;

				// CS and cs carry the same kind of name, so the name is read from whichever of the
				// two operator types this is.
				PdfSetStrokeColorSpaceOperator strokeColorSpaceOp = input as PdfSetStrokeColorSpaceOperator;

				if (strokeColorSpaceOp != null)
				{
					colorSpaceID = strokeColorSpaceOp.ColorSpaceID;
				}
				else
				{
					PdfSetFillColorSpaceOperator fillColorSpaceOp = input as PdfSetFillColorSpaceOperator;
					colorSpaceID = fillColorSpaceOp.ColorSpaceID;
				}

				if (!m_colorCache.ContainsKey(Context))
				{
					m_colorCache[Context] = new Dictionary<PdfCosName, PdfColorSpace>();
				}

				Dictionary<PdfCosName, PdfColorSpace> colorSpaceCache = m_colorCache[Context];

				// A cached entry is used first, then the three device names and /Pattern, which
				// need no resources; any other name is looked up in the container's /ColorSpace
				// resource dictionary.
				if (colorSpaceCache.ContainsKey(colorSpaceID))
				{
					colorSpace = colorSpaceCache[colorSpaceID];
				}
				else if (colorSpaceID.Value == "/DeviceRGB" || colorSpaceID.Value == "/DeviceCMYK" || colorSpaceID.Value == "/DeviceGray")
				{
					colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceID);
				}
				else if (colorSpaceID.Value == "/Pattern")
				{
					colorSpace = new PdfPatternColorSpace(null);
				}
				else
				{
					// If the resources, the /ColorSpace dictionary or the entry is missing,
					// colorSpace stays null and the operator passes through unchanged, with the
					// stacks left as they were.
					PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

					if (resources != null)
					{
						PdfCosDictionary colorspaces = resources[PdfNames.ColorSpace] as PdfCosDictionary;

						if (colorspaces != null)
						{
							PdfCosObject colorSpaceArray = colorspaces[colorSpaceID];

							if (colorSpaceArray != null)
							{
								colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceArray);
							}
						}
					}
				}

				if (colorSpace != null)
				{
					// Indexed spaces are initialised here so that ToDeviceComponents can map palette
					// indices on later colour operators.
					if (colorSpace.Type == PdfColorSpaceType.Indexed)
					{
						colorSpace.Init();
					}

					// The stack keeps the original space so that later colour values can be read
					// in it, while the emitted operator switches the output to DeviceGray. This is
					// what makes the one-component colour operators written below valid.
					if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
					{
						m_strokeColorSpaceStack[m_strokeColorSpaceStack.Count - 1] = colorSpace;

						// Pattern spaces keep their original operator, because the pattern name
						// given by SCN or scn must still resolve in the output.
						if (colorSpace.Type != PdfColorSpaceType.Pattern)
						{
							input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceGray);
						}
					}
					else
					{
						m_fillColorSpaceStack[m_fillColorSpaceStack.Count - 1] = colorSpace;

						if (colorSpace.Type != PdfColorSpaceType.Pattern)
						{
							input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceGray);
						}
					}

					// The resolved space is stored even on a cache hit, so the next operator with
					// this name in this container finds it directly.
					colorSpaceCache[colorSpaceID] = colorSpace;
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetStrokeColor)
			{
				PdfSetStrokeColorOperator strokeColorOperator = input as PdfSetStrokeColorOperator;
				PdfColorSpace strokeColorSpace = m_strokeColorSpaceStack[m_strokeColorSpaceStack.Count - 1];

				// Components are converted into m_colorArray, then collapsed to one grey value
				// based on DeviceType. If the partition is none of Rgb, Cmyk or Gray,
				// grayValue stays 0.
				strokeColorSpace.ToDeviceComponents(strokeColorOperator.ColorComponents, 0, m_colorArray, 0);

				// A one-element component array, matching the DeviceGray space that the rewritten
				// CS or cs set.
				double[] grayValue = new double[1];

				if (strokeColorSpace.DeviceType == PdfColorSpaceType.Rgb)
				{
					// Luminance weights summing to 1; for example, pure red (1, 0, 0) gives 0.21
					// and white (1, 1, 1) gives 1.
					grayValue[0] = (0.21 * m_colorArray[0] + 0.72 * m_colorArray[1] + 0.07 * m_colorArray[2]);
				}
				else if (strokeColorSpace.DeviceType == PdfColorSpaceType.Cmyk)
				{
					double r = 0;
					double g = 0;
					double b = 0;

					// CMYK values are first brought to RGB by PdfColorUtility, then weighted the
					// same way as RGB.
					PdfColorUtility.ConvertCmykToRgb(m_colorArray, 0, ref r, ref g, ref b);

					grayValue[0] = (0.21 * r + 0.72 * g + 0.07 * b);
				}
				else if (strokeColorSpace.DeviceType == PdfColorSpaceType.Gray)
				{
					grayValue[0] = m_colorArray[0];
				}

				// The replacement carries one component whatever the original count was, for
				// example three RGB values become one grey value.
				input = new PdfSetStrokeColorOperator(grayValue);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetFillColor)
			{
				PdfSetFillColorOperator fillColorOperator = input as PdfSetFillColorOperator;
				PdfColorSpace fillColorSpace = m_fillColorSpaceStack[m_fillColorSpaceStack.Count - 1];

				fillColorSpace.ToDeviceComponents(fillColorOperator.ColorComponents, 0, m_colorArray, 0);

				double[] grayValue = new double[1];

				if (fillColorSpace.DeviceType == PdfColorSpaceType.Rgb)
				{
					grayValue[0] = (0.21 * m_colorArray[0] + 0.72 * m_colorArray[1] + 0.07 * m_colorArray[2]);
				}
				else if (fillColorSpace.DeviceType == PdfColorSpaceType.Cmyk)
				{
					double r = 0;
					double g = 0;
					double b = 0;

					PdfColorUtility.ConvertCmykToRgb(m_colorArray, 0, ref r, ref g, ref b);

					grayValue[0] = (0.21 * r + 0.72 * g + 0.07 * b);
				}
				else if (fillColorSpace.DeviceType == PdfColorSpaceType.Gray)
				{
					grayValue[0] = m_colorArray[0];
				}

				input = new PdfSetFillColorOperator(grayValue);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				PdfSetStrokeColorNOperator strokeColorOperator = input as PdfSetStrokeColorNOperator;
				PdfColorSpace strokeColorSpace = m_strokeColorSpaceStack[m_strokeColorSpaceStack.Count - 1];

				// With a Pattern space on the stack, SCN is passed through unchanged, so the
				// pattern name and any components it carries are kept.
				if (strokeColorSpace.Type != PdfColorSpaceType.Pattern)
				{
					strokeColorSpace.ToDeviceComponents(strokeColorOperator.ColorComponents, 0, m_colorArray, 0);

					double[] grayValue = new double[1];

					if (strokeColorSpace.DeviceType == PdfColorSpaceType.Rgb)
					{
						grayValue[0] = (0.21 * m_colorArray[0] + 0.72 * m_colorArray[1] + 0.07 * m_colorArray[2]);
					}
					else if (strokeColorSpace.DeviceType == PdfColorSpaceType.Cmyk)
					{
						double r = 0;
						double g = 0;
						double b = 0;

						PdfColorUtility.ConvertCmykToRgb(m_colorArray, 0, ref r, ref g, ref b);

						grayValue[0] = (0.21 * r + 0.72 * g + 0.07 * b);
					}
					else if (strokeColorSpace.DeviceType == PdfColorSpaceType.Gray)
					{
						grayValue[0] = m_colorArray[0];
					}
					// A converted SCN is emitted as plain SC, since DeviceGray needs no pattern
					// name.
					input = new PdfSetStrokeColorOperator(grayValue);
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetFillColorN)
			{
				PdfSetFillColorNOperator fillColorOperator = input as PdfSetFillColorNOperator;
				PdfColorSpace fillColorSpace = m_fillColorSpaceStack[m_fillColorSpaceStack.Count - 1];

				if (fillColorSpace.Type != PdfColorSpaceType.Pattern)
				{
					fillColorSpace.ToDeviceComponents(fillColorOperator.ColorComponents, 0, m_colorArray, 0);

					double[] grayValue = new double[1];

					if (fillColorSpace.DeviceType == PdfColorSpaceType.Rgb)
					{
						grayValue[0] = (0.21 * m_colorArray[0] + 0.72 * m_colorArray[1] + 0.07 * m_colorArray[2]);
					}
					else if (fillColorSpace.DeviceType == PdfColorSpaceType.Cmyk)
					{
						double r = 0;
						double g = 0;
						double b = 0;

						PdfColorUtility.ConvertCmykToRgb(m_colorArray, 0, ref r, ref g, ref b);

						grayValue[0] = (0.21 * r + 0.72 * g + 0.07 * b);
					}
					else if (fillColorSpace.DeviceType == PdfColorSpaceType.Gray)
					{
						grayValue[0] = m_colorArray[0];
					}
					input = new PdfSetFillColorOperator(grayValue);
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetCmykStroke)
			{
				PdfSetCmykStrokeOperator cmykStroke = input as PdfSetCmykStrokeOperator;

				// The K operands are packed into an array so that the same conversion helper used
				// for SC can be applied.
				double[] cmykValue = { cmykStroke.C, cmykStroke.M, cmykStroke.Y, cmykStroke.K };

				double r = 0;
				double g = 0;
				double b = 0;

				PdfColorUtility.ConvertCmykToRgb(cmykValue, 0, ref r, ref g, ref b);

				double grayValue = 0.21 * r + 0.72 * g + 0.07 * b;

				input = new PdfSetGrayStrokeOperator(grayValue);
				// K also sets the stroke space to DeviceCMYK, so the stack records CMYK. Later SC
				// operands written for CMYK are then converted correctly, even though the emitted
				// operator was G.
				m_strokeColorSpaceStack[m_strokeColorSpaceStack.Count - 1] = new PdfCmykColorSpace();
			}
			else if (input.Type == PdfContentStreamOperatorType.SetCmykFill)
			{
				PdfSetCmykFillOperator cmykFill = input as PdfSetCmykFillOperator;

				double[] cmykValue = { cmykFill.C, cmykFill.M, cmykFill.Y, cmykFill.K };

				double r = 0;
				double g = 0;
				double b = 0;

				PdfColorUtility.ConvertCmykToRgb(cmykValue, 0, ref r, ref g, ref b);

				double grayValue = 0.21 * r + 0.72 * g + 0.07 * b;

				input = new PdfSetGrayFillOperator(grayValue);
				m_fillColorSpaceStack[m_fillColorSpaceStack.Count - 1] = new PdfCmykColorSpace();
			}
			else if (input.Type == PdfContentStreamOperatorType.SetRgbStroke)
			{
				PdfSetRgbStrokeOperator rgbStroke = input as PdfSetRgbStrokeOperator;

				//0.21 R + 0.72 G + 0.07 B

				double grayValue = (0.21 * rgbStroke.R + 0.72 * rgbStroke.G + 0.07 * rgbStroke.B);

				// As with K, RG sets the space to DeviceRGB, and the stack records it for later SC
				// operators.
				input = new PdfSetGrayStrokeOperator(grayValue);
				m_strokeColorSpaceStack[m_strokeColorSpaceStack.Count - 1] = new PdfRgbColorSpace();
			}
			else if (input.Type == PdfContentStreamOperatorType.SetRgbFill)
			{
				PdfSetRgbFillOperator rgbFill = input as PdfSetRgbFillOperator;

				double grayValue = (0.21 * rgbFill.R + 0.72 * rgbFill.G + 0.07 * rgbFill.B);

				input = new PdfSetGrayFillOperator(grayValue);
				m_fillColorSpaceStack[m_fillColorSpaceStack.Count - 1] = new PdfRgbColorSpace();
			}
			else if (input.Type == PdfContentStreamOperatorType.SetGrayStroke)
			{
				// G and g are already grey and pass through unchanged; only the stack is brought
				// in line.
				m_strokeColorSpaceStack[m_strokeColorSpaceStack.Count - 1] = new PdfGrayColorSpace();
			}
			else if (input.Type == PdfContentStreamOperatorType.SetGrayFill)
			{
				m_fillColorSpaceStack[m_fillColorSpaceStack.Count - 1] = new PdfGrayColorSpace();
			}
			else if (input.Type == PdfContentStreamOperatorType.DisplayXObject)
			{
				// The cast succeeds only for image XObjects; form XObjects and any other Do
				// operators pass through unchanged.
				PdfDisplayImageXObjectOperator displayImageXObjectOperator = input as PdfDisplayImageXObjectOperator;

				if (displayImageXObjectOperator != null)
				{
					PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

					if (resources != null)
					{
						PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;

						if (xObjects != null)
						{
							PdfCosStream xObject = xObjects[displayImageXObjectOperator.ImageID] as PdfCosStream;

							if (xObject != null)
							{
								PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(xObject[PdfNames.ColorSpace]);

								// Images whose space cannot be built, and images that are already
								// DeviceGray, are left alone.
								if (colorSpace != null && colorSpace.Type != PdfColorSpaceType.Gray)
								{
									PdfCosStream imageStream = ConvertImageToGray(xObject, colorSpace);
									// Writing back under the same name means the unchanged Do now
									// draws the returned stream. A grey stream put here reads as
									// DeviceGray on a later Do, so it is not converted again.
									xObjects[displayImageXObjectOperator.ImageID] = imageStream;
								}
							}
						}
					}
				}
			}

			output.Add(input);
		}

		protected override void CleanUp()
		{
			PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
		}

		/// <summary>
		/// Returns the stream to use in place of the image. For an indexed image the palette is
		/// turned grey on the colour-space object and the same stream is returned. Otherwise a new
		/// DeviceGray stream is returned when the samples are 8-bit.
		/// </summary>
		PdfCosStream ConvertImageToGray(PdfCosStream stream, PdfColorSpace colorSpace)
		{
			if (colorSpace.Type == PdfColorSpaceType.Indexed)
			{
				PdfIndexedColorSpace indexedColorSpace = colorSpace as PdfIndexedColorSpace;

				if (indexedColorSpace.BaseColorSpace.DeviceType != PdfColorSpaceType.Gray)
				{
					indexedColorSpace.Init();

					byte[] rgbColorTable = indexedColorSpace.RgbColorTable;
					// Three bytes per palette entry; a 768-byte table gives 256 grey entries, and
					// any trailing bytes short of a full entry are ignored.
					int count = rgbColorTable.Length / 3;
					byte[] grayColorTable = new byte[count];

					for (int n = 0; n < count; n++)
					{
						// Adding 0.5 before the byte cast rounds to the nearest value; for
						// example, entry (0, 0, 255) gives 17.85 + 0.5, which truncates to 18.
						grayColorTable[n] = (byte)((0.21 * rgbColorTable[3 * n] + 0.72 * rgbColorTable[3 * n + 1] + 0.07 * rgbColorTable[3 * n + 2]) + 0.5);
					}

					// The grey table holds one byte per entry, so the base space becomes
					// DeviceGray to match it.
					indexedColorSpace.BaseColorSpace = new PdfGrayColorSpace();
					indexedColorSpace.ColorTable = grayColorTable;
				}
			}
			else
			{
				// Non-indexed images are decoded and re-encoded as 8-bit DeviceGray. CreateGrayImage
				// reads 8-bit samples only, so an image of another depth is kept as it is.
				PdfVisualImage image = PdfImageDecoder.Decode(stream, true);
				if (image.BitsPerComponent == 8)
				{
					stream = CreateGrayImage(image);
				}
			}

			return stream;
		}

		/// <summary>
		/// Builds a Flate-compressed, 8-bit DeviceGray image XObject with one byte per pixel,
		/// written row by row, from a decoded 8-bit image.
		/// </summary>
		PdfCosStream CreateGrayImage(PdfVisualImage visualImage)
		{
			PdfBlockStream imageStream = new PdfBlockStream();

			int x;
			int y;
			int c;

			int colorComponentCount = visualImage.ColorSpace.ColorComponentCount;
			int width = visualImage.Width;
			int height = visualImage.Height;

			// A Decode array maps each sample onto its own range, [1 0] inverting it. The grey copy
			// has none, so the ranges are applied here, and an RGB image with one takes the general
			// path below.
			PdfCosArray decode = visualImage.ImageXObject[PdfNames.Decode] as PdfCosArray;
			// The fast path applies only to plain RGB without a Decode array; it weights raw bytes
			// directly and skips the per-pixel conversion call.
			bool isRgb = visualImage.ColorSpace.Type == PdfColorSpaceType.Rgb && decode == null;

			if (visualImage.BitsPerComponent == 8)
			{
				double[] colorArray = new double[colorComponentCount];

				double r = 0;
				double g = 0;
				double b = 0;
				double grayValue = 0;

				// One row of interleaved samples: Width times the component count bytes, read in
				// full for each row.
				byte[] scanLine = new byte[visualImage.Width * colorComponentCount];

				for (y = 0; y < height; y++)
				{
					visualImage.ImageStream.Read(scanLine, 0, scanLine.Length);

					for (x = 0; x < width; x++)
					{
						if (isRgb)
						{
							// Bytes in 0..255 are weighted directly; for example, (255, 128, 0)
							// gives 53.55 + 92.16 + 0 = 145.71, which rounds to 146.
							grayValue = (0.21 * scanLine[x * 3] + 0.72 * scanLine[x * 3 + 1] + 0.07 * scanLine[x * 3 + 2]);
							imageStream.WriteByte((byte)(grayValue + 0.5));
						}
						else
						{
							for (c = 0; c < colorComponentCount; c++)
							{
								// Each sample is scaled to 0..1 before Decode is applied. With a
								// Decode pair [1 0], a sample of 255 becomes 1 and then 1 + 1 × (0
								// − 1) = 0.
								colorArray[c] = scanLine[x * colorComponentCount + c] / 255.0;

								if (decode != null)
								{
									colorArray[c] = decode.GetElementAsNumber(2 * c) + colorArray[c] * (decode.GetElementAsNumber(2 * c + 1) - decode.GetElementAsNumber(2 * c));
								}
							}

							// The shared m_colorArray buffer receives the device components, just
							// as it does for colour operators.
							visualImage.ColorSpace.ToDeviceComponents(colorArray, 0, m_colorArray, 0);

							if (visualImage.ColorSpace.DeviceType == PdfColorSpaceType.Rgb)
							{
								grayValue = (0.21 * m_colorArray[0] + 0.72 * m_colorArray[1] + 0.07 * m_colorArray[2]);
							}
							else if (visualImage.ColorSpace.DeviceType == PdfColorSpaceType.Cmyk)
							{
								PdfColorUtility.ConvertCmykToRgb(m_colorArray, 0, ref r, ref g, ref b);

								grayValue = (0.21 * r + 0.72 * g + 0.07 * b);
							}
							else if (visualImage.ColorSpace.DeviceType == PdfColorSpaceType.Gray)
							{
								grayValue = m_colorArray[0];
							}

							// The grey value in 0..1 is scaled back to a byte and rounded; for
							// example, 0.5 becomes 127.5 + 0.5, which truncates to 128.
							imageStream.WriteByte((byte)(grayValue * 255.0 + 0.5));
						}
					}
				}
			}

			// The position is rewound so that EncodeFlate reads the written grey bytes from the
			// start.
			imageStream.Position = 0;

			// The new dictionary declares only the fields that match the bytes written above:
			// their size, 8 bits, DeviceGray and Flate.
			PdfCosStream xObject = new PdfCosStream();

			xObject[PdfNames.Type] = PdfNames.XObject;
			xObject[PdfNames.Subtype] = PdfNames.Image;
			xObject[PdfNames.Width] = new PdfCosNumber(visualImage.Width);
			xObject[PdfNames.Height] = new PdfCosNumber(visualImage.Height);
			xObject[PdfNames.Filter] = PdfNames.FlateDecode;
			xObject[PdfNames.ColorSpace] = PdfNames.DeviceGray;
			xObject[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
			// A soft mask or a stencil mask stays with the copy, so transparent parts stay
			// transparent. A colour-key mask gives ranges of the old components, so it cannot.
			xObject[PdfNames.SMask] = visualImage.ImageXObject[PdfNames.SMask];
			xObject[PdfNames.Mask] = visualImage.ImageXObject[PdfNames.Mask] as PdfCosStream;

			// The grey bytes are compressed to match the /FlateDecode filter declared above.
			xObject.InternalStream = StreamFilters.EncodeFlate(imageStream);

			return xObject;
		}
	}
}
