using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Turns each operator reported by the base content parser into a typed operator object and
	/// passes it to the page transform. Operator types that have no case below produce nothing and
	/// are dropped.
	/// </summary>
	internal class PageTransformParser : PdfContentParser
	{
		private PdfPageTransform transform;
        private FontDecoder fontDecoder;

		internal PageTransformParser(PdfPageTransform pageTransform)
		{
			transform = pageTransform;
		}

		/// <summary>
		/// In doubleOperands, element 0 holds the number of numeric operands and the values start
		/// at index 1. A fixed-arity case reads its indexes without checking that count, so a
		/// shorter operand list throws IndexOutOfRangeException.
		/// </summary>
		public override void HandleOperator(PdfContentStreamOperatorType operatorType, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			PdfContentStreamOperator neuCaption = null;

			switch (operatorType)
			{
				case PdfContentStreamOperatorType.CloseFillNonZeroStroke:
				case PdfContentStreamOperatorType.CloseFillEvenOddStroke:
				case PdfContentStreamOperatorType.FillNonZeroStroke:
				case PdfContentStreamOperatorType.FillEvenOddStroke:
				case PdfContentStreamOperatorType.BeginText:
				case PdfContentStreamOperatorType.BeginCompatibilitySection:
				case PdfContentStreamOperatorType.EndMarkedContent:
				case PdfContentStreamOperatorType.EndText:
				case PdfContentStreamOperatorType.EndCompatibilitySection:
				case PdfContentStreamOperatorType.FillNonZero:
				case PdfContentStreamOperatorType.FillNonZero2:
				case PdfContentStreamOperatorType.FillOddEven:
				case PdfContentStreamOperatorType.CloseSubpath:
				case PdfContentStreamOperatorType.EndPath:
				case PdfContentStreamOperatorType.SaveGraphicsState:
				case PdfContentStreamOperatorType.RestoreGraphicsState:
				case PdfContentStreamOperatorType.Stroke:
				case PdfContentStreamOperatorType.CloseStroke:
				case PdfContentStreamOperatorType.MoveStartNextTextLine:
				case PdfContentStreamOperatorType.SetClipNonZero:
				case PdfContentStreamOperatorType.SetClipEvenOdd:
					// These operators take no operands, so the operator type is all they carry.
					neuCaption = new PdfContentStreamOperator(operatorType);
					break;
				case PdfContentStreamOperatorType.CCurveTo:
					{
						neuCaption = new PdfCCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
						break;
					}
				case PdfContentStreamOperatorType.ConcatenateMatrix:
					{
						neuCaption = new PdfConcatenateMatrixOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
						break;
					}
				case PdfContentStreamOperatorType.SetType3GlyphWidth:
					{
						neuCaption = new PdfSetType3GlyphWidthOperator(doubleOperands[1], doubleOperands[2]);
						break;
					}
				case PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox:
					{
						neuCaption = new PdfSetType3GlyphWidthAndBoundingBoxOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
						break;
					}
				case PdfContentStreamOperatorType.SetGrayFill:
					{
						neuCaption = new PdfSetGrayFillOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.SetGrayStroke:
					{
						neuCaption = new PdfSetGrayStrokeOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.SetRgbFill:
					{
						neuCaption = new PdfSetRgbFillOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3]);
						break;
					}
				case PdfContentStreamOperatorType.SetRgbStroke:
					{
						neuCaption = new PdfSetRgbStrokeOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3]);
						break;
					}
				case PdfContentStreamOperatorType.SetCmykFill:
					{
						neuCaption = new PdfSetCmykFillOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
						break;
					}
				case PdfContentStreamOperatorType.SetCmykStroke:
					{
						neuCaption = new PdfSetCmykStrokeOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
						break;
					}
				case PdfContentStreamOperatorType.SetFlatnessTolerance:
					{
						neuCaption = new PdfSetFlatnessToleranceOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.SetLineJoin:
					{
						// The double is truncated toward zero and then cast to the enum. C# does
						// not range-check enum casts, so an out-of-range value such as 7 is passed
						// on as it is.
						neuCaption = new PdfSetLineJoinOperator((PdfLineJoin)(int)doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.SetLineCap:
					{
						neuCaption = new PdfSetLineCapOperator((PdfLineCap)(int)doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.LineTo:
					{
						neuCaption = new PdfLineToOperator(doubleOperands[1], doubleOperands[2]);
						break;
					}
				case PdfContentStreamOperatorType.MoveTo:
					{
						neuCaption = new PdfMoveToOperator(doubleOperands[1], doubleOperands[2]);
						break;
					}
				case PdfContentStreamOperatorType.SetMiterLimit:
					{
						neuCaption = new PdfSetMiterLimitOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.Rectangle:
					{
						neuCaption = new PdfRectangleOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
						break;
					}
				case PdfContentStreamOperatorType.SetFillColor:
					{
						// The operand count sets the component count. For example, {3, 0.2, 0.4,
						// 0.6} gives {0.2, 0.4, 0.6}, so the array length follows the operands and
						// not the color space.
						double[] rgbValueSizeFactor = new double[(int)doubleOperands[0]];
						Array.Copy(doubleOperands, 1, rgbValueSizeFactor, 0, rgbValueSizeFactor.Length);
						neuCaption = new PdfSetFillColorOperator(rgbValueSizeFactor);
						break;
					}
				case PdfContentStreamOperatorType.SetStrokeColor:
					{
						double[] commandbar = new double[(int)doubleOperands[0]];
						Array.Copy(doubleOperands, 1, commandbar, 0, commandbar.Length);
						neuCaption = new PdfSetStrokeColorOperator(commandbar);
						break;
					}
				case PdfContentStreamOperatorType.SetFillColorN:
					{
						double[] commandbar = null;

						// With no numeric operands, as with a pattern name alone, the component
						// array stays null rather than empty.
						if (doubleOperands[0] > 0)
						{
							commandbar = new double[(int)doubleOperands[0]];

							Array.Copy(doubleOperands, 1, commandbar, 0, commandbar.Length);
						}

						PdfCosName user2 = null;

						if (objectOperands.Count > 0)
						{
							// A first object operand that is not a name becomes null instead of
							// throwing.
							user2 = objectOperands[0] as PdfCosName;
						}

						neuCaption = new PdfSetFillColorNOperator(commandbar, user2);

						break;
					}
				case PdfContentStreamOperatorType.SetStrokeColorN:
					{
						double[] commandbar = null;

						if (doubleOperands[0] > 0)
						{
							commandbar = new double[(int)doubleOperands[0]];

							Array.Copy(doubleOperands, 1, commandbar, 0, commandbar.Length);
						}

						PdfCosName user2 = null;

						if (objectOperands.Count > 0)
						{
							user2 = objectOperands[0] as PdfCosName;
						}

						neuCaption = new PdfSetStrokeColorNOperator(commandbar, user2);

						break;
					}
				case PdfContentStreamOperatorType.SetCharacterSpacing:
					{
						neuCaption = new PdfSetCharacterSpacingOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.MoveTextPosition:
					{
						neuCaption = new PdfMoveTextPositionOperator(doubleOperands[1], doubleOperands[2]);
						break;
					}
				case PdfContentStreamOperatorType.MoveTextPositionSetLeading:
					{
						neuCaption = new PdfMoveTextPositionSetLeadingOperator(doubleOperands[1], doubleOperands[2]);
						break;
					}
				case PdfContentStreamOperatorType.SetTextLeading:
					{
						neuCaption = new PdfSetTextLeadingOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.SetTextMatrix:
					{
						neuCaption = new PdfSetTextMatrixOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
						break;
					}
				case PdfContentStreamOperatorType.SetTextRendering:
					{
						neuCaption = new PdfSetTextRenderingOperator((int)doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.SetTextRise:
					{
						neuCaption = new PdfSetTextRiseOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.SetWordSpacing:
					{
						neuCaption = new PdfSetWordSpacingOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.SetTextHorizontalScaling:
					{
						neuCaption = new PdfSetTextHorizontalScalingOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.VCurveTo:
					{
						neuCaption = new PdfVCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
						break;
					}
				case PdfContentStreamOperatorType.SetLineWidth:
					{
						neuCaption = new PdfSetLineWidthOperator(doubleOperands[1]);
						break;
					}
				case PdfContentStreamOperatorType.YCurveTo:
					{
						neuCaption = new PdfYCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
						break;
					}
				case PdfContentStreamOperatorType.SetFillColorSpace:
					{
						PdfCosName resourceName = null;
						PdfCosObject Queue = null;

						if (objectOperands.Count > 0)
						{
							resourceName = objectOperands[0] as PdfCosName;

							PdfContentStreamContainer tool = context as PdfContentStreamContainer;

							// The resource lookup runs only when an operand exists. The context
							// must be a PdfContentStreamContainer here or the call throws.
							Queue = tool.GetColorSpaceResource(resourceName);

							// A name that is not a key in the resource dictionary is passed
							// through as it is, so CreateFromCosColorSpace can read the name
							// itself. With no operands at all, null is passed.
							if (Queue == null)
							{
								Queue = resourceName;
							}
						}

						neuCaption = new PdfSetFillColorSpaceOperator(resourceName, PdfColorSpace.CreateFromCosColorSpace(Queue));

						neuCaption.Context = context as PdfContentStreamContainer;

						break;
					}
				case PdfContentStreamOperatorType.SetStrokeColorSpace:
					{
						PdfCosName resourceName = null;
						PdfCosObject Queue = null;

						if (objectOperands.Count > 0)
						{
							resourceName = objectOperands[0] as PdfCosName;

							PdfContentStreamContainer tool = context as PdfContentStreamContainer;

							Queue = tool.GetColorSpaceResource(resourceName);

							if (Queue == null)
							{
								Queue = resourceName;
							}
						}

						neuCaption = new PdfSetStrokeColorSpaceOperator(resourceName, PdfColorSpace.CreateFromCosColorSpace(Queue));

						neuCaption.Context = context as PdfContentStreamContainer;

						break;
					}
				case PdfContentStreamOperatorType.SetGraphicsState:
					{
						PdfCosName user1 = null;

						if (objectOperands.Count > 0)
						{
							user1 = objectOperands[0] as PdfCosName;
						}

						neuCaption = new PdfSetGraphicsStateOperator(user1);

						break;
					}
				case PdfContentStreamOperatorType.SetShading:
					{
						PdfCosName resourceName = null;
						PdfCosDictionaryContainer result = null;

						if (objectOperands.Count > 0)
						{
							resourceName = objectOperands[0] as PdfCosName;

							PdfContentStreamContainer tool = context as PdfContentStreamContainer;

							// The shading is null when the resource is missing or is not a
							// PdfCosDictionaryContainer.
							result = tool.GetShadingResource(resourceName) as PdfCosDictionaryContainer;
						}

						neuCaption = new PdfSetShadingOperator(resourceName, result);

						break;
					}
				case PdfContentStreamOperatorType.SetRenderingIntent:
					{
						PdfCosName resolvedValue = null;

						if (objectOperands.Count > 0)
						{
							resolvedValue = objectOperands[0] as PdfCosName;
						}

						neuCaption = new PdfSetRenderingIntentOperator(resolvedValue);

						break;
					}

				case PdfContentStreamOperatorType.BeginMarkedContentPropertyList:
					{
						PdfCosName tag = null;

						if (objectOperands.Count > 0)
						{
							tag = objectOperands[0] as PdfCosName;
						}

						// This case expects two object operands, the tag and the property list.
						// The second one is read without a count check.
						neuCaption = new PdfBeginMarkedContentPropertyListOperator(tag, objectOperands[1]);

						break;
					}

				case PdfContentStreamOperatorType.BeginMarkedContent:
					{
						PdfCosName user1 = null;

						if (objectOperands.Count > 0)
						{
							user1 = objectOperands[0] as PdfCosName;
						}

						neuCaption = new PdfBeginMarkedContentOperator(user1);

						break;
					}

				case PdfContentStreamOperatorType.DefineMarkedContentPropertyList:
					{
						PdfCosName key = null;

						if (objectOperands.Count > 0)
						{
							key = objectOperands[0] as PdfCosName;
						}

						neuCaption = new PdfDefineMarkedContentPropertyListOperator(key, objectOperands[1]);

						break;
					}

				case PdfContentStreamOperatorType.DefineMarkedContent:
					{
						PdfCosName tag = null;

						if (objectOperands.Count > 0)
						{
							tag = objectOperands[0] as PdfCosName;
						}

						neuCaption = new PdfDefineMarkedContentOperator(tag);

						break;
					}
				case PdfContentStreamOperatorType.SetLineDashPattern:
					{
						PdfCosArray array = null;

						if (objectOperands.Count > 0)
						{
							array = objectOperands[0] as PdfCosArray;
						}

						// The dash array is null when the first operand is missing or is not an
						// array. The phase always comes from the first numeric operand.
						double[] dash = array != null ? array.ToDoubleArray() : null;

						neuCaption = new PdfSetLineDashPatternOperator(dash, doubleOperands[1]);

						break;
					}

				case PdfContentStreamOperatorType.DisplayXObject:
					{
						string subtype = null;

						// This requires at least one object operand. A resource that cannot be
						// found leaves the subtype null.
						PdfCosName resourceName = objectOperands[0] as PdfCosName;

						PdfContentStreamContainer tool = context as PdfContentStreamContainer;

						PdfCosStream Queue = tool.GetXObjectResource(resourceName);

						if (Queue != null)
						{
							subtype = Queue.GetKeyValueAsString("/Subtype", null);
						}

						// Only an XObject whose /Subtype is /Image becomes an image operator.
						// Every other case, including a missing resource, is handled as a form.
						if (subtype == "/Image")
						{
							neuCaption = new PdfDisplayImageXObjectOperator(objectOperands[0] as PdfCosName, Queue);
						}
						else
						{
							neuCaption = new PdfDisplayFormXObjectOperator(objectOperands[0] as PdfCosName);
						}

						neuCaption.Context = tool;

						break;
					}

				case PdfContentStreamOperatorType.SetTextFontAndSize:
					{
						PdfCosName resourceName = null;
						PdfFont font = null;

						if (objectOperands.Count > 0)
						{
							resourceName = objectOperands[0] as PdfCosName;

							PdfContentStreamContainer tool = context as PdfContentStreamContainer;

							PdfCosDictionary Queue = tool.GetFontResource(resourceName);

							if (Queue != null)
							{
								font = PdfFont.CreateFont(Queue);
							}
						}

						PdfSetTextFontAndSizeOperator neuCaption2 = new PdfSetTextFontAndSizeOperator(resourceName, doubleOperands[1], font);

						neuCaption2.Context = context as PdfContentStreamContainer;

						// The decoder follows the most recent font-and-size operator. It is reset
						// to null so a decoder built for an earlier font is never kept once a font
						// fails to load.
						if (font != null)
						{
							fontDecoder = new FontDecoder(font.FontDictionary, null);
						}
						else
						{
							fontDecoder = null;
						}

						neuCaption = neuCaption2;

						break;
					}

				case PdfContentStreamOperatorType.ShowText:
					{
						PdfCosString user1 = null;

						if (objectOperands.Count > 0)
						{
							user1 = objectOperands[0] as PdfCosString;
						}

						neuCaption = new PdfShowTextOperator(user1);

						break;
					}

				case PdfContentStreamOperatorType.ShowText2:
					{
						PdfCosArray array = null;

						if (objectOperands.Count > 0)
						{
							array = objectOperands[0] as PdfCosArray;
						}

						neuCaption = new PdfShowText2Operator(array);

						break;
					}

				case PdfContentStreamOperatorType.ShowText3:
					{
						PdfCosString user1 = null;

						if (objectOperands.Count > 0)
						{
							user1 = objectOperands[0] as PdfCosString;
						}

						neuCaption = new PdfShowText3Operator(user1);

						break;
					}

				case PdfContentStreamOperatorType.ShowText4:
					{
						PdfCosString user1 = null;

						if (objectOperands.Count > 0)
						{
							user1 = objectOperands[0] as PdfCosString;
						}

						neuCaption = new PdfShowText4Operator(user1, doubleOperands[1], doubleOperands[2]);

						break;
					}

				case PdfContentStreamOperatorType.BeginImage:
					{
						// The inline image dictionary is parsed from workBuffer starting at offset
						// 0.
						PdfCosDictionary imageDictionary = lexer.ParseDictionary(workBuffer, 0L, 0);

						PdfVisualImage imageData = HandleInlineImage(context as PdfContentStreamContainer, imageDictionary, true);

						// The buffer is sized to the exact stream length. A MemoryStream over a
						// fixed array cannot grow, so it holds the data with no spare bytes.
						byte[] dataBuffer = new byte[imageData.ImageStream.Length];

						System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(dataBuffer);

						imageData.ImageStream.WriteTo(memoryStream);

						// For image masks every bit of the sample data is flipped. For example,
						// 0x0F becomes 0xF0.
						if (imageData.IsImageMask)
						{
							for (int i = 0; i < dataBuffer.Length; i++)
							{
								dataBuffer[i] = (byte)~dataBuffer[i];
							}
						}

						neuCaption = new PdfBeginImageDataOperator(imageDictionary, dataBuffer);

						break;
					}
			}

			// A null here means the operator type was not handled, and nothing is forwarded.
			if (neuCaption != null)
			{
				transform.ProcessOperator(neuCaption);
			}
		}
	}
}
