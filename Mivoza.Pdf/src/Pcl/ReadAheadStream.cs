using System;
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Read-ahead wrapper that holds up to 64 KB of the source starting at _itemsStart.
	/// </summary>
	internal class ReadAheadStream : PdfStream
	{
		private Stream _source;
		private byte[] _items;
		private int _itemsLength;
		private int _itemsIndex;
		private long _itemsStart;

		internal ReadAheadStream(System.IO.Stream stream)
		{
			_source = stream;

			_itemsIndex = 0;

			_itemsStart = stream.Position;

			_items = new byte[64 * 1024];
			_itemsLength = stream.Read(_items, 0, _items.Length);
		}

		public override long Length
		{
			get
			{
				return _source.Length;
			}
		}

		public override long Position
		{
			get
			{
				return _itemsStart + _itemsIndex;
			}
			set
			{
				// Targets inside the held window only move the index; others seek the source and
				// refill.
				if (value != Position)
				{
					if (value == _itemsStart)
					{
						_itemsIndex = 0;
					}
					else if (value < _itemsStart)
					{
						_source.Position = value;
						_itemsStart = _source.Position;
						_itemsIndex = 0;
						_itemsLength = _source.Read(_items, 0, _items.Length);
					}
					else if (value - _itemsStart < _itemsLength)
					{
						_itemsIndex = (int)(value - _itemsStart);
					}
					else
					{
						_source.Position = value;
						_itemsStart = _source.Position;
						_itemsIndex = 0;
						_itemsLength = _source.Read(_items, 0, _items.Length);
					}
				}
			}
		}

		public override bool CanRead
		{
			get { return _source.CanRead; }
		}

		public override bool CanWrite
		{
			get { return _source.CanWrite; }
		}

		public override bool CanSeek
		{
			get { return _source.CanSeek; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int blockLength = (count < _itemsLength - _itemsIndex ? count : _itemsLength - _itemsIndex);

			Array.Copy(_items, _itemsIndex, buffer, offset, blockLength);
			_itemsIndex += blockLength;

			count -= blockLength;
			offset += blockLength;

			bool itemsFlush = false;

			if (count > 0)
			{
				// The rest is read straight from the source, then the window is refilled after it.
				blockLength += _source.Read(buffer, offset, count);
				itemsFlush = true;
			}
			else
			{
				if (_itemsIndex == _itemsLength)
				{
					// A read that ends exactly at the end of the window moves the source past it
					// before refilling.
					_source.Position = _itemsStart + _itemsLength;
					itemsFlush = true;
				}
			}

			if (itemsFlush)
			{
				_itemsStart = _source.Position;
				_itemsIndex = 0;
				_itemsLength = _source.Read(_items, 0, _items.Length);
			}

			return blockLength;
		}

		public override int ReadByte()
		{
			if (_itemsIndex == _itemsLength)
			{
				// The next window starts where the used one ended.
				_itemsStart += _itemsLength;
				_source.Position = _itemsStart;
				_itemsIndex = 0;
				_itemsLength = _source.Read(_items, 0, _items.Length);
			}

			if (_itemsIndex < _itemsLength)
			{
				return _items[_itemsIndex++];
			}
			else
			{
				return -1;
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			_source.Write(buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			_source.WriteByte(value);
		}

		public override void SetLength(long value)
		{
			_source.SetLength(value);
		}

		public override void Flush()
		{
			_source.Flush();
		}

		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			switch (origin)
			{
				case SeekOrigin.Begin:
					Position = offset;
					break;
				case SeekOrigin.Current:
					Position = Position + offset;
					break;
				case SeekOrigin.End:
					Position = _source.Length + offset;
					break;
			}

			return Position;
		}

		internal int ReadLine(byte[] bytes)
		{
			int index = 0;
			int bbyte = 0;

			// Stops at the buffer size, end of data or line end; at end of data a 0xFF from -1 is
			// stored.
			while (index < bytes.Length && bbyte != -1)
			{
				bbyte = ReadByte();
				bytes[index] = (byte)bbyte;

				index++;

				// on carriage return, take a following line feed too
				if (bbyte == 13)
				{
					bbyte = Peek();
					if (bbyte == 10)
					{
						bbyte = ReadByte();
						if (index < bytes.Length)
						{
							bytes[index] = (byte)bbyte;
							index++;
						}
					}
					else
					{
						bbyte = 10;
					}
				}

				if (bbyte == '\n')
				{
					break;
				}
			}

			return index;
		}

		public override int Peek()
		{
			int bbyte = -1;

			if (_itemsIndex < _itemsLength)
			{
				bbyte = _items[_itemsIndex];
			}
			else
			{
				// Peeking past the window reads the source and puts its position back.
				long position = _source.Position;

				bbyte = _source.ReadByte();
				if (bbyte != -1)
				{
					_source.Position = position;
				}
			}

			return bbyte;
		}
	}
}
