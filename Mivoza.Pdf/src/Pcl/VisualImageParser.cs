using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Content parser that walks one content stream and collects every image it draws, recursing
	/// into form XObjects with the current graphics state.
	/// </summary>
	internal class VisualImageParser : PdfContentParser
	{
		private bool includeImageData = false;
		private List<PdfVisualImage> images;
		/// <summary>
		/// Forms already being parsed on the path from the page down to this parser; a form drawn
		/// from inside itself is skipped, which stops endless recursion.
		/// </summary>
		private List<PdfCosStream> openForms = new List<PdfCosStream>();

		internal VisualImageParser()
		{
			this.images = new List<PdfVisualImage>();
		}

		internal VisualImageParser(PdfGraphicsState initialGraphicsState)
			: base(initialGraphicsState)
		{
			this.images = new List<PdfVisualImage>();
		}

		internal bool IncludeImageData
		{
			get { return this.includeImageData; }
			set { this.includeImageData = value; }
		}

		internal List<PdfVisualImage> Images
		{
			get { return this.images; }
		}

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			if (op == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				PdfGraphicsState state = graphicsState.Peek();
				graphicsState.Push(new PdfGraphicsState(state));
			}
			else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				graphicsState.Pop();
			}
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				// Operands 1 to 6 hold the six matrix values; this indexing relies on the base
				// parser's operand layout.
				PdfMatrix matrix = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
				PdfGraphicsState state = graphicsState.Peek();
				state.CTM.Multiply(matrix);
			}
			else if (op == PdfContentStreamOperatorType.DisplayXObject)
			{
				PdfCosName nameOperand = objectOperands[0] as PdfCosName;
				PdfCosStream xo = this.FindXObjectInResources(context as PdfCosDictionary, nameOperand);

				if (xo != null)
				{
					PdfGraphicsState state = graphicsState.Peek();
					string subType = xo.GetKeyValueAsString("/Subtype", "");

					if (subType == "/Image")
					{
                        PdfVisualImage vImage = this.includeImageData ? PdfImageDecoder.Decode(xo, false, true) : new PdfVisualImage();
						vImage.ImageID = nameOperand.Value;
						// The unit square in image space; mapping it through the CTM gives the
						// image's four corners on the page.
						PdfPoint[] rect = { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
						state.CTM.TransformPoints(rect);
						vImage.ImageCorners = rect;
						vImage.Width = xo.GetKeyValueAsInteger("/Width", 0);
						vImage.Height = xo.GetKeyValueAsInteger("/Height", 0);
						if (vImage.DisplayWidth != 0)
						{
							// Pixels per inch at 72 points per inch: 600 pixels drawn 144 points
							// wide gives 300 dpi.
							vImage.DpiX = (vImage.Width * 72) / vImage.DisplayWidth;
						}
						if (vImage.DisplayHeight != 0)
						{
							vImage.DpiY = (vImage.Height * 72) / vImage.DisplayHeight;
						}
						this.images.Add(vImage);
					}
					else if (subType == "/Form" && !this.openForms.Contains(xo))
					{
						PdfCosArray matrixArray = xo[PdfNames.Matrix] as PdfCosArray;

						if (matrixArray != null)
						{
							PdfMatrix formMatrix = new PdfMatrix(matrixArray.ToDoubleArray());
							// A copy, so the form matrix never leaks into the caller's state on
							// the stack.
							state = new PdfGraphicsState(state);
							state.CTM.Multiply(formMatrix);
						}

						VisualImageParser service = new VisualImageParser(state);
						// Each child gets its own copy of the open-form path, so sibling forms
						// that draw the same XObject are still parsed.
						service.openForms = new List<PdfCosStream>(this.openForms);
						service.openForms.Add(xo);
						// Links the form to the caller's resources for the duration of the parse,
						// and the link is cleared afterwards.
						xo[PdfNames.Parent] = context as PdfCosDictionary;
						service.Context = xo;
						service.IncludeImageData = this.includeImageData;
						service.ParseContent(xo.DecodedStream, false, true);
						xo[PdfNames.Parent] = null;

						for (int i = 0; i < service.Images.Count; i++)
						{
							this.images.Add(service.Images[i]);
						}
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.BeginImage)
			{
				PdfCosDictionary parameters = this.lexer.ParseDictionary(this.workBuffer, 0, 0);
				PdfVisualImage vImage = new PdfVisualImage();

				vImage.ImageID = null;
				PdfPoint[] rect = { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
				PdfGraphicsState state = graphicsState.Peek();
				state.CTM.TransformPoints(rect);
				vImage.ImageCorners = rect;
				vImage.Width = parameters.GetKeyValueAsInteger("/Width", 0);

				// Inline images may use the abbreviated keys /W and /H instead of /Width and
				// /Height.
				if (vImage.Width == 0)
				{
					vImage.Width = parameters.GetKeyValueAsInteger("/W", 0);
				}

				vImage.Height = parameters.GetKeyValueAsInteger("/Height", 0);

				if (vImage.Height == 0)
				{
					vImage.Height = parameters.GetKeyValueAsInteger("/H", 0);
				}

				if (vImage.DisplayWidth != 0)
				{
					vImage.DpiX = (vImage.Width * 72) / vImage.DisplayWidth;
				}

				if (vImage.DisplayHeight != 0)
				{
					vImage.DpiY = (vImage.Height * 72) / vImage.DisplayHeight;
				}

				int currentByte = this.lexer.Stream.ReadByte();

				// One whitespace byte separates the inline image header from its data; a CR LF
				// pair is consumed as a single separator.
				if(currentByte == 13 && this.lexer.Stream.Peek() == 10)
				{
					currentByte = this.lexer.Stream.ReadByte(); 
				}

                PdfVisualImage decodedInlineImage = this.HandleInlineImage(new PdfContentStreamContainer(context as PdfCosDictionaryContainer), parameters, this.includeImageData);

				if (decodedInlineImage != null)
				{
					vImage.ImageStream = decodedInlineImage.ImageStream;
					vImage.ColorSpace = decodedInlineImage.ColorSpace;
					vImage.BitsPerComponent = decodedInlineImage.BitsPerComponent;
				}

				this.images.Add(vImage);
			}
		}
	}
}
