/*
 * Identifies content stream operators by packing each operator's characters into one integer, one
 * byte per character, with the first character in the highest byte. To get an operator's member,
 * fold its characters left to right, shifting the running total left 8 bits before adding each
 * character. Every character code is below 256, so no two different operator strings share a
 * value. One-character operators are just the character code, so b and B differ by case alone.
 */
namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Defines PDF document content stream operator types.
	/// </summary>
	public enum PdfContentStreamOperatorType
	{
		CloseFillNonZeroStroke = (int)'b',

		FillNonZeroStroke = (int)'B',

		/// <summary>
		/// Two-character operators shift the first character by 8 bits; for example, BeginText is
		/// 'B' times 256 plus 'T', 66 * 256 + 84 = 16980.
		/// </summary>
		CloseFillEvenOddStroke = ((int)'b' << 8) + '*',

		FillEvenOddStroke = ((int)'B' << 8) + '*',

		/// <summary>
		/// Three-character operators shift the first character by 16 bits; BeginMarkedContent is 66
		/// * 65536 + 77 * 256 + 67 = 4345155.
		/// </summary>
		BeginMarkedContentPropertyList = ((int)'B' << 16) + ((int)'D' << 8) + 'C',

		BeginImage = ((int)'B' << 8) + 'I',

		BeginMarkedContent = ((int)'B' << 16) + ((int)'M' << 8) + 'C',

		BeginText = ((int)'B' << 8) + 'T',

		BeginCompatibilitySection = ((int)'B' << 8) + 'X',

		CCurveTo = (int)'c',

		ConcatenateMatrix = ((int)'c' << 8) + 'm',

		SetFillColorSpace = ((int)'c' << 8) + 's',

		SetStrokeColorSpace = ((int)'C' << 8) + 'S',

		SetLineDashPattern = (int)'d',

		SetType3GlyphWidth = ((int)'d' << 8) + '0',

		SetType3GlyphWidthAndBoundingBox = ((int)'d' << 8) + '1',

		DisplayXObject = ((int)'D' << 8) + 'o',

		DefineMarkedContentPropertyList = ((int)'D' << 8) + 'P',

		EndImage = ((int)'E' << 8) + 'I',

		EndMarkedContent = ((int)'E' << 16) + ((int)'M' << 8) + 'C',

		EndText = ((int)'E' << 8) + 'T',

		EndCompatibilitySection = ((int)'E' << 8) + 'X',

		FillNonZero = (int)'f',

		/// <summary>
		/// Upper-case F maps to a member separate from lower-case f.
		/// </summary>
		FillNonZero2 = (int)'F',

		FillOddEven = ((int)'f' << 8) + '*',

		SetGrayFill = (int)'g',

		SetGrayStroke = (int)'G',

		SetGraphicsState = ((int)'g' << 8) + 's',

		CloseSubpath = (int)'h',

		SetFlatnessTolerance = (int)'i',

		BeginImageData = ((int)'I' << 8) + 'D',
		
		SetLineJoin = (int)'j',

		SetLineCap = (int)'J',

		SetCmykFill = (int)'k',

		SetCmykStroke = (int)'K',

		LineTo = (int)'l',

		MoveTo = (int)'m',

		SetMiterLimit = (int)'M',

		DefineMarkedContent = ((int)'M' << 8) + 'P',

		EndPath = (int)'n',

		SaveGraphicsState = (int)'q',

		RestoreGraphicsState = (int)'Q',

		Rectangle = ((int)'r' << 8) + 'e',

		SetRgbFill = ((int)'r' << 8) + 'g',

		SetRgbStroke = ((int)'R' << 8) + 'G',

		SetRenderingIntent = ((int)'r' << 8) + 'i',

		CloseStroke = (int)'s',

		Stroke = (int)'S',

		SetFillColor = ((int)'s' << 8) + 'c',

		SetStrokeColor = ((int)'S' << 8) + 'C',

		SetFillColorN = ((int)'s' << 16) + ((int)'c' << 8) + 'n',

		SetStrokeColorN = ((int)'S' << 16) + ((int)'C' << 8) + 'N',

		SetShading = ((int)'s' << 8) + 'h',

		MoveStartNextTextLine = ((int)'T' << 8) + '*',

		SetCharacterSpacing = ((int)'T' << 8) + 'c',

		MoveTextPosition = ((int)'T' << 8) + 'd',

		MoveTextPositionSetLeading = ((int)'T' << 8) + 'D',

		SetTextFontAndSize = ((int)'T' << 8) + 'f',

		ShowText = ((int)'T' << 8) + 'j',

		ShowText2 = ((int)'T' << 8) + 'J',

		SetTextLeading = ((int)'T' << 8) + 'L',

		SetTextMatrix = ((int)'T' << 8) + 'm',

		SetTextRendering = ((int)'T' << 8) + 'r',

		SetTextRise = ((int)'T' << 8) + 's',

		SetWordSpacing = ((int)'T' << 8) + 'w',

		SetTextHorizontalScaling = ((int)'T' << 8) + 'z',

		VCurveTo = (int)'v',

		SetLineWidth = (int)'w',

		SetClipNonZero = (int)'W',

		SetClipEvenOdd = ((int)'W' << 8) + '*',

		YCurveTo = (int)'y',

		/// <summary>
		/// The apostrophe and double quote are one-character operators, so their members are just
		/// those character codes.
		/// </summary>
		ShowText3 = (int)'\'',

		ShowText4 = (int)'\"'
	}
}
