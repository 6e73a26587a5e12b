namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Static byte and PDF-name helpers; the private constructor prevents instances.
	/// </summary>
	internal class PdfUtils
	{
		private PdfUtils()
		{
		}
		/// <summary>
		/// Returns the first offset at or after start where pattern occurs in data, or -1. An empty
		/// pattern matches at start when start &lt;= data.Length.
		/// </summary>
		internal static int IndexOf(byte[] data, int start, byte[] pattern)
		{
			int position = 0;
			// Each byte maps to its distance from the pattern end. Later duplicates overwrite
			// earlier ones, and bytes absent from the pattern keep 0.
			byte[] skipTable = new byte[256];
			int index = 0;
			while (index < pattern.Length)
			{
				skipTable[(int)pattern[index]] = (byte)(pattern.Length - index - 1);
				index++;
			}
			position = start;
			while (position <= data.Length - pattern.Length)
			{
				for (index = pattern.Length - 1; index >= 0 && pattern[index] == data[position + index]; index--)
				{
				}
				if (index < 0)
				{
					return position;
				}
				// Shifts so the last pattern occurrence of the mismatched byte lines up with it,
				// by at least 1. For "abc" mismatching on byte 'a' at index 2: 2 - 3 + 1 + 2 = 2.
				position += System.Math.Max((int)(skipTable[(int)data[position + index]] - pattern.Length + 1 + index), 1);
			}
			return -1;
		}
		/// <summary>
		/// Returns true when count is 0. Both ranges must lie within their arrays.
		/// </summary>
		internal static bool RangeEquals(byte[] first, int firstOffset, byte[] second, int secondOffset, int count)
		{
			bool result = true;
			for (int i = 0; i < count; i++)
			{
				if (first[firstOffset + i] != second[secondOffset + i])
				{
					result = false;
					break;
				}
			}
			return result;
		}
		internal static bool IsWhiteSpace(int c)
		{
			// PDF white-space characters: NUL, tab, line feed, form feed, carriage return and
			// space.
			return c == 0 || c == 9 || c == 10 || c == 12 || c == 13 || c == 32;
		}
		internal static bool IsDelimiter(int c)
		{
			// The PDF delimiters ( ) < > [ ] { } /. '%' is checked separately by EscapeName.
			return c == 40 || c == 41 || c == 60 || c == 62 || c == 91 || c == 93 || c == 123 || c == 125 || c == 47;
		}
		internal static string EscapeName(string s)
		{
			return EscapeName(s, false);
		}
		/// <summary>
		/// With hasLeadingSlash the first character is replaced by an unescaped '/'. Escaped
		/// characters become '#' plus two uppercase hex digits of their low byte, e.g. "/A B" -&gt;
		/// "/A#20B".
		/// </summary>
		internal static string EscapeName(string s, bool hasLeadingSlash)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(hasLeadingSlash ? "/" : "");
			for (int i = (hasLeadingSlash ? 1 : 0); i < s.Length; i++)
			{
				if (PdfUtils.IsDelimiter((int)s[i]) || PdfUtils.IsWhiteSpace((int)s[i]) || s[i] > '\u007f' || s[i] == '#' || s[i] == '%')
				{
					stringBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "#{0:X2}", new object[]
					{
						(byte)s[i]
					});
				}
				else
				{
					stringBuilder.Append(s[i]);
				}
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Each '#' must be followed by two hex digits, or Substring or int.Parse throws. Each
		/// escape yields one character in 0-255.
		/// </summary>
		internal static string UnescapeName(string s)
		{
			if (s == null)
			{
				return "";
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '#')
				{
					string hexDigits = s.Substring(i + 1, 2);
					int value = int.Parse(hexDigits, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowHexSpecifier);
					stringBuilder.Append((char)value);
					i += 2;
				}
				else
				{
					stringBuilder.Append(s[i]);
				}
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Fills the first 32 bytes directly, then doubles the filled prefix with BlockCopy; in the
		/// second loop blockSize always equals index. For 100 bytes: 32 are copied at 32, then 36
		/// at 64.
		/// </summary>
		internal static void Fill(byte[] array, byte value)
		{
			int blockSize = 32;
			int index = 0;
			int end = System.Math.Min(blockSize, array.Length);
			while (index < end)
			{
				array[index++] = value;
			}
			end = array.Length;
			while (index < end)
			{
				System.Buffer.BlockCopy(array, 0, array, index, System.Math.Min(blockSize, end - index));
				index += blockSize;
				blockSize *= 2;
			}
		}
	}
}
