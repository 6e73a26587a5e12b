namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Reads little-endian integers from the stream; results are undefined if fewer bytes than
	/// needed are read.
	/// </summary>
	internal class LittleEndianReader : EndianReader
	{
		byte[] _arrBytes;

		// constructor
		internal LittleEndianReader(System.IO.Stream stream)
			: base(stream)
		{
			_arrBytes = new byte[8];
		}

		internal override short ReadInt16()
		{
			stream.Read(_arrBytes, 0, 2);
			// Low byte first: bytes 0x34 0x12 give 0x1234.
			return (short)(_arrBytes[0] + _arrBytes[1] * 256);
		}

		internal override ushort ReadUInt16()
		{
			stream.Read(_arrBytes, 0, 2);
			return (ushort)(_arrBytes[0] + _arrBytes[1] * 256);
		}

		internal override int ReadInt32()
		{
			stream.Read(_arrBytes, 0, 4);
			// Bytes from 0x80 up in the last position wrap to a negative int.
			return _arrBytes[0] + _arrBytes[1] * 256 + _arrBytes[2] * 256 * 256 + _arrBytes[3] * 256 * 256 * 256;
		}

		internal override uint ReadUInt32()
		{
			stream.Read(_arrBytes, 0, 4);
			return _arrBytes[0] + _arrBytes[1] * 256U + _arrBytes[2] * 256U * 256U + _arrBytes[3] * 256U * 256U * 256U;
		}
	}
}
