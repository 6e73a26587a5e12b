/*
 * Translates between page-drawing operators and their text codes in both directions. Writing looks
 * the operator's type up in a static table and writes that code to a stream. Parsing goes the
 * other way without the table, turning the code's characters or bytes straight into a type value
 * by arithmetic. A round trip needs each type written to have a table entry, and needs that type's
 * enum value to equal the packed value of its code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// A page-drawing operator, with a static table mapping each operator type to the text code it
    /// is written as.
    /// </summary>
    public class PdfContentStreamOperator
    {
        /// <summary>
        /// Set only from inside the assembly; nothing in this class reads it except the Context
        /// property.
        /// </summary>
        private PdfContentStreamContainer contentStreamContainer;

        /// <summary>
        /// This one value is the key for OpCode and Write, and for a parsed operator it also holds
        /// the packed character code.
        /// </summary>
        private PdfContentStreamOperatorType type;

    	/// <summary>
    	/// Shared by every instance and filled once in the static constructor; the rest of the
    	/// class only reads from it.
    	/// </summary>
    	private static Dictionary<PdfContentStreamOperatorType, string> opCodeTable;
		
		static PdfContentStreamOperator()
		{
			// Every type that OpCode, Write or GetOpCode can be asked for must have
			// an entry, or the lookup throws KeyNotFoundException.
			opCodeTable = new Dictionary<PdfContentStreamOperatorType, string>();
			// Case matters here: "b" and "B" are separate operators, and packed they also differ,
			// 98 against 66.
			opCodeTable[PdfContentStreamOperatorType.CloseFillNonZeroStroke] = "b";
			opCodeTable[PdfContentStreamOperatorType.FillNonZeroStroke] = "B";
			opCodeTable[PdfContentStreamOperatorType.CloseFillEvenOddStroke] = "b*";
			opCodeTable[PdfContentStreamOperatorType.FillEvenOddStroke] = "B*";
			opCodeTable[PdfContentStreamOperatorType.BeginMarkedContentPropertyList] = "BDC";
			opCodeTable[PdfContentStreamOperatorType.BeginImage] = "BI";
			opCodeTable[PdfContentStreamOperatorType.BeginMarkedContent] = "BMC";
			opCodeTable[PdfContentStreamOperatorType.BeginText] = "BT";
			opCodeTable[PdfContentStreamOperatorType.BeginCompatibilitySection] = "BX";
			opCodeTable[PdfContentStreamOperatorType.CCurveTo] = "c";
			opCodeTable[PdfContentStreamOperatorType.ConcatenateMatrix] = "cm";
			opCodeTable[PdfContentStreamOperatorType.SetFillColorSpace] = "cs";
			opCodeTable[PdfContentStreamOperatorType.SetStrokeColorSpace] = "CS";
			opCodeTable[PdfContentStreamOperatorType.SetLineDashPattern] = "d";
			opCodeTable[PdfContentStreamOperatorType.SetType3GlyphWidth] = "d0";
			opCodeTable[PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox] = "d1";
			opCodeTable[PdfContentStreamOperatorType.DisplayXObject] = "Do";
			opCodeTable[PdfContentStreamOperatorType.DefineMarkedContentPropertyList] = "DP";
			opCodeTable[PdfContentStreamOperatorType.EndImage] = "EI";
			opCodeTable[PdfContentStreamOperatorType.EndMarkedContent] = "EMC";
			opCodeTable[PdfContentStreamOperatorType.EndText] = "ET";
			opCodeTable[PdfContentStreamOperatorType.EndCompatibilitySection] = "EX";
			opCodeTable[PdfContentStreamOperatorType.FillNonZero] = "f";
			// "F" is a second code for the non-zero fill, kept separate from "f" so each code can
			// be written back as it was read.
			opCodeTable[PdfContentStreamOperatorType.FillNonZero2] = "F";
			opCodeTable[PdfContentStreamOperatorType.FillOddEven] = "f*";
			opCodeTable[PdfContentStreamOperatorType.SetGrayFill] = "g";
			opCodeTable[PdfContentStreamOperatorType.SetGrayStroke] = "G";
			opCodeTable[PdfContentStreamOperatorType.SetGraphicsState] = "gs";
			opCodeTable[PdfContentStreamOperatorType.CloseSubpath] = "h";
			opCodeTable[PdfContentStreamOperatorType.SetFlatnessTolerance] = "i";
			opCodeTable[PdfContentStreamOperatorType.BeginImageData] = "ID";
			opCodeTable[PdfContentStreamOperatorType.SetLineJoin] = "j";
			opCodeTable[PdfContentStreamOperatorType.SetLineCap] = "J";
			opCodeTable[PdfContentStreamOperatorType.SetCmykFill] = "k";
			opCodeTable[PdfContentStreamOperatorType.SetCmykStroke] = "K";
			opCodeTable[PdfContentStreamOperatorType.LineTo] = "l";
			opCodeTable[PdfContentStreamOperatorType.MoveTo] = "m";
			opCodeTable[PdfContentStreamOperatorType.SetMiterLimit] = "M";
			opCodeTable[PdfContentStreamOperatorType.DefineMarkedContent] = "MP";
			opCodeTable[PdfContentStreamOperatorType.EndPath] = "n";
			opCodeTable[PdfContentStreamOperatorType.SaveGraphicsState] = "q";
			opCodeTable[PdfContentStreamOperatorType.RestoreGraphicsState] = "Q";
			opCodeTable[PdfContentStreamOperatorType.Rectangle] = "re";
			opCodeTable[PdfContentStreamOperatorType.SetRgbFill] = "rg";
			opCodeTable[PdfContentStreamOperatorType.SetRgbStroke] = "RG";
			opCodeTable[PdfContentStreamOperatorType.SetRenderingIntent] = "ri";
			opCodeTable[PdfContentStreamOperatorType.CloseStroke] = "s";
			opCodeTable[PdfContentStreamOperatorType.Stroke] = "S";
			opCodeTable[PdfContentStreamOperatorType.SetFillColor] = "sc";
			opCodeTable[PdfContentStreamOperatorType.SetStrokeColor] = "SC";
			opCodeTable[PdfContentStreamOperatorType.SetFillColorN] = "scn";
			opCodeTable[PdfContentStreamOperatorType.SetStrokeColorN] = "SCN";
			opCodeTable[PdfContentStreamOperatorType.SetShading] = "sh";
			opCodeTable[PdfContentStreamOperatorType.MoveStartNextTextLine] = "T*";
			opCodeTable[PdfContentStreamOperatorType.SetCharacterSpacing] = "Tc";
			opCodeTable[PdfContentStreamOperatorType.MoveTextPosition] = "Td";
			opCodeTable[PdfContentStreamOperatorType.MoveTextPositionSetLeading] = "TD";
			opCodeTable[PdfContentStreamOperatorType.SetTextFontAndSize] = "Tf";
			opCodeTable[PdfContentStreamOperatorType.ShowText] = "Tj";
			opCodeTable[PdfContentStreamOperatorType.ShowText2] = "TJ";
			opCodeTable[PdfContentStreamOperatorType.SetTextLeading] = "TL";
			opCodeTable[PdfContentStreamOperatorType.SetTextMatrix] = "Tm";
			opCodeTable[PdfContentStreamOperatorType.SetTextRendering] = "Tr";
			opCodeTable[PdfContentStreamOperatorType.SetTextRise] = "Ts";
			opCodeTable[PdfContentStreamOperatorType.SetWordSpacing] = "Tw";
			opCodeTable[PdfContentStreamOperatorType.SetTextHorizontalScaling] = "Tz";
			opCodeTable[PdfContentStreamOperatorType.VCurveTo] = "v";
			opCodeTable[PdfContentStreamOperatorType.SetLineWidth] = "w";
			opCodeTable[PdfContentStreamOperatorType.SetClipNonZero] = "W";
			opCodeTable[PdfContentStreamOperatorType.SetClipEvenOdd] = "W*";
			opCodeTable[PdfContentStreamOperatorType.YCurveTo] = "y";
			// The quote and double-quote text operators use the character itself as their code.
			opCodeTable[PdfContentStreamOperatorType.ShowText3] = "'";
			opCodeTable[PdfContentStreamOperatorType.ShowText4] = "\"";
		}


		/// <summary>
		/// No container is attached here, so Context stays null until it is assigned inside the
		/// assembly.
		/// </summary>
		public PdfContentStreamOperator(PdfContentStreamOperatorType type)
		{
			this.type = type;
		}
		
        public PdfContentStreamContainer Context
        {
            get
            {
                return contentStreamContainer;
            }
            internal set
            {
                contentStreamContainer = value;
            }
        }

        public PdfContentStreamOperatorType Type
        {
            get
            {
                return type;
            }
            // The setter is public, so changing Type also changes what OpCode returns and what
            // Write emits.
            set
            {
                type = value;
            }
        }

        public string OpCode
        {
			get
			{
				// Throws for a type that has no entry in the table.
				return opCodeTable[type];
			}
        }



		#region Internal methods
        /// <summary>
        /// The base version writes only the code text, with no operands and no separator.
        /// </summary>
        internal virtual void Write(Stream stream)
        {
            ContentStreamWriter.WriteString(stream, PdfContentStreamOperator.opCodeTable[type]);
        }

        /// <summary>
        /// Packs the operator characters big-endian into one int, so "re" becomes 'r'*256 + 'e' =
        /// 114*256 + 101 = 29285. The enum values must use the same packing for parsing to work.
        /// </summary>
        static internal PdfContentStreamOperatorType GetOperatorType(string text)
        {
            // v accumulates the result and st is the weight of the current character.
            int v = 0;
            int st = 1;
            // The loop walks from the last character, so the rightmost character gets weight 1;
            // for "b*" that gives 42 + 98*256 = 25130.
            for (int j = text.Length - 1; j >= 0; j--)
            {
                // Codes longer than four characters overflow the int.
                v += ((int)text[j] * st);
                // Each step to the left multiplies the weight by 256, one byte per character.
                st = st * 256;
            }
            // Text that matches no operator still casts to an enum value without any error, so
            // callers have to check the result themselves.
            return (PdfContentStreamOperatorType)v;
        }

		/// <summary>
		/// For every type in the table this reverses the parse, giving back the code text; a type
		/// with no entry throws.
		/// </summary>
		static internal string GetOpCode(PdfContentStreamOperatorType operatorType)
		{
			return PdfContentStreamOperator.opCodeTable[operatorType];
		}

        /// <summary>
        /// Same packing as GetOperatorType, but over the first length bytes of a buffer, so no
        /// string is allocated while parsing.
        /// </summary>
        static internal PdfContentStreamOperatorType GetOperatorType(byte[] data, int length)
        {
            // Only the first length bytes are read, so the buffer may be longer than the operator;
            // a length beyond the buffer throws.
            int v = 0;
            int st = 1;
            for (int j = length - 1; j >= 0; j--)
            {
                // Bytes are unsigned, 0 to 255, so for characters below 256 this gives the same
                // value as the string version.
                v += (data[j] * st);
                st = st * 256;
            }
            return (PdfContentStreamOperatorType)v;
        }
		#endregion
	}
}
