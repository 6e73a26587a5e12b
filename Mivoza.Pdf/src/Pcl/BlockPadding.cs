namespace Mivoza.Pdf.Pcl
{
	class BlockPadding
	{
		public BlockPadding()
		{
		}

		internal int AddPadding(byte[] data, int len)
		{
			byte padding_length = (byte)(data.Length - len);
			for (; len < data.Length; ++len)
				data[len] = padding_length;

			return padding_length;
		}

		internal int PadCount(byte[] data)
		{
			// non-compliant reader may not check padding validity.
			int psLen = data[data.Length - 1] & 0xFF;

			if (psLen < data.Length)
			{
				for (int i = 1; i <= psLen; ++i) // reader should use 1 <= n <= 16
				{
					if (data[data.Length - i] != psLen)
						psLen = data.Length - i;
				}
			}
			else
			{
				// improper padding, unexpected inflate error may cause data loss.
				psLen = data.Length;
			}

			return psLen;
		}
	}
}
