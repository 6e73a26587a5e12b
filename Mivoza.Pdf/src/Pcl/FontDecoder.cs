using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core;
using System.Globalization;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Turns encoded string bytes into glyphs with a char code and Unicode text, using the font's
	/// /Encoding and /ToUnicode entries.
	/// </summary>
	internal class FontDecoder
	{
		private PdfEncoding encoding;

		internal FontDecoder(PdfCosDictionary fontDictionary, PdfEncodingCollection encodings)
		{
			this.encoding = this.CreateEncoding(fontDictionary, encodings);
		}

		internal List<PdfTextGlyph> DecodeGlyphs(byte[] encodedString)
		{
			List<PdfTextGlyph> glyphs = new List<PdfTextGlyph>();

			if (this.encoding is SingleByteEncoding)
			{
				for (int i = 0; i < encodedString.Length; i++)
				{
					PdfTextGlyph glyph = new PdfTextGlyph();
					glyph.CharCode = encodedString[i];
					glyph.Text = new string(this.encoding.GetChars(encodedString[i]));
					glyphs.Add(glyph);
				}
			}
			else if (this.encoding is CustomEncoding)
			{
				for (int i = 0; i < encodedString.Length; i++)
				{
					PdfTextGlyph glyph = new PdfTextGlyph();
					// Bytes below 128 are one-byte codes. A byte of 128 or more starts a
					// big-endian two-byte code, so 0x81 0x40 gives 0x8140.
					if (encodedString[i] < 128)
					{
						glyph.CharCode = encodedString[i];
						glyph.Text = new string(this.encoding.GetChars(encodedString[i]));
					}
					else
					{
						glyph.CharCode = encodedString[i] * 256 + encodedString[i + 1];
						glyph.CodeLength = 2;
						glyph.Text = new string(this.encoding.GetChars(glyph.CharCode));

						++i;
					}

					glyphs.Add(glyph);
				}
			}
			else if (this.encoding is ToUnicodeEncoding)
			{
				ToUnicodeEncoding managedEncoding = this.encoding as ToUnicodeEncoding;

				for (int i = 0; i < encodedString.Length; i++)
				{
					PdfTextGlyph glyph = new PdfTextGlyph();
					// A known one-byte code is taken first. If this byte and the next form a known
					// two-byte code, that code wins and both bytes are consumed.
					if (managedEncoding.IsOneByteCode(encodedString[i]))
					{
						glyph.CharCode = encodedString[i];
					}

					if (i + 1 < encodedString.Length)
					{
						int encodedValue = encodedString[i] * 256 + encodedString[i + 1];
						if (managedEncoding.IsTwoByteCode(encodedValue))
						{
							++i;
							glyph.CharCode = encodedValue;
							glyph.CodeLength = 2;
						}
					}

					char[] characters = this.encoding.GetChars(glyph.CharCode);
					// An unmapped code leaves Text unset instead of failing.
					if (characters != null)
					{
						glyph.Text = new string(characters);
					}

					glyphs.Add(glyph);
				}
			}
			else if (this.encoding is MethodSite || this.encoding is IdentityEncoding)
			{
				// Always two bytes per code, big-endian. An odd trailing byte is dropped.
				for (int i = 0; i < encodedString.Length / 2; i++)
				{
					PdfTextGlyph glyph = new PdfTextGlyph();
					glyph.CodeLength = 2;
					glyph.CharCode = encodedString[2 * i] * 256 + encodedString[2 * i + 1];
					glyph.Text = new string(this.encoding.GetChars(glyph.CharCode));
					glyphs.Add(glyph);
				}
			}
			else
			{
				for (int i = 0; i < encodedString.Length; i++)
				{
					PdfTextGlyph glyph = new PdfTextGlyph();
					glyph.CharCode = encodedString[i];
					// Fallback: each byte becomes the char with the same numeric value.
					glyph.Text = ((char)encodedString[i]).ToString(CultureInfo.InvariantCulture);
					glyphs.Add(glyph);
				}
			}

			return glyphs;
		}

		private PdfEncoding CreateEncoding(PdfCosDictionary fontDictionary, PdfEncodingCollection encodings)
		{
			// The helpers below work through the encoding field, so it is cleared first. The
			// constructor stores the return value back into the same field.
			this.encoding = null;

			PdfCosObject encoding = fontDictionary[PdfNames.Encoding];
			if (encoding != null)
			{
				PdfCosName encodingName = encoding as PdfCosName;
				if (encodingName != null)
				{
					// Built-in names are tried first. Only a name they do not cover is matched by
					// Name against the document's encodings.
					this.LoadNamedEncoding(encodingName, false);
					if (this.encoding == null)
					{
						if (encodings != null)
						{
							for (int i = 0; i < encodings.Count; i++)
							{
								if (encodingName.Value == encodings[i].Name)
								{
									this.encoding = encodings[i];
									break;
								}
							}
						}
					}
				}
				else
				{
					PdfCosDictionary encodingDictionary = encoding as PdfCosDictionary;
					if (encodingDictionary != null)
					{
						this.LoadEncodingDictionary(encodingDictionary);
					}
				}
			}
			else
			{
				// A font with no /Encoding entry falls back to WinAnsi.
				PdfCosName nullEncoding = PdfNames.WinAnsiEncoding;
				this.LoadNamedEncoding(nullEncoding, false);
			}

			// A /ToUnicode stream replaces whatever was found above, so the base encoding and its
			// Differences no longer feed DecodeGlyphs.
			PdfCosStream toUnicode = fontDictionary[PdfNames.ToUnicode] as PdfCosStream;
			if (toUnicode != null)
			{
				this.encoding = new ToUnicodeEncoding();
				this.ParseToUnicode(toUnicode);
			}

			return this.encoding;
		}

		private void LoadNamedEncoding(PdfCosName encodingName, bool navigatingWithinDictionary)
		{
			// StandardEncoding is treated the same as WinAnsi.
			if (encodingName.Value == "/StandardEncoding" || encodingName.Value == "/WinAnsiEncoding")
			{
				// A dictionary encoding gets its own instance because Differences are applied
				// through MapCode. The shared Instance would carry those changes to every font.
				this.encoding = navigatingWithinDictionary ? new WinAnsiEncoding() : WinAnsiEncoding.Instance;
			}
			else if (encodingName.Value == "/PdfDocEncoding")
			{
				this.encoding = navigatingWithinDictionary ? new PdfDocEncoding() : PdfDocEncoding.Instance;
			}
			else if (encodingName.Value == "/MacRomanEncoding")
			{
				this.encoding = navigatingWithinDictionary ? new MacRomanEncoding() : MacRomanEncoding.Instance;
			}
			else if (encodingName.Value == "/UniGB-UCS2-H" ||
				encodingName.Value == "/UniGB-UCS2-V" ||
			encodingName.Value == "/UniCNS-UCS2-H" ||
			encodingName.Value == "/UniCNS-UCS2-V" ||
				encodingName.Value == "/UniJIS-UCS2-H" ||
		encodingName.Value == "/UniJIS-UCS2-V" ||
			encodingName.Value == "/UniKS-UCS2-H" ||
				encodingName.Value == "/UniKS-UCS2-V" ||
			encodingName.Value == "/Identity-H" ||
				encodingName.Value == "/Identity-V")
			{
				// All these CMap names share the identity instance, for which DecodeGlyphs reads
				// two bytes per code.
				this.encoding = IdentityEncoding.Instance;
			}
		}

		private void LoadEncodingDictionary(PdfCosDictionary encodingDictionary)
		{
			PdfCosName baseEncodingName = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;
			// A missing BaseEncoding defaults to WinAnsi.
			if (baseEncodingName == null)
			{
				baseEncodingName = PdfNames.WinAnsiEncoding;
			}

			this.LoadNamedEncoding(baseEncodingName, true);

			PdfCosArray differences = encodingDictionary[PdfNames.Differences] as PdfCosArray;

			if (differences != null)
			{
				// Differences reads as [code name name ... code name ...]: a number sets the code,
				// and each name maps to it and then advances it. [65 /A /B] maps 65 and 66.
				int code = 0;
				for (int i = 0; i < differences.Length; i++)
				{
					PdfCosName name = differences[i] as PdfCosName;
					if (name != null)
					{
						// Drops the leading slash of the name.
						string glyphName = name.Value.Substring(1);
						char c;
						if (PdfAdobeGlyphList.GlyphCodes.TryGetValue(glyphName, out c))
						{
							this.encoding.MapCode(code, c.ToString());
						}
						else
						{
							// Names outside the glyph list are used only as "uni" plus exactly
							// four hex digits, e.g. uni0041 maps to U+0041.
							if (glyphName.StartsWith("uni"))
							{
								glyphName = glyphName.Substring(3);
								if (glyphName.Length == 4)
								{
									int unicodeValue = 0;
									if (Int32.TryParse(glyphName, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out unicodeValue))
									{
										this.encoding.MapCode(code, ((char)unicodeValue).ToString());
									}
								}
							}
						}

						// The code advances even when the name was not mapped, so later names keep
						// their positions.
						++code;
					}
					else
					{
						PdfCosNumber number = differences[i] as PdfCosNumber;
						if (number != null)
						{
							code = (int)number.Value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Line-based scan. A line with a begin sequence only switches state; the lines after it go
		/// to ParseRange or ParseChar until a line with the matching end sequence.
		/// </summary>
		private void ParseToUnicodeBlocks(PdfCosStream toUnicode)
		{
			byte[] buffer = new byte[65536];

			byte[] beginrange = new byte[] { 0x62, 0x65, 0x67, 0x69, 0x6E, 0x62, 0x66, 0x72, 0x61, 0x6E, 0x67, 0x65 };
			bool looking_for_range = false;
			byte[] endrange = new byte[] { 0x65, 0x6E, 0x64, 0x62, 0x66, 0x72, 0x61, 0x6E, 0x67, 0x65 };
			byte[] beginchar = new byte[] { 0x62, 0x65, 0x67, 0x69, 0x6E, 0x62, 0x66, 0x63, 0x68, 0x61, 0x72 };
			bool looking_for_char = false;
			byte[] endchar = new byte[] { 0x65, 0x6E, 0x64, 0x62, 0x66, 0x63, 0x68, 0x61, 0x72 };

			PdfBlockStream blockStream = toUnicode.DecodedStream as PdfBlockStream;
			int count = 0;
			while (true)
			{
				count = blockStream.ReadLine(buffer);
				if (count <= 0)
				{
					break;
				}

				if (PdfUtils.IndexOf(buffer, 0, beginrange) >= 0)
				{
					looking_for_range = true;
				}
				else
				{
					if (looking_for_range)
					{
						if (PdfUtils.IndexOf(buffer, 0, endrange) >= 0)
						{
							looking_for_range = false;
							continue;
						}

						this.ParseRange(buffer, count);
					}

					if (PdfUtils.IndexOf(buffer, 0, beginchar) >= 0)
					{
						looking_for_char = true;
					}
					else
					{
						if (looking_for_char)
						{
							if (PdfUtils.IndexOf(buffer, 0, endchar) >= 0)
							{
								looking_for_char = false;
								continue;
							}
							this.ParseChar(buffer, count);
						}
					}
				}
			}
		}

		private void ParseToUnicode(PdfCosStream toUnicode)
		{
			byte[] buffer = new byte[0x4000];
			byte[] expandedBuffer = new byte[0x4000];
			int bufferOffset = 0;
			// Each string byte is written as two entries of this table, high nibble first.
			// ParseRange and ParseChar read them back through HexDigitValue.
			byte[] digits = new byte[] { 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 65, 66, 67, 68, 69, 70 };

			bool looking_for_range = false;
			bool looking_for_char = false;

			PdfBlockStream blockStream = toUnicode.DecodedStream as PdfBlockStream;

			bool eof = false;
			int length = 0;
			int count = 0;
			PdfObjectParser loader = new PdfObjectParser(blockStream);

			while (!eof)
			{
				TokenType token;

				length = loader.Lexer.NextToken(buffer, out token);
				if (length < 0)
				{
					eof = true;
					break;
				}

				switch (token)
				{
					case TokenType.ENDSTREAM:
					case TokenType.EOF:
						eof = true;
						break;
					case TokenType.STRING:
						// Room for the opening marker, two entries per byte and the closing
						// marker: 2 * length + 2.
						expandedBuffer = EnsureCapacity(expandedBuffer, bufferOffset + 2 * length + 2);
						expandedBuffer[bufferOffset++] = 0x3C;
						for (int i = 0; i < length; i++)
						{
							expandedBuffer[bufferOffset++] = digits[buffer[i] / 16];
							expandedBuffer[bufferOffset++] = digits[buffer[i] % 16];
						}
						expandedBuffer[bufferOffset++] = 0x3E;

						count++;

						// bfchar entries are <src> <dst> pairs, parsed on the second string.
						// Outside any section, a pair is dropped.
						if (count == 2)
						{
							if (looking_for_char)
							{
								this.ParseChar(expandedBuffer, bufferOffset);
								count = 0;
								bufferOffset = 0;
							}
							else if (!looking_for_range)
							{
								count = 0;
								bufferOffset = 0;
							}
						}

						// A bfrange entry needs three strings, <lo> <hi> <dst>, so nothing is
						// parsed until the third one arrives.
						if (count != 3)
						{
							break;
						}

						if (looking_for_range)
						{
							this.ParseRange(expandedBuffer, bufferOffset);
						}

						count = 0;
						bufferOffset = 0;
						break;
					// A bfrange destination may be an array. It is collected whole, bracket tokens
					// included, so ParseRange can tell it from a single destination.
					case TokenType.BEG_ARRAY:
						while (token != TokenType.END_ARRAY && token != TokenType.ENDSTREAM && token != TokenType.EOF)
						{
							if (length < 0)
							{
								break;
							}

							if (token == TokenType.BEG_ARRAY)
							{
								expandedBuffer = EnsureCapacity(expandedBuffer, bufferOffset + length);
								Array.Copy(buffer, 0, expandedBuffer, bufferOffset, length);
								bufferOffset += length;
							}
							else if (token == TokenType.STRING)
							{
								expandedBuffer = EnsureCapacity(expandedBuffer, bufferOffset + 2 * length + 2);
								expandedBuffer[bufferOffset++] = 0x3C;
								for (int i = 0; i < length; i++)
								{
									expandedBuffer[bufferOffset++] = digits[buffer[i] / 16];
									expandedBuffer[bufferOffset++] = digits[buffer[i] % 16];
								}
								expandedBuffer[bufferOffset++] = 0x3E;
							}

							length = loader.Lexer.NextToken(buffer, out token);
						}

						if (token == TokenType.END_ARRAY && length >= 0)
						{
							expandedBuffer = EnsureCapacity(expandedBuffer, bufferOffset + length);
							Array.Copy(buffer, 0, expandedBuffer, bufferOffset, length);
							bufferOffset += length;
							if (looking_for_range)
							{
								this.ParseRange(expandedBuffer, bufferOffset);
							}

							count = 0;
							bufferOffset = 0;
						}
						else
						{
							// An array cut off by the end of the stream ends parsing.
							eof = true;
						}

						break;
					case TokenType.KEYWORD:
						string command = WinAnsiEncoding.Instance.Decode(buffer, 0, length);
						// Starting a section clears any partial strings, so entries stay aligned.
						if (command == "beginbfchar")
						{
							looking_for_char = true;
							count = 0;
							bufferOffset = 0;
						}
						if (command == "beginbfrange")
						{
							looking_for_range = true;
							count = 0;
							bufferOffset = 0;
						}
						if (command == "endbfchar")
						{
							looking_for_char = false;
						}
						if (command == "endbfrange")
						{
							looking_for_range = false;
						}

						break;
					default:
						break;
				}
			}
		}

		private static byte[] EnsureCapacity(byte[] buffer, int required)
		{
			if (required <= buffer.Length)
			{
				return buffer;
			}

			// Growth is at least double, so repeated appends stay amortized linear.
			byte[] larger = new byte[Math.Max(required, buffer.Length * 2)];
			Array.Copy(buffer, 0, larger, 0, buffer.Length);
			return larger;
		}

		/// <summary>
		/// Expects two hex keys, then one hex destination or an array of them. Destination hex is
		/// split into 4-digit groups, one UTF-16 char each.
		/// </summary>
		private void ParseRange(byte[] expandedBuffer, int expandedBufferLength)
		{
			int[] keys = new int[2];
			int[] valueLengths = new int[2];
			int keyCount = 0;
			List<List<char>> values = new List<List<char>>();
			List<char> value = new List<char>();
			int number = 0;
			int hexDigits = 0;
			bool expectingHex = false;
			bool expectingArray = false;

			for (int i = 0; i < expandedBufferLength; i++)
			{
				if (expandedBuffer[i] == 0x3C)
				{
					expectingHex = true;
				}
				else if (expandedBuffer[i] == 0x3E)
				{
					expectingHex = false;

					if (expectingArray)
					{
						values.Add(value);
						value = new List<char>();
					}
					else if (keyCount < 2)
					{
						// Source code length in bytes (two hex digits per byte). It is stored per
						// code so multi-byte codes can be recognized.
						valueLengths[keyCount] = hexDigits / 2;
						keys[keyCount++] = number;
						// After two keys, every following hex string is a value, inside brackets
						// or not.
						if (keyCount >= 2)
						{
							expectingArray = true;
						}
					}

					number = 0;
					hexDigits = 0;
				}
				else if (expandedBuffer[i] == 0x5B)
				{
					expectingArray = true;
				}
				else if (expandedBuffer[i] == 0x5D)
				{
					expectingArray = false;
				}
				else if (expectingHex)
				{
					number = (number << 4) + PdfLexer.HexDigitValue(expandedBuffer[i]);
					hexDigits++;
					// Only values are split every 4 digits. Keys keep all their digits in number.
					if (hexDigits == 4)
					{
						if (expectingArray)
						{
							value.Add((char)number);
							number = 0;
							hexDigits = 0;
						}
					}
				}
			}

			if (keyCount < 2 || values.Count == 0)
			{
				return;
			}

			if (values.Count == 1)
			{
				List<char> array = values[0];
				if (array.Count == 0)
				{
					return;
				}

				// Single destination: each code maps to the destination's last char plus its
				// offset from the low key. <20> <22> <0041> maps 0x20 to 0x22 onto U+0041 to
				// U+0043.
				for (int i = keys[0]; i <= keys[1]; i++)
				{
					char c = (char)(array[array.Count - 1] + i - keys[0]);
					string s = c.ToString();
					this.encoding.MapCode(i, s);
					(this.encoding as ToUnicodeEncoding).SetCodeLength(i, valueLengths[0]);
				}
			}
			else
			{
				List<char> list = null;
				// Array destination: one entry per code from the low key. Mapping stops early if
				// the array is shorter than the range.
				for (int i = keys[0]; i <= keys[1] && i - keys[0] < values.Count; i++)
				{
					list = values[i - keys[0]];
					string s = new string(list.ToArray());
					this.encoding.MapCode(i, s);
					(this.encoding as ToUnicodeEncoding).SetCodeLength(i, valueLengths[0]);
				}
			}
		}

		/// <summary>
		/// One bfchar pair &lt;src&gt; &lt;dst&gt;. The destination may hold several 4-digit chars,
		/// mapping one code to a multi-char string.
		/// </summary>
		private void ParseChar(byte[] expandedBuffer, int expandedBufferLength)
		{
			int[] keys = new int[1];
			int[] valueLengths = new int[1];
			int valueCount = 0;
			List<List<char>> values = new List<List<char>>();
			List<char> value = new List<char>();
			int number = 0;
			int hexDigits = 0;
			bool expectingHex = false;
			bool expectingArray = false;

			for (int i = 0; i < expandedBufferLength; i++)
			{
				if (expandedBuffer[i] == 0x3C)
				{
					expectingHex = true;
				}
				else if (expandedBuffer[i] == 0x3E)
				{
					expectingHex = false;

					if (expectingArray)
					{
						values.Add(value);
						value = new List<char>();
					}
					else
					{
						valueLengths[valueCount] = hexDigits / 2;
						keys[valueCount++] = number;

						// Always true after the first key, so the next hex string is read as the
						// destination.
						if (valueCount >= 1)
						{
							expectingArray = true;
						}
					}

					number = 0;
					hexDigits = 0;
				}
				else if (expectingHex)
				{
					number = (number << 4) + PdfLexer.HexDigitValue(expandedBuffer[i]);
					hexDigits++;
					if (hexDigits == 4)
					{
						if (expectingArray)
						{
							value.Add((char)number);
							number = 0;
							hexDigits = 0;
						}
					}
				}
			}

			// Only a complete pair is mapped; a source without a destination is ignored.
			if (values.Count == 1)
			{
				string s = new string(values[0].ToArray());
				this.encoding.MapCode(keys[0], s);
				(this.encoding as ToUnicodeEncoding).SetCodeLength(keys[0], valueLengths[0]);
			}
		}
	}
}
