using System;
using System.Globalization;
using System.Text;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Pcl
{
	// used for converting text to byte sequence using any specified encoding + and other stuff
	internal class PdfStringConverter
	{
		// parameter is .NET string, that gets returned as array of bytes representing text in specified encoding
		internal static byte[] EncodeText(string text)
		{
			byte[] bytes = null;
			if (text != null)
			{
				// Text that needs Unicode is written as UTF-16 big endian behind an FE FF byte
				// order mark.
				if (PdfEncoding.HasUnencodableChars(text))
				{
					// Two bytes per char plus two for the mark, e.g. "ab" gives 6 bytes.
					bytes = new byte[(text.Length * 2) + 2];
					bytes[0] = 0xFE;
					bytes[1] = 0xFF;
					Encoding.BigEndianUnicode.GetBytes(text, 0, text.Length, bytes, 2);
				}
				else
				{
					bytes = WinAnsiEncoding.Instance.Encode(text);
				}
			}
			return bytes;
		}

		// https://msdn.microsoft.com/en-us/library/system.text.encoding.aspx

		/// <summary>
		/// converts an array of bytes according to specified encoding or according to unicode rules to .NET string
		/// </summary>
		/// <param name="bytes">an array of bytes representing additional encodings marker</param>
		/// <param name="index">index in the source array from which to start copying</param>
		/// <param name="count">the number of elements to copy at current iteration</param>
		internal static string DecodeText(byte[] bytes, int index, int count)
		{
			if (bytes != null && count > 0)
			{
				if (bytes.Length >= (index + count))
				{
					// The mark check needs at least two bytes from index on.
					if (index + 1 < bytes.Length)
					{
						if (bytes[index] == 0xFE && bytes[index + 1] == 0xFF) // big endian marker
						{
							// The two mark bytes are skipped, so count covers mark plus text.
							return Encoding.BigEndianUnicode.GetString(bytes, index + 2, count - 2);
						}

						if (bytes[index] == 0xFF && bytes[index + 1] == 0xFE) // little endian marker
						{
							return Encoding.Unicode.GetString(bytes, index + 2, count - 2);
						}
					}
					return WinAnsiEncoding.Instance.Decode(bytes, index, count);
				}
				else
				{
					return WinAnsiEncoding.Instance.Decode(bytes, index, count);
				}
			}
			return "";
		}

		/// <summary>
		/// converts an array of bytes to .NET string formatted as bytes "&lt;DEADBEEF&gt;"
		/// </summary>
		/// <param name="bytes">an array of bytes</param>
		internal static string ToHexString(byte[] bytes)
		{
			StringBuilder bytesString = new StringBuilder();

			bytesString.Append("<");

			if (bytes != null)
			{
				for (int i = 0; i < bytes.Length; i++)
				{
					// Two uppercase hex digits per byte, so { 0x0A, 0xFF } gives "<0AFF>".
					bytesString.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}", bytes[i]);
				}
			}

			bytesString.Append(">");
			return bytesString.ToString();
		}

		//convert char digits to double
		internal static double ParseNumber(byte[] bytes, int valueIndex, int valueLength)
		{
			double retval = 0;

			// Digits are scanned right to left; each step multiplies the place value by ten.
			double decimalMultiplier = 1 / 1.0;

			for (int i = valueIndex + valueLength - 1; i >= valueIndex; i--)
			{
				switch (bytes[i])
				{
					case (byte)'\n':
					case (byte)'\r':
					case (byte)' ':
						break;
					case (byte)'.':
						// On a decimal point the digits gathered so far become the fraction.
						// Example: "12.5" gives 5, divided by 10 is 0.5, then 0.5 + 2 + 10 = 12.5.
						retval /= decimalMultiplier;
						decimalMultiplier = 1 / 1.0;
						break;
					case (byte)'-':
						// A minus sign is met last in the right-to-left scan, so it negates the
						// whole value.
						retval = -retval;
						break;
					case (byte)'0':
					case (byte)'1':
					case (byte)'2':
					case (byte)'3':
					case (byte)'4':
					case (byte)'5':
					case (byte)'6':
					case (byte)'7':
					case (byte)'8':
					case (byte)'9':
						retval += ((int)bytes[i] - 0x30) * decimalMultiplier;
						decimalMultiplier *= 10;
						break;
					default:
						break;
				}
			}

			return retval;
		}

		//yyyy-MM-ddTHH:mm:ss+HH:mm
		internal static string FormatXmpDate(System.DateTime value)
		{
			// DateTime.MinValue stands for no date and is replaced by the current time.
			if (value == DateTime.MinValue)
			{
				value = System.DateTime.Now;
			}
			string dateString = value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

			TimeSpan zone = LocalTimeZone.GetUtcOffset(value);
			// Hours and minutes are written without sign, so the sign comes from the whole offset.
			string zoneSign = (zone.Ticks < 0 ? "-" : "+");
			int zoneHours = (zone.Hours >= 0 ? zone.Hours : -zone.Hours);
			int zoneMinutes = (zone.Minutes >= 0 ? zone.Minutes : -zone.Minutes);

			dateString += zoneSign + zoneHours.ToString("00", CultureInfo.InvariantCulture) + ":" + zoneMinutes.ToString("00", CultureInfo.InvariantCulture);

			return dateString;
		}

		//D:YYYYMMDDHHmmSSOHH'mm'
		internal static string FormatPdfDate(System.DateTime value)
		{
			if (value == DateTime.MinValue)
			{
				value = System.DateTime.Now;
			}
			// No culture is passed here, unlike the ISO form above.
			string dateString = "D:" + value.ToString("yyyyMMddHHmmss");

			TimeSpan zone = LocalTimeZone.GetUtcOffset(value);
			string zoneSign = (zone.Ticks < 0 ? "-" : "+");
			int zoneHours = (zone.Hours >= 0 ? zone.Hours : -zone.Hours);
			int zoneMinutes = (zone.Minutes >= 0 ? zone.Minutes : -zone.Minutes);

			// Example: an offset of +05:30 gives "+05'30'".
			dateString += zoneSign + zoneHours.ToString("00", CultureInfo.InvariantCulture) + "'" + zoneMinutes.ToString("00", CultureInfo.InvariantCulture) + "'";

			return dateString;
		}

		internal static DateTime ParsePdfDate(string value)
		{
			DateTime dateTime = DateTime.MinValue;

			if (value != "" && value != null)
			{
				if (value.StartsWith("D:"))
				{
					value = value.Substring(2);
				}

				// A '-' or '+' marks the start of the zone, so the date part must hold digits
				// only.
				int zoneIndex = value.IndexOfAny(new char[] { '+', '-', 'Z' });
				string zoneString = "";
				if (zoneIndex != -1)
				{
					zoneString = value.Substring(zoneIndex);
					value = value.Substring(0, zoneIndex);
				}

				int zoneMultiplier = 1;
				if (zoneString.Length > 0 && !zoneString.StartsWith("Z"))
				{
					if (zoneString.StartsWith("-"))
					{
						zoneMultiplier = -1;
					}
					zoneString = zoneString.Substring(1);
					zoneString = zoneString.Replace("'", "");
				}
				else
				{
					// No zone or "Z" means UTC.
					zoneString = "0000";
				}

				try
				{
					// Only the full 14-digit form parses; shorter dates throw and leave MinValue
					// as the result.
					dateTime = DateTime.ParseExact(value, "yyyyMMddHHmmss", null);

					var zoneHours = zoneMultiplier * int.Parse(zoneString.Substring(0, 2));
					var zoneMinutes = zoneMultiplier * int.Parse(zoneString.Substring(2, 2));

					// Subtracting the offset turns the local time into UTC before it is converted
					// to local time.
					dateTime = dateTime.AddHours(-zoneHours);
					dateTime = dateTime.AddMinutes(-zoneMinutes);

					dateTime = dateTime.ToLocalTime();
				}
				catch
				{
				}
			}

			return dateTime;
		}
	}
}
