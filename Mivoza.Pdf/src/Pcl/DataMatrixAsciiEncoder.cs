using System.IO;
namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// ASCII mode: a pair of digits becomes 130+value, a byte below 128 becomes byte+1, and a byte
	/// of 128 or more becomes 235 followed by byte-127.
	/// </summary>
	internal class DataMatrixAsciiEncoder : DataMatrixEncoder
	{
		internal DataMatrixAsciiEncoder()
		{
		}
		internal override byte[] Encode(byte[] data)
		{
			if (data == null)
			{
				return null;
			}
			MemoryStream memoryStream = new MemoryStream();
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] < 128)
				{
					bool digitPair = false;
					if (data[i] >= 48 && data[i] <= 57 && i + 1 < data.Length && data[i + 1] >= 48 && data[i + 1] <= 57)
					{
						// For example, "42" becomes 130+42=172, which is one codeword for two
						// digits.
						byte value = (byte)(130 + (data[i] - 48) * 10 + (data[i + 1] - 48));
						memoryStream.WriteByte(value);
						i++;
						digitPair = true;
					}
					if (!digitPair)
					{
						memoryStream.WriteByte((byte)(data[i] + 1));
					}
				}
				else
				{
					memoryStream.WriteByte(235);
					memoryStream.WriteByte((byte)(data[i] - 128 + 1));
				}
			}
			return memoryStream.ToArray();
		}
	}
}
