namespace Mivoza.Pdf.Pcl
{
	using System.IO;

	using Mivoza.Pdf;
	using Mivoza.Pdf.Core;

	/// <summary>
	/// Tokenizer over one stream. Every reader below consumes bytes from that stream and steps back
	/// one byte when it reads a byte that belongs to the next token, so the stream position always
	/// sits at the start of the next unread token.
	/// </summary>
	internal class PdfLexer
	{
		/// <summary>
		/// ReadByte returns this value at end of stream. It is compared with ints throughout, which
		/// is why bytes are never cast before checking for it.
		/// </summary>
		private const int EOF = -1;

		private PdfStream stream;

		internal PdfLexer(PdfStream pdfStream)
		{
			this.stream = pdfStream;
		}

		/// <summary>
		/// True for the ASCII hex digits 0-9, A-F and a-f only. The int parameter lets callers pass
		/// a ReadByte result, including EOF, which returns false.
		/// </summary>
		internal static bool IsHexDigit(int c)
		{
			if (c >= '0' && c <= '9')
			{
				return true;
			}
			else if (c >= 'A' && c <= 'F')
			{
				return true;
			}
			else if (c >= 'a' && c <= 'f')
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Converts one hex digit to its value, for example 'c' gives 2 + 10 = 12. Any other input,
		/// including EOF, gives 0, so callers should check the digit first.
		/// </summary>
		internal static int HexDigitValue(int c)
		{
			if (c >= '0' && c <= '9')
			{
				return c - '0';
			}
			else if (c >= 'A' && c <= 'F')
			{
				return (c - 'A') + 10;
			}
			else if (c >= 'a' && c <= 'f')
			{
				return (c - 'a') + 10;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Maps the first length bytes of the buffer to a keyword kind. The length selects
		/// the candidate first, so a word that only starts like a keyword does not match. A length
		/// of zero or no match gives KEYWORD. The buffer must hold at least length bytes.
		/// </summary>
		internal static TokenType GetKeywordType(byte[] buffer, int length)
		{
			if (length > 0)
			{
				switch (buffer[0])
				{
					case 82:
						if (length == 1)
						{
							if (buffer[0] == 82)
							{
								return TokenType.INDIR_REF;
							}
						}
						break;
					case 101:
						if (length == 6)
						{
							if (buffer[0] == 101 && buffer[1] == 110 && buffer[2] == 100 && buffer[3] == 111 && buffer[4] == 98 && buffer[5] == 106)
							{
								return TokenType.END_INDIR_OBJ;
							}
						}
						else if (length == 9)
						{
							if (buffer[0] == 101 && buffer[1] == 110 && buffer[2] == 100 && buffer[3] == 115 && buffer[4] == 116 && buffer[5] == 114 && buffer[6] == 101 && buffer[7] == 97 && buffer[8] == 109)
							{
								return TokenType.ENDSTREAM;
							}
						}
						break;
					case 102:
						if (length == 5)
						{
							if (buffer[0] == 102 && buffer[1] == 97 && buffer[2] == 108 && buffer[3] == 115 && buffer[4] == 101)
							{
								return TokenType.BOOL_FALSE;
							}
						}
						break;
					case 115:
						if (length == 6)
						{
							if (buffer[0] == 115 && buffer[1] == 116 && buffer[2] == 114 && buffer[3] == 101 && buffer[4] == 97 && buffer[5] == 109)
							{
								return TokenType.BEG_INDIR_STREAM;
							}
						}
						else if (length == 9)
						{
							if (buffer[0] == 115 && buffer[1] == 116 && buffer[2] == 97 && buffer[3] == 114 && buffer[4] == 116 && buffer[5] == 120 && buffer[6] == 114 && buffer[7] == 101 && buffer[8] == 102)
							{
								return TokenType.STARTXREF;
							}
						}
						break;
					case 116:
						if (length == 4)
						{
							if (buffer[0] == 116 && buffer[1] == 114 && buffer[2] == 117 && buffer[3] == 101)
							{
								return TokenType.BOOL_TRUE;
							}
						}
						else if (length == 7)
						{
							if (buffer[0] == 116 && buffer[1] == 114 && buffer[2] == 97 && buffer[3] == 105 && buffer[4] == 108 && buffer[5] == 101 && buffer[6] == 114)
							{
								return TokenType.TRAILER;
							}
						}
						break;
					case 110:
						if (length == 4)
						{
							if (buffer[0] == 110 && buffer[1] == 117 && buffer[2] == 108 && buffer[3] == 108)
							{
								return TokenType.NULL;
							}
						}
						break;
					case 111:
						if (length == 3)
						{
							if (buffer[0] == 111 && buffer[1] == 98 && buffer[2] == 106)
							{
								return TokenType.BEG_INDIR_OBJ;
							}
						}
						break;
					case 120:
						if (length == 4)
						{
							if (buffer[0] == 120 && buffer[1] == 114 && buffer[2] == 101 && buffer[3] == 102)
							{
								return TokenType.XREF;
							}
						}
						break;
				}
			}

			return TokenType.KEYWORD;
		}

		/// <summary>
		/// Skips bytes until PdfUtils.IsWhiteSpace rejects one, then steps back so that
		/// byte is read again. There is no step back at EOF, because nothing was consumed there.
		/// </summary>
		internal void SkipWhiteSpace()
		{
			int yOrigin = 0;

			do
			{
				yOrigin = stream.ReadByte();
			}
			while (PdfUtils.IsWhiteSpace(yOrigin));

			if (yOrigin != EOF)
			{
				stream.Seek(-1, SeekOrigin.Current);
			}
		}

		/// <summary>
		/// Consumes the rest of a comment up to and including the first CR or LF. Only one byte of
		/// a CR LF pair is taken, and the other is left for the whitespace skipper.
		/// </summary>
		internal void SkipComment()
		{
			int yOrigin = 0;

			do
			{
				yOrigin = stream.ReadByte();
			}
			while (yOrigin != '\x0A' && yOrigin != '\x0D' && yOrigin != EOF);
		}

		/// <summary>
		/// Reads an optional sign, digits, and at most one '.', then more digits. A '.' seen
		/// anywhere sets the kind to REALNUMBER, and otherwise the kind stays INDIR_NUMERIC.
		/// Example: "-12.5" gives 5 bytes. A second '.' or any other non-digit ends the number and
		/// is pushed back. Output stops silently when the buffer is full.
		/// </summary>
		internal int ReadNumber(byte[] buffer, out TokenType tokenType)
		{
			int sessionCount = 0;
			tokenType = TokenType.INDIR_NUMERIC;

			bool contextMap = false;
			bool newestEntity = false;
			bool maximumData;

			int searchCount = this.stream.ReadByte();

			switch (searchCount)
			{
				case EOF:
					break;
				case '.':
					buffer[sessionCount++] = (byte)searchCount;
					tokenType = TokenType.REALNUMBER;
					contextMap = true;
					break;
				case '+':
				case '-':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					buffer[sessionCount++] = (byte)searchCount;
					newestEntity = true;
					break;
				default:
					// The first byte is not part of a number, so it is put back and 0 bytes are
					// returned.
					this.stream.Seek(-1, SeekOrigin.Current);
					break;
			}

			if (newestEntity)
			{
				maximumData = false;

				// A '.' in this loop ends the integer part, and control passes to the fraction
				// loop below.
				while (sessionCount < buffer.Length)
				{
					searchCount = this.stream.ReadByte();

					switch (searchCount)
					{
						case EOF:
							maximumData = true;
							break;
						case '.':
							buffer[sessionCount++] = (byte)searchCount;
							tokenType = TokenType.REALNUMBER;
							contextMap = true;
							maximumData = true;
							break;
						case '0':
						case '1':
						case '2':
						case '3':
						case '4':
						case '5':
						case '6':
						case '7':
						case '8':
						case '9':
							buffer[sessionCount++] = (byte)searchCount;
							break;
						default:
							this.stream.Seek(-1, SeekOrigin.Current);
							maximumData = true;
							break;
					}

					if (maximumData)
					{
						break;
					}
				}
			}

			if (contextMap)
			{
				maximumData = false;

				while (sessionCount < buffer.Length)
				{
					searchCount = this.stream.ReadByte();

					switch (searchCount)
					{
						case EOF:
							maximumData = true;
							break;
						case '0':
						case '1':
						case '2':
						case '3':
						case '4':
						case '5':
						case '6':
						case '7':
						case '8':
						case '9':
							buffer[sessionCount++] = (byte)searchCount;
							break;
						default:
							this.stream.Seek(-1, SeekOrigin.Current);
							maximumData = true;
							break;
					}

					if (maximumData)
					{
						break;
					}
				}
			}

			return sessionCount;
		}

		/// <summary>
		/// Reads a name body up to a delimiter or whitespace, which is pushed back. Each #XY escape
		/// is decoded to one byte, for example "#4F" gives (4 &lt;&lt; 4) + 15 = 79. Returns the
		/// number of bytes written, which is limited to the buffer length.
		/// </summary>
		internal int ReadName(byte[] buffer)
		{
			int sessionCount = 0;
			bool maximumData = false;
			int connectionMap = 0;

			while (sessionCount < buffer.Length)
			{
				int newOption;

				switch (connectionMap = this.stream.ReadByte())
				{
					case EOF:
						maximumData = true;
						break;

					case 0x00:
					case 0x09:
					case 0x0A:
					case 0x0C:
					case 0x0D:
					case 0x20:
					case '%':
					case '(':
					case ')':
					case '[':
					case ']':
					case '{':
					case '}':
					case '/':
					case '<':
					case '>':
						// Delimiters end the name but belong to the next token, hence the step
						// back.
						this.stream.Seek(-1, SeekOrigin.Current);
						maximumData = true;
						break;

					case '#':
						newOption = 0;

						connectionMap = this.stream.ReadByte();

						switch (connectionMap)
						{
							case EOF:
								maximumData = true;
								break;
							case '0':
							case '1':
							case '2':
							case '3':
							case '4':
							case '5':
							case '6':
							case '7':
							case '8':
							case '9':
								newOption = (connectionMap - '0') << 4;
								break;
							case 'A':
							case 'B':
							case 'C':
							case 'D':
							case 'E':
							case 'F':
								newOption = ((connectionMap - 'A') + 10) << 4;
								break;
							case 'a':
							case 'b':
							case 'c':
							case 'd':
							case 'e':
							case 'f':
								newOption = ((connectionMap - 'a') + 10) << 4;
								break;
							default:
								// A '#' that is not followed by a hex digit ends the name. The '#'
								// itself is dropped.
								this.stream.Seek(-1, SeekOrigin.Current);
								maximumData = true;
								break;
						}

						if (maximumData)
						{
							break;
						}

						connectionMap = this.stream.ReadByte();


						switch (connectionMap)
						{
							case EOF:
								// The stream ended after a single hex digit, so only the high
								// nibble is stored.
								buffer[sessionCount++] = (byte)(newOption);
								maximumData = true;
								break;
							case '0':
							case '1':
							case '2':
							case '3':
							case '4':
							case '5':
							case '6':
							case '7':
							case '8':
							case '9':
								connectionMap = connectionMap - '0';
								break;
							case 'A':
							case 'B':
							case 'C':
							case 'D':
							case 'E':
							case 'F':
								connectionMap = connectionMap - 'A' + 10;
								break;
							case 'a':
							case 'b':
							case 'c':
							case 'd':
							case 'e':
							case 'f':
								connectionMap = connectionMap - 'a' + 10;
								break;
							default:
								this.stream.Seek(-1, SeekOrigin.Current);
								maximumData = true;
								break;
						}

						if (maximumData)
						{
							break;
						}

						buffer[sessionCount++] = (byte)(newOption + connectionMap);
						break;

					default:
						buffer[sessionCount++] = (byte)connectionMap;
						break;
				}

				if (maximumData)
				{
					break;
				}
			}

			return sessionCount;
		}

		/// <summary>
		/// Decodes a literal string whose opening '(' the caller has already consumed. That is why
		/// the depth starts at 1, and balanced inner parentheses are kept as data. Returns the
		/// decoded length, which is set when the closing ')' or EOF is reached, and is the buffer
		/// length when the buffer fills first.
		/// </summary>
		internal int ReadLiteralString(byte[] buffer)
		{
			int sessionCount = 0;
			int newHeader = buffer.Length;
			int rootCounter = 1;

			int dataWrapper = 0;

			int connectionMap = 0;

			while (sessionCount < buffer.Length)
			{
				connectionMap = this.stream.ReadByte();

				switch (connectionMap)
				{
					case '(':
						rootCounter++;
						buffer[sessionCount++] = (byte)connectionMap;
						break;

					case ')':
						rootCounter--;
						if (rootCounter == 0)
						{
							newHeader = sessionCount;
							// Setting sessionCount to the buffer length is how the loop is exited.
							sessionCount = buffer.Length;
						}
						else
						{
							buffer[sessionCount++] = (byte)connectionMap;
						}
						break;

					case '\\':
						connectionMap = this.stream.ReadByte();

						switch (connectionMap)
						{
							case EOF:
								newHeader = sessionCount;
								sessionCount = buffer.Length;
								break;
							// A backslash before a line end is a line continuation, so nothing is
							// stored. For CR LF, both bytes are consumed.
							case '\x0A':
								break;
							case '\x0D':
								connectionMap = this.stream.ReadByte();
								if (connectionMap != '\x0A' && connectionMap != EOF)
								{
									this.stream.Seek(-1, SeekOrigin.Current);
								}
								break;
							case 'n':
								buffer[sessionCount++] = (byte)('\x0A');
								break;
							case 'r':
								buffer[sessionCount++] = (byte)('\x0D');
								break;
							case 't':
								buffer[sessionCount++] = (byte)('\x09');
								break;
							case 'b':
								buffer[sessionCount++] = (byte)('\x08');
								break;
							case 'f':
								buffer[sessionCount++] = (byte)('\x0C');
								break;
							case '(':
								buffer[sessionCount++] = (byte)('(');
								break;
							case ')':
								buffer[sessionCount++] = (byte)(')');
								break;
							case '\\':
								buffer[sessionCount++] = (byte)('\\');
								break;
							case '0':
							case '1':
							case '2':
							case '3':
							case '4':
							case '5':
							case '6':
							case '7':
							case '8':
							case '9':
								// An escape of up to three digits is accumulated base 8, for
								// example "\101" gives (1 * 8 + 0) * 8 + 1 = 65. The cast to byte
								// keeps only the low 8 bits.
								dataWrapper = connectionMap - '0';

								connectionMap = this.stream.ReadByte();
								if (connectionMap >= '0' && connectionMap <= '9')
								{
									dataWrapper = dataWrapper * 8 + (connectionMap - '0');

									connectionMap = this.stream.ReadByte();
									if (connectionMap >= '0' && connectionMap <= '9')
									{
										dataWrapper = dataWrapper * 8 + (connectionMap - '0');
									}
									else if (connectionMap != EOF)
									{
										this.stream.Seek(-1, SeekOrigin.Current);
									}
								}
								else if (connectionMap != EOF)
								{
									this.stream.Seek(-1, SeekOrigin.Current);
								}

								buffer[sessionCount++] = (byte)(dataWrapper);

								break;
							default:
								// An unknown escape keeps the byte and drops the backslash. At
								// this point EOF cannot occur, because it was handled above.
								buffer[sessionCount++] = (byte)(connectionMap);
								break;
						}
						break;

					case EOF:
						newHeader = sessionCount;
						sessionCount = buffer.Length;
						break;

					default:
						buffer[sessionCount++] = (byte)connectionMap;
						break;
				}
			}

			return newHeader;
		}

		/// <summary>
		/// Decodes a hex string whose '&lt;' the caller has already consumed, skipping whitespace
		/// and other bytes. Digits pair up high then low, for example "4a" gives 4 * 16 + 10 = 74.
		/// A lone digit pending when '&gt;' arrives is not written.
		/// </summary>
		internal int ReadHexString(byte[] buffer)
		{
			int sessionCount = 0;
			int newHeader = buffer.Length;

			bool maximumData = false;
			int valuesID = 0;

			while (sessionCount < buffer.Length)
			{
				int connectionMap = this.stream.ReadByte();

				switch (connectionMap)
				{
					case EOF:
						newHeader = sessionCount;
						sessionCount = buffer.Length;
						break;

					case 0x00:
					case 0x09:
					case 0x0A:
					case 0x0C:
					case 0x0D:
					case 0x20:
						break;

					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
					case 'A':
					case 'B':
					case 'C':
					case 'D':
					case 'E':
					case 'F':
					case 'a':
					case 'b':
					case 'c':
					case 'd':
					case 'e':
					case 'f':
						if (maximumData)
						{
							buffer[sessionCount] = (byte)((valuesID * 16) + HexDigitValue(connectionMap));
							sessionCount++;
						}
						else
						{
							valuesID = HexDigitValue(connectionMap);
						}

						maximumData = !maximumData;
						break;

					case '>':
						newHeader = sessionCount;
						sessionCount = buffer.Length;
						break;

					default:
						break;
				}
			}

			return newHeader;
		}

		/// <summary>
		/// Returns the next token's bytes in the buffer and its kind in tokenType. Whitespace
		/// and comments are skipped in a loop. Only a stray ')' or a single '&gt;' leaves the loop,
		/// and those return EOF as the length with the kind UNKNOWN.
		/// </summary>
		internal int NextToken(byte[] buffer, out TokenType tokenType)
		{
			int sessionCount = 0;
			int connectionMap = 0;
			bool searchQuery = true;

			while (searchQuery)
			{
				connectionMap = this.stream.ReadByte();

				switch (connectionMap)
				{
					case EOF:
						tokenType = TokenType.EOF;
						return sessionCount;

					case 0x00:
					case 0x09:
					case 0x0A:
					case 0x0C:
					case 0x0D:
					case 0x20:
						SkipWhiteSpace();
						break;

					case '%':
						SkipComment();
						break;

					case '(':
						sessionCount = ReadLiteralString(buffer);
						tokenType = TokenType.STRING;
						return sessionCount;

					case ')':
						tokenType = TokenType.UNKNOWN;
						searchQuery = false;
						break;

					case '<':
						connectionMap = this.stream.ReadByte();
						// "<<" is a dictionary opener. Otherwise the byte is pushed back and a hex
						// string is read.
						if (connectionMap == '<')
						{
							tokenType = TokenType.BEG_DICT;
						}
						else
						{
							this.stream.Seek(-1, SeekOrigin.Current);
							sessionCount = ReadHexString(buffer);
							tokenType = TokenType.STRING;
						}
						return sessionCount;

					case '>':
						connectionMap = this.stream.ReadByte();
						if (connectionMap == '>')
						{
							tokenType = TokenType.END_DICT;
							return sessionCount;
						}
						else
						{
							tokenType = TokenType.UNKNOWN;
							searchQuery = false;
						}
						break;

					case '[':
						tokenType = TokenType.BEG_ARRAY;
						return sessionCount;

					case ']':
						tokenType = TokenType.END_ARRAY;
						return sessionCount;

					case '{':
						tokenType = TokenType.BEG_PROC;
						return sessionCount;

					case '}':
						tokenType = TokenType.END_PROC;
						return sessionCount;

					case '/':
						sessionCount = ReadName(buffer);
						tokenType = TokenType.IDENT;
						return sessionCount;

					case '+':
					case '-':
					case '.':
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						// The first byte is pushed back so ReadNumber sees the sign or digit
						// itself.
						this.stream.Seek(-1, SeekOrigin.Current);
						sessionCount = ReadNumber(buffer, out tokenType);
						return sessionCount;

					default:
						// Any other byte starts a bare word. It is read with the name rules and
						// then classified as a keyword or as KEYWORD.
						this.stream.Seek(-1, SeekOrigin.Current);
						sessionCount = ReadName(buffer);
						tokenType = GetKeywordType(buffer, sessionCount);
						return sessionCount;
				}
			}

			tokenType = TokenType.UNKNOWN;
			return EOF;
		}
	}
}
