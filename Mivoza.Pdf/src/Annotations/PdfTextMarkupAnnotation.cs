/*
 * Models text markup annotations (highlight, squiggly, strikeout and underline) by reading and
 * writing the Subtype, C, Rect and QuadPoints entries of the annotation dictionary inherited from
 * PdfMarkupAnnotation. Setting a different markup type, a rectangle or a colour calls
 * GenerateAppearance. GenerateAppearance reads those values back and rebuilds the normal
 * appearance as a Flate-compressed form XObject. Because of that read-back, the public constructor
 * writes subtype, rectangle and colour before its first GenerateAppearance call.
 */
using System;

using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
        /// <summary>
        /// A text markup annotation (PDF 1.3) used for marking purpose.
        /// </summary>
	public class PdfTextMarkupAnnotation : PdfMarkupAnnotation
	{
		#region Constructors	       

		/// <summary>
                /// Creates new text markup annotation instance.
	        /// Default type is PdfTextMarkupAnnotationType.Highlight.
		/// </summary>
                public PdfTextMarkupAnnotation()
		{
			// A new annotation starts as a highlight over a unit rectangle with an RGB colour of 1
			// 1 0. These values must be in place before GenerateAppearance runs, because it reads the
			// subtype, bounds and colour back from the dictionary.
			AnnotationDictionary[PdfNames.Subtype] = PdfNames.Highlight;
			AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1});
                        AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[3] { 1, 1, 0 });
			annotationType = PdfAnnotationType.TextMarkup;
			GenerateAppearance();
		}

		internal PdfTextMarkupAnnotation(PdfCosDictionary dictionary)
			: base(dictionary)
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets text markup annotation type.
		/// </summary>
		public PdfTextMarkupAnnotationType TextMarkupType
               {
                      get
                      {
                          PdfTextMarkupAnnotationType result = PdfTextMarkupAnnotationType.Highlight;
                          // Subtype names are compared with their leading slash; a missing or
                          // unlisted subtype reads as Highlight.
                          string subtype = AnnotationDictionary.GetKeyValueAsString("/Subtype", String.Empty);
                          if (subtype == "/Highlight")
		          {
                              result = PdfTextMarkupAnnotationType.Highlight;
			  }
                          else if (subtype == "/Squiggly")
                          {
                              result = PdfTextMarkupAnnotationType.Squiggly;
			  }
                          else if (subtype == "/StrikeOut")
                          {
                              result = PdfTextMarkupAnnotationType.StrikeOut;
			  }
                          else if (subtype == "/Underline")
                          {
                              result = PdfTextMarkupAnnotationType.Underline;
			  }
                          return result;
                      }
                      set
                      {
                          // Setting the current type again does nothing. A new type is written as
                          // a slash plus the enum member's name, so Squiggly becomes /Squiggly,
                          // matching the names the getter compares.
                          if (value != TextMarkupType)
                          {
				AnnotationDictionary[PdfNames.Subtype] = new PdfCosName("/" + value.ToString());
				GenerateAppearance();
                          }
                      }
               }

              internal override PdfStandardRectangle Rectangle
	      {
		get
		{
		    return base.Rectangle;
		}
		set
		{
		    // After storing the bounds, QuadPoints is set to one quadrilateral over the whole
		    // rectangle in the order upper-left, upper-right, lower-left, lower-right; for LLX 10,
		    // LLY 20, URX 110, URY 40 it is 10 40 110 40 10 20 110 20.
		    base.Rectangle = value;
                    //http://www.adobe.com/devnet/pdf/datasheets/fpintentbest.html
                    AnnotationDictionary[PdfNames.QuadPoints] = new PdfCosArray(new double[8]
                    {
                        value.LLX,//1
                        value.URY,//2
                        value.URX,//3
                        value.URY,//4
                        value.LLX,//1
                        value.LLY,//2
                        value.URX,//3
                        value.LLY//4
	            });
                    // The appearance box depends on the new width and height, so it is rebuilt
                    // only after both entries are written.
                    GenerateAppearance();
		}
              }

		/// <summary>
		/// Gets or sets text markup annotation color.
		/// Color can be Gray, Rgb or Cmyk.
		/// </summary>
        public PdfColor TextMarkupColor
		{
			get
			{
				PdfColor result = null;
                                // Array length selects the colour space: one component is gray,
                                // three RGB and four CMYK; any other length, or no C array, gives
                                // null.
                                PdfCosArray arr = AnnotationDictionary[PdfNames.C] as PdfCosArray;
				if (arr != null)
				{
					double[] color = arr.ToDoubleArray();
					switch (color.Length)
					{
						case 1:
							result = new PdfGrayColor(color[0]);
							break;
						case 3:
							// RGB components in 0..1 are scaled to bytes with rounding, so 0.5
							// becomes (byte)(127.5 + 0.5) = 128.
							result = new PdfRgbColor((byte)(color[0] * 255d + 0.5), (byte)(color[1] * 255d + 0.5), (byte)(color[2] * 255d + 0.5));
							break;
						case 4:
							result = new PdfCmykColor(color[0], color[1], color[2], color[3]);
							break;
					}
				}
				return result;
			}
			set
			{
				if (value != null)
				{
					// Only gray, RGB and CMYK colours are accepted, matching the three array
					// lengths the getter can read back.
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
                                                throw new ArgumentOutOfRangeException("TextMarkupColor", "TextMarkupColor must be Gray, RGB or CMYK.");
					}
					double[] dbl = value.Components;
                                        AnnotationDictionary[PdfNames.C] = new PdfCosArray(dbl);
				}
				else
				{
                                        // With a null colour, GenerateAppearance writes no drawing
                                        // operators and leaves only any graphics-state prefix.
                                        AnnotationDictionary[PdfNames.C] = null;
				}
				GenerateAppearance();
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Builds a new form XObject on each call and replaces the whole AP dictionary with one
		/// that holds only this normal appearance.
		/// </summary>
		internal override void GenerateAppearance()
		{
			PdfCosStream ds = new PdfCosStream();
			ds[PdfNames.Type] = PdfNames.XObject;
			ds[PdfNames.Subtype] = PdfNames.Form;
			ds[PdfNames.FormType] = new PdfCosNumber(1);

			PdfCosArray procset = new PdfCosArray();
			procset.Add(PdfNames.PDF);

			PdfCosDictionary res = new PdfCosDictionary();
			res[PdfNames.ProcSet] = procset;

			string prefix = "";

                        // Highlights always get a Multiply blend graphics state named
                        // MultiplyBlendMode and never reach the opacity branch. Other types get a
                        // state with CA and ca both set to Opacity, plus Multiply, only when
                        // Opacity is at least 0 and below 1. The gs operator in prefix selects
                        // that state before any drawing.
                        if (TextMarkupType == PdfTextMarkupAnnotationType.Highlight)
			{
				PdfCosDictionaryContainer gs = new PdfCosDictionaryContainer();
				gs[PdfNames.Type] = PdfNames.ExtGState;
				gs[PdfNames.BM] = PdfNames.Multiply; //blendmode
                                PdfCosDictionary opd = new PdfCosDictionary();
                                opd["/MultiplyBlendMode"] = gs;
                                res[PdfNames.ExtGState] = opd;
                                prefix = "/MultiplyBlendMode gs\r\n";
			}
			else if (Opacity < 1 && Opacity >= 0)
			{
				PdfCosDictionaryContainer gs = new PdfCosDictionaryContainer();
				gs[PdfNames.Type] = PdfNames.ExtGState;
				gs[PdfNames.CA] = new PdfCosNumber(Opacity);
				gs[PdfNames.ca] = new PdfCosNumber(Opacity);
				gs[PdfNames.BM] = PdfNames.Multiply; //blendmode
                                PdfCosDictionary opd = new PdfCosDictionary();
                                opd["/Opacity"] = gs;
                                res[PdfNames.ExtGState] = opd;
                                prefix = "/Opacity gs\r\n";
			}
			ds[PdfNames.Resources] = res;

			PdfStandardRectangle bbox = Rectangle;

			double width = bbox.Width;
			double height = bbox.Height;

			int rotation = Rotation;

			// For quarter turns, width and height swap; a 100 by 20 rectangle at rotation 90 gets
			// a BBox of 0 0 20 100.
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				width = bbox.Height;
				height = bbox.Width;
			}

			double[] w = new double[4] { 0, 0, width, height };
			ds[PdfNames.BBox] = new PdfCosArray(w);

                        double[] stm = PdfContentStreamWriter.GetRotationMatrix(w, rotation);
                        ds[PdfNames.Matrix] = new PdfCosArray(stm);

			ds.InternalStream = new PdfBlockStream();

			ContentStreamWriter.WriteString(ds.InternalStream, prefix);

			PdfColor color = TextMarkupColor;
			if (color != null)
			{
				// GetComponents fills the shared doubleBuffer with the colour's components, and
				// its return value tells WriteColor how to read them. The last WriteColor argument
				// is false for the filled highlight and true for the stroked lines.
				int cspace = color.GetComponents(doubleBuffer, 0);

                            switch (TextMarkupType)
                            {
                                case PdfTextMarkupAnnotationType.Highlight:
                                {
                                    // A highlight fills a rectangle at 0 0 with the full box width
                                    // and height, using re and f.
                                    ContentStreamWriter.WriteColor(ds.InternalStream, doubleBuffer, 0, cspace, false);

                                    ContentStreamWriter.WriteString(ds.InternalStream, "0 0 ");

								    ContentStreamWriter.WriteNumbers(ds.InternalStream, width, height);

								    ContentStreamWriter.WriteString(ds.InternalStream, "re f");

                                    break;
                                }
                                case PdfTextMarkupAnnotationType.Underline:
                                {
                                    // Underline strokes a 1-unit-wide line half a unit above the
                                    // bottom edge, from x 0 to the box width.
                                    ContentStreamWriter.WriteString(ds.InternalStream, "1 w ");

                                    ContentStreamWriter.WriteColor(ds.InternalStream, doubleBuffer, 0, cspace, true);

                                    ContentStreamWriter.WriteString(ds.InternalStream, "0 0.5 m ");

								    ContentStreamWriter.WriteNumbers(ds.InternalStream, width);

								    ContentStreamWriter.WriteString(ds.InternalStream, "0.5 l S");

                                    break;
                                }
                                case PdfTextMarkupAnnotationType.StrikeOut:
                                {
                                    // Strikeout strokes across the middle of the box: a height of
                                    // 20 puts the line at y 10, from x 0 to the width.
                                    ContentStreamWriter.WriteColor(ds.InternalStream, doubleBuffer, 0, cspace, true);

                                    ContentStreamWriter.WriteString(ds.InternalStream, "0 ");

								    ContentStreamWriter.WriteNumbers(ds.InternalStream, height / 2);

								    ContentStreamWriter.WriteString(ds.InternalStream, "m ");

								    ContentStreamWriter.WriteNumbers(ds.InternalStream, width, height / 2);

								    ContentStreamWriter.WriteString(ds.InternalStream, " l S");

                                    break;
                                }
                                case PdfTextMarkupAnnotationType.Squiggly:
                                {
                                    ContentStreamWriter.WriteColor(ds.InternalStream, doubleBuffer, 0, cspace, true);

                                    ContentStreamWriter.WriteString(ds.InternalStream, "0 0 m ");

									// The squiggle zigzags in steps of 2. Each vertex moves 2 to
									// the right and alternates between y 2 and y 0, stopping
									// before the width. A width of 7 gives vertices at x 2, 4 and
									// 6 with y 2, 0 and 2.
									double delta = 2;

									bool toggle = true;

								    for (double offset = 2; offset < width; offset = offset + delta)
                                    {
                                        ContentStreamWriter.WriteNumbers(ds.InternalStream, offset, toggle ? delta : 0);
                                        ContentStreamWriter.WriteString(ds.InternalStream, "l ");
                                        toggle = !toggle;
									}
								    ContentStreamWriter.WriteString(ds.InternalStream, "S");

                                    break;
                                }
                            }
			}

			// Compression happens after all content is written, and Filter must name FlateDecode
			// so readers decode the stream.
			ds.InternalStream = StreamFilters.EncodeFlate(ds.InternalStream);
			ds[PdfNames.Filter] = PdfNames.FlateDecode;

			PdfCosDictionary ap = new PdfCosDictionary();
			ap[PdfNames.N] = ds;

			AnnotationDictionary[PdfNames.AP] = ap;
		}

		#endregion
	}
}
