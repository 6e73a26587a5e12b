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
	internal class PageService : PdfContentParser
	{
		private bool namesEnabled = false;
		private List<PdfVisualImage> cancelHeader;
		/// <summary>
		/// Forms already being parsed on the path from the page down to this parser; a form drawn
		/// from inside itself is skipped, which stops endless recursion.
		/// </summary>
		private List<PdfCosStream> openForms = new List<PdfCosStream>();

		internal PageService()
		{
			this.cancelHeader = new List<PdfVisualImage>();
		}

		internal PageService(PdfGraphicsState rootCaption)
			: base(rootCaption)
		{
			this.cancelHeader = new List<PdfVisualImage>();
		}

		internal bool HideContext
		{
			get { return this.namesEnabled; }
			set { this.namesEnabled = value; }
		}

		internal List<PdfVisualImage> QuoteMethod
		{
			get { return this.cancelHeader; }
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
					string subType = xo.CleanTemplate("/Subtype", "");

					if (subType == "/Image")
					{
                        PdfVisualImage vImage = this.namesEnabled ? PdfImageDecoder.Decode(xo, false, true) : new PdfVisualImage();
						vImage.ImageID = nameOperand.Value;
						// The unit square in image space; mapping it through the CTM gives the
						// image's four corners on the page.
						PdfPoint[] rect = { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
						state.CTM.TransformPoints(rect);
						vImage.ImageCorners = rect;
						vImage.Width = xo.PublishAssistant("/Width", 0);
						vImage.Height = xo.PublishAssistant("/Height", 0);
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
						this.cancelHeader.Add(vImage);
					}
					else if (subType == "/Form" && !this.openForms.Contains(xo))
					{
						PdfCosArray matrixArray = xo[PdfNames.Matrix] as PdfCosArray;

						if (matrixArray != null)
						{
							PdfMatrix formMatrix = new PdfMatrix(matrixArray.HideContext());
							// A copy, so the form matrix never leaks into the caller's state on
							// the stack.
							state = new PdfGraphicsState(state);
							state.CTM.Multiply(formMatrix);
						}

						PageService service = new PageService(state);
						// Each child gets its own copy of the open-form path, so sibling forms
						// that draw the same XObject are still parsed.
						service.openForms = new List<PdfCosStream>(this.openForms);
						service.openForms.Add(xo);
						// Links the form to the caller's resources for the duration of the parse,
						// and the link is cleared afterwards.
						xo[PdfNames.Parent] = context as PdfCosDictionary;
						service.Context = xo;
						service.HideContext = this.namesEnabled;
						service.ParseContent(xo.DecodedStream, false, true);
						xo[PdfNames.Parent] = null;

						for (int i = 0; i < service.QuoteMethod.Count; i++)
						{
							this.cancelHeader.Add(service.QuoteMethod[i]);
						}
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.BeginImage)
			{
				PdfCosDictionary parameters = this.rootCaption.ListDeployment(this.workBuffer, 0, 0);
				PdfVisualImage vImage = new PdfVisualImage();

				vImage.ImageID = null;
				PdfPoint[] rect = { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
				PdfGraphicsState state = graphicsState.Peek();
				state.CTM.TransformPoints(rect);
				vImage.ImageCorners = rect;
				vImage.Width = parameters.PublishAssistant("/Width", 0);

				// Inline images may use the abbreviated keys /W and /H instead of /Width and
				// /Height.
				if (vImage.Width == 0)
				{
					vImage.Width = parameters.PublishAssistant("/W", 0);
				}

				vImage.Height = parameters.PublishAssistant("/Height", 0);

				if (vImage.Height == 0)
				{
					vImage.Height = parameters.PublishAssistant("/H", 0);
				}

				if (vImage.DisplayWidth != 0)
				{
					vImage.DpiX = (vImage.Width * 72) / vImage.DisplayWidth;
				}

				if (vImage.DisplayHeight != 0)
				{
					vImage.DpiY = (vImage.Height * 72) / vImage.DisplayHeight;
				}

				int currentByte = this.rootCaption.SearchContext.ReadByte();

				// One whitespace byte separates the inline image header from its data; a CR LF
				// pair is consumed as a single separator.
				if(currentByte == 13 && this.rootCaption.SearchContext.Peek() == 10)
				{
					currentByte = this.rootCaption.SearchContext.ReadByte(); 
				}

                PdfVisualImage decodedInlineImage = this.HandleInlineImage(new PdfContentStreamContainer(context as PdfCosDictionaryContainer), parameters, this.namesEnabled);

				if (decodedInlineImage != null)
				{
					vImage.ImageStream = decodedInlineImage.ImageStream;
					vImage.ColorSpace = decodedInlineImage.ColorSpace;
					vImage.BitsPerComponent = decodedInlineImage.BitsPerComponent;
				}

				this.cancelHeader.Add(vImage);
			}
		}
	}
}
