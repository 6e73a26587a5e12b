using System;
using Mivoza.Pdf.Graphics;
namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Numeric mode: every two digits become one codeword, 130+value.
	/// </summary>
	internal class DataMatrixNumericEncoder : DataMatrixEncoder
	{
		internal DataMatrixNumericEncoder()
		{
		}
		internal override byte[] Encode(byte[] data)
		{
			if (data == null)
			{
				return null;
			}
			byte[] digits = data;
			// An odd count gets a leading '0'. For example, "123" becomes "0123", which gives 131
			// and 153.
			if (digits.Length % 2 == 1)
			{
				digits = new byte[data.Length + 1];
				digits[0] = 48;
				Array.Copy(data, 0, digits, 1, data.Length);
			}
			byte[] result = new byte[digits.Length / 2];
			for (int i = 0; i < result.Length; i++)
			{
				// Error positions refer to the padded data, so for odd-length input they are one
				// higher than the position in the caller's data.
				if (digits[2 * i] < 48 || digits[2 * i] > 57)
				{
					throw new PdfBarcodeException(string.Concat(new object[]
					{
						"Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position ",
						2 * i
					}));
				}
				if (digits[2 * i + 1] < 48 || digits[2 * i + 1] > 57)
				{
					throw new PdfBarcodeException(string.Concat(new object[]
					{
						"Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position ",
						2 * i + 1
					}));
				}
				result[i] = (byte)((digits[2 * i] - 48) * 10 + (digits[2 * i + 1] - 48) + 130);
			}
			return result;
		}
	}
}
