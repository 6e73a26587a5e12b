/*
 * Keeps stream contents in a growable list of fixed 1024-byte arrays, so growing the stream never
 * copies data already written. Each read and write turns the position into a block index and an
 * in-block offset by dividing by the block size, then copies across block boundaries in chunks.
 * Length tracks the furthest byte written or the value given to SetLength, while the block list
 * can hold more capacity than that. Position stays between 0 and Length. ReadLine builds on
 * ReadByte and Peek, and Clone hands the same block list to a second stream.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ComponentModel = System.ComponentModel;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core
{
	[ComponentModel.EditorBrowsableAttribute(ComponentModel.EditorBrowsableState.Never)]
	public class PdfBlockStream : PdfStream
	{
		/// <summary>
		/// Position p lives in block p / 1024 at offset p % 1024.
		/// </summary>
		internal const int blockSize = 1024;
		/// <summary>
		/// Capacity is Count * blockSize bytes and is kept at least _length.
		/// </summary>
		List<byte[]> _blocks;
		/// <summary>
		/// Logical size; can be smaller than the capacity of the block list.
		/// </summary>
		long _length;
		long _position;

		//================================================ ctor ========================================================

		public PdfBlockStream()
			: base()
		{
			// One empty block is ready from the start, so early writes need no allocation while
			// Length stays 0.
			_blocks = new List<byte[]>();
			_blocks.Add(new byte[blockSize]);
			_position = 0;
			_length = 0;
		}

		//================================================ properties ======================================================
		internal List<byte[]> Blocks
		{
			get
			{
				// The live list is returned, not a copy.
				return _blocks;
			}
		}


		public override long Length
		{
			get
			{
				return _length;
			}
		}

		public override long Position
		{
			get
			{
				return _position;
			}
			set
			{
				// Position cannot move while the stream is empty, and is capped at Length.
				if (_length > 0)
				{
					_position = (value > _length ? _length : value);
				}
			}
		}

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return true; }
		}
		//================================================ methods ======================================================

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (_length == 0 || _position == _length)
			{
				return 0;
			}

			// Example: position 2500 is block 2, offset 452.
			int blockIndex = (int)(_position / blockSize);
			int blockOffset = (int)(_position - blockIndex * blockSize);

			// Limited to the bytes left before Length: Length 3000, position 2500, count 1000
			// reads 500.
			int length = (int)Math.Min(_length - _position, count);

			// A read that fits in the current block takes one copy.
			if (length <= blockSize - blockOffset)
			{
				Array.Copy(_blocks[blockIndex], blockOffset, buffer, offset, length);
			}
			else
			{
				// Otherwise the rest of the current block goes first, then whole blocks, the last
				// one possibly partial: offset 452 with length 1000 copies 572 bytes, then 428
				// from the next block.
				Array.Copy(_blocks[blockIndex], blockOffset, buffer, offset, blockSize - blockOffset);

				offset += blockSize - blockOffset;
				blockIndex++;

				int remain = length - (blockSize - blockOffset);
				while (remain > 0)
				{
					int blockLength = Math.Min(remain, blockSize);
					Array.Copy(_blocks[blockIndex], 0, buffer, offset, blockLength);
					offset += blockLength;
					blockIndex++;
					remain -= blockLength;
				}
			}

			_position += length;

			return length;
		}

		public override int ReadByte()
		{
			// Returns -1 at the end, otherwise the byte as 0 to 255.
			if (_position == _length)
			{
				return -1;
			}

			int blockIndex = (int)(_position / blockSize);
			int blockOffset = (int)(_position - blockIndex * blockSize);
			_position++;
			return _blocks[blockIndex][blockOffset];
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (count <= 0)
			{
				return;
			}

			// Enough zeroed blocks are added up front to hold the whole write.
			if (_position + count > _blocks.Count * blockSize)
			{
				// Missing capacity: with 1 block, position 1000 and count 1100 need 2100 - 1024 =
				// 1076 more bytes.
				long allocationSize = _position + count - _blocks.Count * blockSize;
				// Rounds up: 1025 missing bytes need 2 blocks.
				long allocationBlockCount = (allocationSize + blockSize - 1) / blockSize;

				for (int i = 0; i < allocationBlockCount; i++)
				{
					_blocks.Add(new byte[blockSize]);
				}
			}

			int blockIndex = (int)(_position / blockSize);
			int blockOffset = (int)(_position - blockIndex * blockSize);

			// The copy splits across blocks the same way Read does.
			if (count <= blockSize - blockOffset)
			{
				Array.Copy(buffer, offset, _blocks[blockIndex], blockOffset, count);
			}
			else
			{
				Array.Copy(buffer, offset, _blocks[blockIndex], blockOffset, blockSize - blockOffset);

				offset += blockSize - blockOffset;
				blockIndex++;

				int remain = count - (blockSize - blockOffset);
				while (remain > 0)
				{
					int blockLength = Math.Min(remain, blockSize);
					Array.Copy(buffer, offset, _blocks[blockIndex], 0, blockLength);
					offset += blockLength;
					blockIndex++;
					remain -= blockLength;
				}
			}

			_position += count;
			// Overwriting existing data leaves Length alone; only writing past the end extends it.
			if (_position > _length)
			{
				_length = _position;
			}
		}

		public override void WriteByte(byte value)
		{
			// Block list full at this position: a new block starts with the byte.
			if (_position == _blocks.Count * blockSize)
			{
				byte[] block = new byte[blockSize];
				block[0] = value;
				_blocks.Add(block);
			}
			else
			{
				// Position never exceeds Length, which fits in the allocated blocks, so this index
				// is valid.
				int blockIndex = (int)(_position / blockSize);
				int blockOffset = (int)(_position - blockIndex * blockSize);
				_blocks[blockIndex][blockOffset] = (byte)value;
			}

			_position++;
			if (_position > _length)
			{
				_length = _position;
			}
		}

		public override void SetLength(long value)
		{
			// Block count rounds up; shrinking drops trailing blocks and clamps the position.
			long blocksCount = (value + blockSize - 1) / blockSize;

			// SetLength(2049) needs 3 blocks; only the ones missing are added, zeroed.
			if (blocksCount >= _blocks.Count)
			{
				blocksCount -= _blocks.Count;
				for (int i = 0; i < blocksCount; i++)
				{
					_blocks.Add(new byte[blockSize]);
				}
			}
			else
			{
				for (int i = _blocks.Count - 1; i >= blocksCount; i--)
				{
					_blocks.RemoveAt(i);
				}
			}

			_length = value;

			if (_position > _length)
			{
				_position = _length;
			}
		}

		public override void Flush()
		{
		}

		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			switch (origin)
			{
				case SeekOrigin.Begin:
					_position = offset;
					break;
				case SeekOrigin.Current:
					_position += offset;
					break;
				case SeekOrigin.End:
					// End offsets are relative to the end, so a negative offset moves before
					// the end.
					_position = _length + offset;
					break;
			}

			// Every origin ends clamped to the range 0 to Length.
			if (_position < 0)
			{
				_position = 0;
			}
			if (_position > _length)
			{
				_position = _length;
			}

			return _position;
		}

		public override int Peek()
		{
			if (_position == _length)
			{
				return -1;
			}

			int blockIndex = (int)(_position / blockSize);
			int blockOffset = (int)(_position - blockIndex * blockSize);
			return _blocks[blockIndex][blockOffset];
		}

		public override void WriteTo(Stream stream)
		{
			// Writes exactly Length bytes, so the last block may go out only in part.
			int blockIndex = 0;
			long remain = _length;
			while (remain > 0)
			{
				int length = (int)Math.Min(remain, blockSize);
				stream.Write(_blocks[blockIndex], 0, length);
				blockIndex++;
				remain -= length;
			}
		}

		public override PdfStream Clone()
		{
			PdfBlockStream stream = new PdfBlockStream();
			// The clone shares the blocks, so writes through either stream show in both.
			stream._blocks = _blocks;
			stream._length = _length;
			// The clone copies Length once, so a later write that extends one stream does not
			// change the other's Length.
			stream._position = 0;
			return stream;
		}

		internal byte[] ToArray()
		{
			// The result is a new array of exactly Length bytes.
			byte[] bytes = new byte[_length];
			int dstIndex = 0;
			int srcIndex = 0;
			long remain = _length;
			while (remain > 0)
			{
				int length = (int)Math.Min(remain, blockSize);
				Array.Copy(_blocks[srcIndex], 0, bytes, dstIndex, length);
				dstIndex += length;
				remain -= length;
				srcIndex++;
			}

			return bytes;
		}

		/// <summary>
		/// Reads one line into bytes, keeping its CR, LF or CRLF ending; the buffer must be large
		/// enough.
		/// </summary>
		internal int ReadLine(byte[] bytes)
		{
			int count = 0;

			// Ends at the end of the stream too, so a last line without an ending comes back bare
			// and 0 means no more data.
			for (int bbyte = ReadByte(); bbyte != -1; bbyte = ReadByte())
			{
				bytes[count++] = (byte)bbyte;
				if (bbyte == (byte)('\r'))
				{
					// Peek does not move the position, so a byte other than LF stays for the next
					// read.
					bbyte = Peek();

					if (bbyte == (byte)('\n'))
					{
						bbyte = ReadByte();
						bytes[count++] = (byte)bbyte;
					}

					// A lone CR also ends the line.
					bbyte = '\n';
				}

				if (bbyte == (byte)('\n'))
				{
					break;
				}
			}

			return count;
		}
	}
}
