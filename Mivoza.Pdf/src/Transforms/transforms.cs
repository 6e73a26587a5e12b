/*
 * Rewrites a page's content stream one operator at a time through page transforms;
 * PdfPageTransformer hands a page to a transform by setting its Context and then calling
 * TransformPage. PdfConvertToRgbTransform keeps parallel stacks of the current stroke and fill
 * color spaces that follow q/Q nesting. It rewrites color-space and color operators to DeviceRGB
 * equivalents, and it swaps non-gray, non-RGB image XObjects in the resources for RGB versions
 * while leaving the display operator as it is. PdfReplaceImageTransform raises ReplaceImage for
 * each image display, then either keeps the operator, points it at a new image resource or drops
 * it, depending on what the handler set in PdfReplaceImageEventArgs.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Transforms
{
	/// <summary>
	/// Represents PDF page transformer.
	/// </summary>
	public class PdfPageTransformer
	{
		/// <summary>
		/// Set once by the constructor and never null afterwards.
		/// </summary>
		private PdfPage page;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageTransformer" /> class.
		/// </summary>
		/// <param name="page">Page to transform.</param>
		public PdfPageTransformer(PdfPage page)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}

			this.page = page;
		}
		
		/// <summary>
		/// Transforms associated page.
		/// </summary>
		/// <param name="pageTransform">Transform.</param>
		public void ApplyTransform(PdfPageTransform pageTransform)
		{
			// Context must be set before TransformPage, because the transform reads its resources
			// and content through Context.
			pageTransform.Context = page;
			pageTransform.TransformPage();
		}
	}

	/// <summary>
	/// Converts page colors and images to RGB color space.
	/// </summary>
	public class PdfConvertToRgbTransform : PdfPageTransform
	{
		/// <summary>
		/// Each list is a stack with one entry per open graphics state, and the last entry is the
		/// current space. The entries describe the input stream's color spaces, not the rewritten
		/// output, so later color components are read in the space they were written for.
		/// </summary>
		private List<PdfColorSpace> strokeColorSpaces;
		private List<PdfColorSpace> fillColorSpaces;
		/// <summary>
		/// Resolved color spaces keyed by resource name, one map per content stream container. The
		/// same name can stand for different spaces in different resource dictionaries, so a single
		/// shared map would not work.
		/// </summary>
		private Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> colorSpaceCache;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfConvertToRgbTransform" /> class.
		/// </summary>
		public PdfConvertToRgbTransform()
		{
			// Both stacks start with gray, which is the PDF default color space for a fresh
			// graphics state.
			strokeColorSpaces = new List<PdfColorSpace>();
			strokeColorSpaces.Add(new PdfGrayColorSpace());
			fillColorSpaces = new List<PdfColorSpace>();
			fillColorSpaces.Add(new PdfGrayColorSpace());
			colorSpaceCache = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();
		}

		/// <summary>
		/// Transforms a content stream operator.
		/// </summary>
		/// <param name="input">Input operator.</param>
		/// <param name="output">Output operators.</param>
		protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
		{
			switch (input.Type)
			{
				// q copies the current entry so that any color-space change made inside the saved
				// state is undone when Q pops it.
				case PdfContentStreamOperatorType.SaveGraphicsState:
					strokeColorSpaces.Add(strokeColorSpaces[strokeColorSpaces.Count - 1]);
					fillColorSpaces.Add(fillColorSpaces[fillColorSpaces.Count - 1]);
					break;

				case PdfContentStreamOperatorType.RestoreGraphicsState:
					// The guard keeps at least one entry, so an unbalanced Q cannot empty a stack
					// and make the later Count - 1 indexing fail.
					if (strokeColorSpaces.Count > 1)
					{
						strokeColorSpaces.RemoveAt(strokeColorSpaces.Count - 1);
					}
					if (fillColorSpaces.Count > 1)
					{
						fillColorSpaces.RemoveAt(fillColorSpaces.Count - 1);
					}
					break;

				// Records the named space and usually rewrites the operator to select DeviceRGB;
				// see TransformColorSpaceOperator.
				case PdfContentStreamOperatorType.SetStrokeColorSpace:
				case PdfContentStreamOperatorType.SetFillColorSpace:
					input = TransformColorSpaceOperator(input);
					break;

				// The components are in the current stroke space; unless it is RGB they become
				// three RGB values. These match the DeviceRGB that the earlier CS operator was
				// rewritten to. Example: in gray, 0.5 becomes about 128/255 = 0.502 for each
				// channel.
				case PdfContentStreamOperatorType.SetStrokeColor:
					if (strokeColorSpaces[strokeColorSpaces.Count - 1].Type != PdfColorSpaceType.Rgb)
					{
						PdfSetStrokeColorOperator strokeColor = input as PdfSetStrokeColorOperator;
						input = new PdfSetStrokeColorOperator(
							ConvertComponentsToRgb(strokeColorSpaces[strokeColorSpaces.Count - 1], strokeColor.ColorComponents));
					}
					break;

				case PdfContentStreamOperatorType.SetFillColor:
					if (fillColorSpaces[fillColorSpaces.Count - 1].Type != PdfColorSpaceType.Rgb)
					{
						PdfSetFillColorOperator fillColor = input as PdfSetFillColorOperator;
						input = new PdfSetFillColorOperator(
							ConvertComponentsToRgb(fillColorSpaces[fillColorSpaces.Count - 1], fillColor.ColorComponents));
					}
					break;

				// Pattern spaces are left alone because SCN may name a pattern. Other non-RGB
				// components are converted and emitted as a plain SC operator.
				case PdfContentStreamOperatorType.SetStrokeColorN:
					PdfColorSpace strokeColorSpace = strokeColorSpaces[strokeColorSpaces.Count - 1];
					if (strokeColorSpace.Type != PdfColorSpaceType.Rgb && strokeColorSpace.Type != PdfColorSpaceType.Pattern)
					{
						PdfSetStrokeColorNOperator strokeColorN = input as PdfSetStrokeColorNOperator;
						input = new PdfSetStrokeColorOperator(ConvertComponentsToRgb(strokeColorSpace, strokeColorN.ColorComponents));
					}
					break;

				case PdfContentStreamOperatorType.SetFillColorN:
					PdfColorSpace fillColorSpace = fillColorSpaces[fillColorSpaces.Count - 1];
					if (fillColorSpace.Type != PdfColorSpaceType.Pattern && fillColorSpace.Type != PdfColorSpaceType.Rgb)
					{
						PdfSetFillColorNOperator fillColorN = input as PdfSetFillColorNOperator;
						input = new PdfSetFillColorOperator(ConvertComponentsToRgb(fillColorSpace, fillColorN.ColorComponents));
					}
					break;

				// Emits rg with three equal channels, but the stack records gray because that is
				// the space the input stream is now in. Any later SC operands in the input are
				// then read as one gray component.
				case PdfContentStreamOperatorType.SetGrayStroke:
					PdfSetGrayStrokeOperator grayStroke = input as PdfSetGrayStrokeOperator;
					input = new PdfSetRgbStrokeOperator(grayStroke.G, grayStroke.G, grayStroke.G);
					strokeColorSpaces[strokeColorSpaces.Count - 1] = new PdfGrayColorSpace();
					break;

				case PdfContentStreamOperatorType.SetGrayFill:
					PdfSetGrayFillOperator grayFill = input as PdfSetGrayFillOperator;
					input = new PdfSetRgbFillOperator(grayFill.G, grayFill.G, grayFill.G);
					fillColorSpaces[fillColorSpaces.Count - 1] = new PdfGrayColorSpace();
					break;

				// CMYK is converted through a temporary PdfCmykColorSpace, and the stack records
				// CMYK for the same reason as the gray case above.
				case PdfContentStreamOperatorType.SetCmykStroke:
					PdfSetCmykStrokeOperator cmykStroke = input as PdfSetCmykStrokeOperator;
					double[] strokeRgb = ConvertComponentsToRgb(new PdfCmykColorSpace(),
						new double[] { cmykStroke.C, cmykStroke.M, cmykStroke.Y, cmykStroke.K });
					input = new PdfSetRgbStrokeOperator(strokeRgb[0], strokeRgb[1], strokeRgb[2]);
					strokeColorSpaces[strokeColorSpaces.Count - 1] = new PdfCmykColorSpace();
					break;

				case PdfContentStreamOperatorType.SetCmykFill:
					PdfSetCmykFillOperator cmykFill = input as PdfSetCmykFillOperator;
					double[] fillRgb = ConvertComponentsToRgb(new PdfCmykColorSpace(),
						new double[] { cmykFill.C, cmykFill.M, cmykFill.Y, cmykFill.K });
					input = new PdfSetRgbFillOperator(fillRgb[0], fillRgb[1], fillRgb[2]);
					fillColorSpaces[fillColorSpaces.Count - 1] = new PdfCmykColorSpace();
					break;

				// rg is already RGB and passes through unchanged; only the stack entry is updated,
				// so later SC operators are not converted.
				case PdfContentStreamOperatorType.SetRgbStroke:
					strokeColorSpaces[strokeColorSpaces.Count - 1] = new PdfRgbColorSpace();
					break;

				case PdfContentStreamOperatorType.SetRgbFill:
					fillColorSpaces[fillColorSpaces.Count - 1] = new PdfRgbColorSpace();
					break;

				// The image resource may be replaced, but the Do operator itself is still emitted
				// unchanged.
				case PdfContentStreamOperatorType.DisplayXObject:
					TransformImage(input as PdfDisplayImageXObjectOperator);
					break;
			}

			// Every input operator produces exactly one output operator, converted or not.
			output.Add(input);
		}

		/// <summary>
		/// Finishes the transformation.
		/// </summary>
		protected override void CleanUp()
		{
		}

		/// <summary>
		/// Looks up the space in this order: cache, the three device names, Pattern, then the
		/// ColorSpace dictionary in the container's Resources. An unresolved name leaves the
		/// operator, the stacks and the cache untouched, so a later use of the name tries the
		/// lookup again.
		/// </summary>
		private PdfContentStreamOperator TransformColorSpaceOperator(PdfContentStreamOperator input)
		{
			PdfColorSpace colorSpace = null;
			PdfCosName colorSpaceID = null;
			PdfSetStrokeColorSpaceOperator strokeColorSpaceOperator = input as PdfSetStrokeColorSpaceOperator;
			if (strokeColorSpaceOperator != null)
			{
				colorSpaceID = strokeColorSpaceOperator.ColorSpaceID;
			}
			else
			{
				PdfSetFillColorSpaceOperator fillColorSpaceOperator = input as PdfSetFillColorSpaceOperator;
				colorSpaceID = fillColorSpaceOperator.ColorSpaceID;
			}

			// Creates the per-container map on the first color-space operator seen in that
			// container.
			if (!colorSpaceCache.ContainsKey(Context))
			{
				colorSpaceCache[Context] = new Dictionary<PdfCosName, PdfColorSpace>();
			}
			Dictionary<PdfCosName, PdfColorSpace> containerColorSpaces = colorSpaceCache[Context];

			if (containerColorSpaces.ContainsKey(colorSpaceID))
			{
				colorSpace = containerColorSpaces[colorSpaceID];
			}
			else if ((colorSpaceID.Value == "/DeviceRGB") || (colorSpaceID.Value == "/DeviceCMYK") || (colorSpaceID.Value == "/DeviceGray"))
			{
				colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceID);
			}
			else if (colorSpaceID.Value == "/Pattern")
			{
				// A bare Pattern name carries no underlying space, so the pattern space gets null.
				colorSpace = new PdfPatternColorSpace(null);
			}
			else
			{
				PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					PdfCosDictionary colorSpaces = resources[PdfNames.ColorSpace] as PdfCosDictionary;
					if (colorSpaces != null)
					{
						PdfCosObject cosColorSpace = colorSpaces[colorSpaceID];
						if (cosColorSpace != null)
						{
							colorSpace = PdfColorSpace.CreateFromCosColorSpace(cosColorSpace);
						}
					}
				}
			}

			if (colorSpace != null)
			{
				// Indexed spaces are initialized here, before ConvertComponentsToRgb first uses
				// them for SC/SCN conversion.
				if (colorSpace.Type == PdfColorSpaceType.Indexed)
				{
					colorSpace.Init();
				}

				if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
				{
					strokeColorSpaces[strokeColorSpaces.Count - 1] = colorSpace;
					// Pattern selections are kept so that SCN pattern names still refer to a
					// pattern space in the output.
					if (colorSpace.Type != PdfColorSpaceType.Pattern)
					{
						input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceRGB);
					}
				}
				else
				{
					fillColorSpaces[fillColorSpaces.Count - 1] = colorSpace;
					if (colorSpace.Type != PdfColorSpaceType.Pattern)
					{
						input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceRGB);
					}
				}

				// Stores the space even after a cache hit; this only overwrites the entry with the
				// same object.
				containerColorSpaces[colorSpaceID] = colorSpace;
			}

			return input;
		}

		/// <summary>
		/// Returns quietly when the operator is not an image Do, or when Resources, XObject or the
		/// stream is missing. An image is replaced only when its color space resolves and is
		/// neither Gray nor RGB, and the replacement is written back under the same ID.
		/// </summary>
		private void TransformImage(PdfDisplayImageXObjectOperator displayImage)
		{
			if (displayImage == null)
			{
				return;
			}

			PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources == null)
			{
				return;
			}

			PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
			if (xObjects == null)
			{
				return;
			}

			PdfCosStream imageStream = xObjects[displayImage.ImageID] as PdfCosStream;
			if (imageStream != null)
			{
				PdfColorSpace imageColorSpace = PdfColorSpace.CreateFromCosColorSpace(imageStream[PdfNames.ColorSpace]);
				if ((imageColorSpace != null) && (imageColorSpace.Type != PdfColorSpaceType.Gray) && (imageColorSpace.Type != PdfColorSpaceType.Rgb))
				{
					PdfCosStream rgbImageStream = ConvertImageToRgb(imageStream, imageColorSpace);
					xObjects[displayImage.ImageID] = rgbImageStream;
				}
			}
		}

		/// <summary>
		/// ConvertToRgb writes three bytes (0 to 255) into workBuffer, which are scaled here to the
		/// 0 to 1 range that rg operands use. Example: 255, 128, 0 gives 1.0, 0.502, 0.0.
		/// </summary>
		private double[] ConvertComponentsToRgb(PdfColorSpace colorSpace, double[] components)
		{
			colorSpace.ConvertToRgb(components, 0, workBuffer, 0);
			double[] rgb = new double[3];
			for (int i = 0; i < 3; i++)
			{
				rgb[i] = workBuffer[i] / 255d;
			}

			return rgb;
		}

		/// <summary>
		/// CalGray and CalRgb streams are only relabelled to their device spaces, with the samples
		/// left as they are. Indexed spaces with another base have their palette rewritten to RGB.
		/// All three cases return the same stream; any other space is decoded and rebuilt as a new
		/// stream.
		/// </summary>
		private PdfCosStream ConvertImageToRgb(PdfCosStream imageStream, PdfColorSpace colorSpace)
		{
			if (colorSpace.Type == PdfColorSpaceType.CalGray)
			{
				imageStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
			}
			else if (colorSpace.Type == PdfColorSpaceType.CalRgb)
			{
				imageStream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
			}
			else if (colorSpace.Type == PdfColorSpaceType.Indexed)
			{
				PdfIndexedColorSpace indexedColorSpace = colorSpace as PdfIndexedColorSpace;
				// An indexed image whose base is already Gray or RGB is left unchanged.
				if ((indexedColorSpace.BaseColorSpace.Type != PdfColorSpaceType.Gray) && (indexedColorSpace.BaseColorSpace.Type != PdfColorSpaceType.Rgb))
				{
					// Init runs while the original base is still set, and the RGB table is
					// captured before the base is swapped to RGB.
					indexedColorSpace.Init();
					byte[] rgbColorTable = indexedColorSpace.RgbColorTable;
					indexedColorSpace.BaseColorSpace = new PdfRgbColorSpace();
					indexedColorSpace.ColorTable = rgbColorTable;
				}
			}
			else
			{
				PdfVisualImage image = PdfImageDecoder.Decode(imageStream, true);
				imageStream = CreateRgbImage(image);
			}

			return imageStream;
		}

		/// <summary>
		/// Builds an 8-bit DeviceRGB, Flate-encoded image XObject containing only the entries set
		/// below. 8-bit samples are read one pixel at a time; other bit depths are unpacked row by
		/// row.
		/// </summary>
		private PdfCosStream CreateRgbImage(PdfVisualImage image)
		{
			PdfBlockStream rgbData = new PdfBlockStream();
			int componentCount = image.ColorSpace.ColorComponentCount;
			if (image.BitsPerComponent == 8)
			{
				double[] components = new double[componentCount];
				// Stops at the first short read, so a trailing partial pixel is dropped. The
				// components are copied out of workBuffer before ConvertToRgb overwrites it with
				// the three output bytes.
				while (image.ImageStream.Read(workBuffer, 0, componentCount) == componentCount)
				{
					for (int i = 0; i < componentCount; i++)
					{
						components[i] = workBuffer[i] / 255d;
					}
					image.ColorSpace.ConvertToRgb(components, 0, workBuffer, 0);
					rgbData.Write(workBuffer, 0, 3);
				}
			}
			else
			{
				int bitsPerComponent = (int)image.BitsPerComponent;
				int width = (int)image.Width;
				int height = (int)image.Height;
				// Largest sample value at this depth: 4 bits gives 15, so a sample of 15 maps to
				// 1.0.
				double maxValue = (1 << bitsPerComponent) - 1;
				// Rows are padded to whole bytes. Example: width 10, one component, 1 bit gives
				// (10 + 7) / 8 = 2 bytes, and a new BitStreamReader for each row skips the padding
				// bits.
				int rowLength = (width * componentCount * bitsPerComponent + 7) / 8;
				byte[] row = new byte[rowLength];
				double[] components = new double[componentCount];
				for (int y = 0; y < height; y++)
				{
					// A short row ends the conversion, and the remaining rows are not written.
					if (image.ImageStream.Read(row, 0, rowLength) != rowLength)
					{
						break;
					}
					BitStreamReader bits = new BitStreamReader(new System.IO.MemoryStream(row));
					for (int x = 0; x < width; x++)
					{
						for (int i = 0; i < componentCount; i++)
						{
							components[i] = bits.ReadBits(bitsPerComponent) / maxValue;
						}
						image.ColorSpace.ConvertToRgb(components, 0, workBuffer, 0);
						rgbData.Write(workBuffer, 0, 3);
					}
				}
			}
			// Rewinds so that EncodeFlate reads the RGB data from the start.
			rgbData.Position = 0;

			PdfCosStream rgbImage = new PdfCosStream();
			rgbImage[PdfNames.Type] = PdfNames.XObject;
			rgbImage[PdfNames.Subtype] = PdfNames.Image;
			rgbImage[PdfNames.Width] = new PdfCosNumber(image.Width);
			rgbImage[PdfNames.Height] = new PdfCosNumber(image.Height);
			rgbImage[PdfNames.Filter] = PdfNames.FlateDecode;
			rgbImage[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
			rgbImage[PdfNames.BitsPerComponent] = new PdfCosNumber(8d);
			rgbImage.InternalStream = StreamFilters.EncodeFlate(rgbData);

			return rgbImage;
		}
	}

	/// <summary>
	/// Provides data for the image replacement event.
	/// </summary>
	public class PdfReplaceImageEventArgs : EventArgs
	{
		private PdfVisualImage oldImage;
		private PdfCosName oldImageID;
		private bool isChanged;
		private PdfImage newImage;
		private PdfCosName newImageID;

		/// <summary>
		/// NewImageID starts as the old ID, so setting only NewImage replaces the resource under
		/// the same name. isChanged stays false until a setter runs.
		/// </summary>
		internal PdfReplaceImageEventArgs(PdfVisualImage oldImage, PdfCosName oldImageID)
		{
			this.oldImage = oldImage;
			this.oldImageID = oldImageID;
			newImageID = oldImageID;
			isChanged = false;
		}

		/// <summary>
		/// Gets the image being replaced. It is null unless the old image is decoded.
		/// </summary>
		public PdfVisualImage OldImage
		{
			get
			{
				return oldImage;
			}
		}

		/// <summary>
		/// Gets the ID of the image being replaced.
		/// </summary>
		public PdfCosName OldImageID
		{
			get
			{
				return oldImageID;
			}
		}

		/// <summary>
		/// Either setter sets this, even if it assigns the current value; the transform acts on the
		/// handler's choices only when it is true.
		/// </summary>
		internal bool IsChanged
		{
			get
			{
				return isChanged;
			}
			set
			{
				isChanged = value;
			}
		}

		/// <summary>
		/// Gets or sets the new image. A null image removes the old image.
		/// </summary>
		public PdfImage NewImage
		{
			get
			{
				return newImage;
			}
			set
			{
				newImage = value;
				isChanged = true;
			}
		}

		/// <summary>
		/// Gets or sets the ID of the new image.
		/// </summary>
		public PdfCosName NewImageID
		{
			get
			{
				return newImageID;
			}
			set
			{
				// A null ID is rejected because it would become the XObject dictionary key and the
				// Do operand.
				if (value == null)
				{
					throw new ArgumentNullException("NewImageID");
				}

				newImageID = value;
				isChanged = true;
			}
		}
	}

	/// <summary>
	/// Replaces or removes images displayed on a page.
	/// </summary>
	public class PdfReplaceImageTransform : PdfPageTransform
	{
		/// <summary>
		/// Off by default, so images are decoded for the handler only when requested.
		/// </summary>
		private bool decodeOldImage;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfReplaceImageTransform" /> class.
		/// </summary>
		public PdfReplaceImageTransform()
		{
			decodeOldImage = false;
		}

		/// <summary>
		/// Occurs when an image is displayed on the page.
		/// </summary>
		public event EventHandler<PdfReplaceImageEventArgs> ReplaceImage;

		/// <summary>
		/// Gets or sets whether the old image is decoded and passed to the event.
		/// </summary>
		public bool DecodeOldImage
		{
			get
			{
				return decodeOldImage;
			}
			set
			{
				decodeOldImage = value;
			}
		}

		/// <summary>
		/// Transforms a content stream operator.
		/// </summary>
		/// <param name="input">Input operator.</param>
		/// <param name="output">Output operators.</param>
		protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
		{
			// Only image Do operators are inspected; every other operator passes straight through.
			PdfDisplayImageXObjectOperator displayImage = input as PdfDisplayImageXObjectOperator;
			if (displayImage != null)
			{
				PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
				if (resources != null)
				{
					PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
					if (xObjects != null)
					{
						PdfCosStream imageStream = xObjects[displayImage.ImageID] as PdfCosStream;
						PdfVisualImage oldImage = null;
						// OldImage stays null when decoding is not requested or when the ID does
						// not resolve to a stream.
						if ((imageStream != null) && decodeOldImage)
						{
							oldImage = PdfImageDecoder.Decode(imageStream, true);
						}

						// Copies the delegate so that an unsubscribe between the null check and
						// the call cannot leave a null handler to invoke.
						EventHandler<PdfReplaceImageEventArgs> handler = ReplaceImage;
						if (handler != null)
						{
							PdfReplaceImageEventArgs args = new PdfReplaceImageEventArgs(oldImage, displayImage.ImageID);
							handler(this, args);
							if (args.IsChanged)
							{
								if (args.NewImage != null)
								{
									// The stream is stored under NewImageID and the Do is rebuilt
									// to point at it. If the ID differs from the old one, the old
									// entry stays in the resources.
									xObjects[args.NewImageID] = args.NewImage.CosStream;
									input = new PdfDisplayImageXObjectOperator(args.NewImageID);
								}
								else
								{
									// Removal drops the Do and clears the resource entry. A later
									// display of the same ID then finds no stream but still raises
									// the event, with OldImage null.
									input = null;
									xObjects[displayImage.ImageID] = null;
								}
							}
						}
					}
				}
			}

			// A null input means the operator was removed, so nothing is emitted.
			if (input != null)
			{
				output.Add(input);
			}
		}
	}
}
