/*
 * Reads most-significant-first bit fields from a stream, switching to a continuation stream queued
 * by SetStream when the active one runs dry.
 */
using System.IO;

namespace Mivoza.Pdf.Pcl
{
	internal class SymbolLayout : Mivoza.Pdf.Core.BitStreamReader
	{
		private System.IO.Stream _xNextStream;
		private int _leftBits;
		private int _leftByte;

		#region Constructors

		internal SymbolLayout()
		{
		}

		public SymbolLayout(Stream stream) : base(stream)
		{
		}

		#endregion

		internal override void SetStream(System.IO.Stream stream)
		{
			// Only the first stream becomes active; later calls queue a continuation, replacing
			// any already queued.
			if (this.stream == null)
			{
				this.stream = stream;
				_xNextStream = null;
			}
			else
			{
				_xNextStream = stream;
			}
		}

		public override int ReadBits(int bitCount)
		{
			int bits = 0;

			if (bitCount <= _leftBits)
			{
				_leftBits -= bitCount;

				// E.g. _leftByte 0xB5, 3 bits left, bitCount 2: (0xB5>>1)&3 = 2, the top two of
				// the remaining 101.
				bits = (_leftByte >> _leftBits) & ((1 << bitCount) - 1);
			}
			else
			{
				long remainBits = (stream.Length - stream.Position) * 8 + _leftBits;

				// Returns -1 before consuming anything when too few bits remain and no
				// continuation is queued.
				if (bitCount > remainBits && _xNextStream == null)
				{
					return -1;
				}
				else
				{
					bits = _leftByte & ((1 << _leftBits) - 1);
					bitCount -= _leftBits;
					_leftBits = 0;

					// Whole bytes fill all but the last 1 to 8 bits.
					while (bitCount > 8)
					{
						int value = stream.ReadByte();
						if (value == -1)
						{
							stream = _xNextStream;
							_xNextStream = null;
							value = stream.ReadByte();
						}

						bits = (bits << 8) | (byte)value;
						bitCount -= 8;
					}

					if (bitCount > 0)
					{
						_leftByte = stream.ReadByte();
						if (_leftByte == -1)
						{
							stream = _xNextStream;
							_xNextStream = null;
							_leftByte = stream.ReadByte();
						}

						_leftBits = 8 - bitCount;
						bits = (bits << bitCount) | ((_leftByte >> _leftBits));
					}
				}
			}

			return bits;
		}
	}
}
