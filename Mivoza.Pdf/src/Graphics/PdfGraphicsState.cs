using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Graphics state of a content stream: transformation, line and colour settings, text state.
	/// The content parsers keep one per q/Q level; PdfGraphics uses it to write only the pen and
	/// brush settings that changed.
	/// </summary>
	public class PdfGraphicsState
	{
		public PdfMatrix CTM = new PdfMatrix();
		public PdfMatrix Tm = new PdfMatrix();
		public PdfMatrix Tlm = new PdfMatrix();
		public double LineWidth = 1;
		public PdfLineCap LineCap;
		public PdfLineJoin LineJoin;
		public double MiterLimit = 10;
		public double[] DashPattern;
		public double DashPhase;
		public PdfColorSpace StrokeColorSpace = new PdfGrayColorSpace();
		public PdfColorSpace FillColorSpace = new PdfGrayColorSpace();
		public double[] StrokeColor = new double[1];
		public double[] FillColor = new double[1];
		public string StrokeColorSpaceID = "/DeviceGray";
		public string FillColorSpaceID = "/DeviceGray";
		public string StrokePatternColorID;
		public string FillPatternColorID;
		public PdfCosDictionary FontDictionary;
		public string FontDictionaryID;
		public double FontSize;
		public double CharacterSpacing;
		public double WordSpacing;
		public double HorizontalScaling = 1;
		public double TextLeading;
		public double TextRise;
		public PdfTextRenderingMode TextRenderingMode;
		public double FillAlpha = 1;
		public double StrokeAlpha = 1;
		public PdfBlendMode BlendMode;

		/// <summary>
		/// Current clipping path.
		/// </summary>
		internal PdfPathVisualObject ClippingPath;

		/// <summary>
		/// Name of the last ExtGState set with "gs".
		/// </summary>
		internal string ExtGStateName;

		public PdfGraphicsState()
		{
		}

		/// <summary>
		/// Matrices, the dash array and both colour arrays are copied, so later changes to the copy
		/// do not leak back into the saved level. Colour spaces, the font dictionary and the
		/// clipping path are shared by reference.
		/// </summary>
		public PdfGraphicsState(PdfGraphicsState source)
		{
			CTM = new PdfMatrix(source.CTM);
			Tm = new PdfMatrix(source.Tm);
			Tlm = new PdfMatrix(source.Tlm);
			LineWidth = source.LineWidth;
			LineCap = source.LineCap;
			LineJoin = source.LineJoin;
			MiterLimit = source.MiterLimit;
			// A null dash pattern stays null instead of becoming an empty array.
			DashPattern = source.DashPattern == null ? null : (double[])source.DashPattern.Clone();
			DashPhase = source.DashPhase;
			StrokeColorSpace = source.StrokeColorSpace;
			FillColorSpace = source.FillColorSpace;
			StrokeColor = (double[])source.StrokeColor.Clone();
			FillColor = (double[])source.FillColor.Clone();
			StrokeColorSpaceID = source.StrokeColorSpaceID;
			FillColorSpaceID = source.FillColorSpaceID;
			StrokePatternColorID = source.StrokePatternColorID;
			FillPatternColorID = source.FillPatternColorID;
			FontDictionary = source.FontDictionary;
			FontDictionaryID = source.FontDictionaryID;
			FontSize = source.FontSize;
			CharacterSpacing = source.CharacterSpacing;
			WordSpacing = source.WordSpacing;
			HorizontalScaling = source.HorizontalScaling;
			TextLeading = source.TextLeading;
			TextRise = source.TextRise;
			TextRenderingMode = source.TextRenderingMode;
			FillAlpha = source.FillAlpha;
			StrokeAlpha = source.StrokeAlpha;
			BlendMode = source.BlendMode;
			ClippingPath = source.ClippingPath;
			ExtGStateName = source.ExtGStateName;
		}

		/// <summary>
		/// PostScript name of the current font (its /BaseFont without the slash).
		/// </summary>
		internal string GetFontName()
		{
			// With no font, or no /BaseFont, the result is an empty string. "/Helvetica" becomes
			// "Helvetica".
			string name = FontDictionary == null ? "" : FontDictionary.GetKeyValueAsString("/BaseFont", "");
			return name.StartsWith("/") ? name.Substring(1) : name;
		}

		/// <summary>
		/// Writes the pen settings that differ from this state and records them.
		/// </summary>
		internal void Apply(Stream stream, PdfPen pen, PdfContentStreamContainer container)
		{
			// A null pen writes nothing and leaves the recorded state unchanged.
			if (pen == null)
			{
				return;
			}

			if (LineWidth != pen.Width)
			{
				LineWidth = pen.Width;
				PdfContentStreamWriter.SetLineWidth(stream, LineWidth);
			}
			if (LineCap != pen.LineCap)
			{
				LineCap = pen.LineCap;
				PdfContentStreamWriter.SetLineCap(stream, (int)LineCap);
			}
			if (LineJoin != pen.LineJoin)
			{
				LineJoin = pen.LineJoin;
				PdfContentStreamWriter.SetLineJoin(stream, (int)LineJoin);
			}
			// Null is compared as an empty array, so a null pattern and an empty one count as the
			// same. A change of phase alone rewrites both values.
			if (DashPhase != pen.DashOffset || !SameValues(DashPattern ?? new double[0], pen.DashPattern ?? new double[0]))
			{
				// The pen's own array is stored, not a copy.
				DashPattern = pen.DashPattern;
				DashPhase = pen.DashOffset;
				PdfContentStreamWriter.SetDashPattern(stream, DashPattern, DashPhase);
			}

			// The stroke colour is written after the line settings.
			WriteColor(stream, pen.Color, container, true);
		}

		/// <summary>
		/// Writes the brush colour when it differs from the fill colour of this state.
		/// </summary>
		internal void Apply(Stream stream, PdfBrush brush, PdfContentStreamContainer container)
		{
			if (brush != null)
			{
				WriteColor(stream, brush.Color, container, false);
			}
		}

		internal void Apply(Stream stream, PdfColor fillColor, PdfContentStreamContainer container)
		{
			WriteColor(stream, fillColor, container, false);
		}

		private void WriteColor(Stream stream, PdfColor color, PdfContentStreamContainer container, bool stroke)
		{
			if (color == null)
			{
				return;
			}

			// Pattern colours always use the "/Pattern" space name, and their pattern becomes a
			// resource. Any other space is registered with the container, which returns its
			// resource name.
			PdfPatternColorSpace patternSpace = color.ColorSpace as PdfPatternColorSpace;
			string spaceID = patternSpace != null ? "/Pattern" : container.AddColorSpaceResource(color.ColorSpace);
			string patternID = patternSpace != null ? container.AddPatternResource(patternSpace.Pattern) : null;
			double[] components = color.Components;

			// The space is compared by its resource name on the stroke or fill side, not by the
			// colour space object.
			bool newSpace = spaceID != (stroke ? StrokeColorSpaceID : FillColorSpaceID);
			if (newSpace)
			{
				if (stroke)
				{
					PdfContentStreamWriter.SetStrokeColorSpace(stream, spaceID);
				}
				else
				{
					PdfContentStreamWriter.SetFillColorSpace(stream, spaceID);
				}
			}

			// For a pattern, components are not compared. It is rewritten only when the space
			// changed or the pattern name differs from the recorded one.
			if (patternID != null)
			{
				if (newSpace || patternID != (stroke ? StrokePatternColorID : FillPatternColorID))
				{
					if (stroke)
					{
						PdfContentStreamWriter.SetStrokeColorN(stream, color.ColorSpace, patternID, null, 0, 0);
					}
					else
					{
						PdfContentStreamWriter.SetFillColorN(stream, color.ColorSpace, patternID, null, 0, 0);
					}
				}
			}
			else if (newSpace || !SameValues(components, stroke ? StrokeColor : FillColor))
			{
				if (stroke)
				{
					PdfContentStreamWriter.SetStrokeColor(stream, color.ColorSpace, components, 0, components.Length);
				}
				else
				{
					PdfContentStreamWriter.SetFillColor(stream, color.ColorSpace, components, 0, components.Length);
				}
			}

			// The colour is recorded even when nothing was written, so the next call compares
			// against it. The components array is stored as received.
			if (stroke)
			{
				StrokeColorSpace = color.ColorSpace;
				StrokeColorSpaceID = spaceID;
				StrokePatternColorID = patternID;
				StrokeColor = components;
			}
			else
			{
				FillColorSpace = color.ColorSpace;
				FillColorSpaceID = spaceID;
				FillPatternColorID = patternID;
				FillColor = components;
			}
		}

		/// <summary>
		/// Values are compared exactly. Arrays of different length are never equal, and two empty
		/// arrays are.
		/// </summary>
		private static bool SameValues(double[] first, double[] second)
		{
			if (first.Length != second.Length)
			{
				return false;
			}
			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
