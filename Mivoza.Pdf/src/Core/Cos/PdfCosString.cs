/*
 * Holds a PDF string object as either text or raw bytes and writes it out as a parenthesized
 * literal. When saving, the text is encoded by PdfStringConverter unless bytes are present, which
 * take priority. The result is then passed through the writer's security handler with the object
 * number before being escaped. Setting Value clears the bytes so the new text is what gets
 * written.
 */
namespace Mivoza.Pdf.Core.Cos
{
	using System;
	using Pcl;

	public class PdfCosString : PdfCosObject
	{
		private String textValue;
		private Byte[] binaryValue;

		public PdfCosString()
		{
			objectType = PdfCosObjectType.String;
		}

		public PdfCosString(string value)
			: this()
		{
			textValue = value;
		}

		internal PdfCosString(byte[] value)
			: this()
		{
			binaryValue = value;
		}

		public String Value
		{
			get { return textValue; }
			set
			{
				textValue = value;
				// Dropping the bytes matters because WriteTo would otherwise write the old bytes
				// instead of the new text.
				binaryValue = null;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public Byte[] BinaryValue
		{
			get { return binaryValue; }
			internal set { binaryValue = value; }
		}

		public override String ToString()
		{
			return textValue;
		}

		internal override void WriteTo(SaveContext writer, Int64 objectNumber)
		{
			// Binary content, when present, replaces the encoded text.
			var data = PdfStringConverter.EncodeText(textValue);

			if (binaryValue != null)
				data = binaryValue;

			// Null data skips encryption, and the literal is then written as an empty "()".
			if (data != null)
				data = writer.SecurityHandler.Encrypt(data, (Int32)objectNumber, 0);

			WriteLiteral(writer.OutputStream, data);
		}

		internal void WriteLiteral(System.IO.Stream stream, Byte[] data)
		{
			stream.WriteByte(0x28); // (

			if (data != null)
			{
				for (Int32 i = 0; i < data.Length; i++)
				{
					// Control bytes become two-character escapes, while backslash and both
					// parentheses get a leading backslash so the literal's delimiters stay
					// balanced; other bytes pass through unchanged. For example, bytes "a(b" are
					// written as (a\(b).
					if (data[i] == 0x0A)
					{
						stream.WriteByte(0x5C); // \
						stream.WriteByte(0x6E);// n
						
					}
					else if (data[i] == 0x0D)
					{
						stream.WriteByte(0x5C); // \
						stream.WriteByte(0x72);// r
					}
					else if (data[i] == 0x09)
					{
						stream.WriteByte(0x5C); // \
						stream.WriteByte(0x74);// t

					}
					else if (data[i] == 0x08)
					{
						stream.WriteByte(0x5C); // \
						stream.WriteByte(0x62);// b

					}
					else if (data[i] == 0x0C)
					{
						stream.WriteByte(0x5C); // \
						stream.WriteByte(0x66);// f

					}
					else if (data[i] == 0x5C)
					{
						stream.WriteByte(0x5C); // \
						stream.WriteByte(0x5C);// \

					}
					else if (data[i] == 0x28)
					{
						stream.WriteByte(0x5C); // \
						stream.WriteByte(0x28);// (

					}
					else if (data[i] == 0x29)
					{
						stream.WriteByte(0x5C); // \
						stream.WriteByte(0x29);// )

					}
					else
						stream.WriteByte(data[i]);
				}
			}

			stream.WriteByte(0x29); // )
		}

		protected internal override Boolean IsLogicalMatch(PdfCosObject objectToMatch)
		{
			var item = objectToMatch as PdfCosString;

			if (item == null)
				return false;

			// Text and binary content are both compared.
			if (item.Value != Value)
				return false;

			// If either array is null, the strings match only when both are null.
			if (binaryValue == null || item.binaryValue == null)
				return binaryValue == item.binaryValue;

			return System.Linq.Enumerable.SequenceEqual(binaryValue, item.binaryValue);
		}

		internal override PdfCosObject Clone()
		{
			// The copy carries the text and any binary content.
			return new PdfCosString(textValue) { BinaryValue = binaryValue == null ? null : (Byte[])binaryValue.Clone() };
		}
	}
}
