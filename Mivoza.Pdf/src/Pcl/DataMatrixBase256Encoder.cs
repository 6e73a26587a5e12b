using System;
namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Base-256 mode: a 231 latch, a length field, the raw bytes, and then every byte after the
	/// latch scrambled according to its position.
	/// </summary>
	internal class DataMatrixBase256Encoder : DataMatrixEncoder
	{
		internal DataMatrixBase256Encoder()
		{
		}
		private byte Randomize(int value, int position)
		{
			// Position-dependent offset in the range 1..255, added modulo 256.
			int pseudoRandom = 149 * (position + 1) % 255 + 1;
			int result = value + pseudoRandom;
			if (result <= 255)
			{
				return (byte)result;
			}
			return (byte)(result - 256);
		}
		internal override byte[] Encode(byte[] data)
		{
			if (data == null)
			{
				return null;
			}
			int lengthBytes = 1;
			// Lengths of 250 and above use two length bytes. For example, 300 becomes 250
			// (300/250+249) followed by 50.
			if (data.Length > 249)
			{
				lengthBytes++;
			}
			byte[] result = new byte[1 + lengthBytes + data.Length];
			result[0] = 231;
			if (data.Length <= 249)
			{
				result[1] = (byte)data.Length;
			}
			else
			{
				result[1] = (byte)(data.Length / 250 + 249);
				result[2] = (byte)(data.Length % 250);
			}
			Array.Copy(data, 0, result, 1 + lengthBytes, data.Length);
			for (int i = 1; i < result.Length; i++)
			{
				result[i] = this.Randomize(result[i], i);
			}
			return result;
		}
	}
}
