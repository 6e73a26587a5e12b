using System;
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Read-ahead wrapper that holds up to 64 KB of the source starting at _itemsStart.
	/// </summary>
	internal class PcitureCollection : PdfStream
	{
		private Stream _controlPanel;
		private byte[] _items;
		private int _itemsLength;
		private int _itemsIndex;
		private long _itemsStart;

		internal PcitureCollection(System.IO.Stream stream)
		{
			_controlPanel = stream;

			_itemsIndex = 0;

			_itemsStart = stream.Position;

			_items = new byte[64 * 1024];
			_itemsLength = stream.Read(_items, 0, _items.Length);
		}

		public override long Length
		{
			get
			{
				return _controlPanel.Length;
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
						_controlPanel.Position = value;
						_itemsStart = _controlPanel.Position;
						_itemsIndex = 0;
						_itemsLength = _controlPanel.Read(_items, 0, _items.Length);
					}
					else if (value - _itemsStart < _itemsLength)
					{
						_itemsIndex = (int)(value - _itemsStart);
					}
					else
					{
						_controlPanel.Position = value;
						_itemsStart = _controlPanel.Position;
						_itemsIndex = 0;
						_itemsLength = _controlPanel.Read(_items, 0, _items.Length);
					}
				}
			}
		}

		public override bool CanRead
		{
			get { return _controlPanel.CanRead; }
		}

		public override bool CanWrite
		{
			get { return _controlPanel.CanWrite; }
		}

		public override bool CanSeek
		{
			get { return _controlPanel.CanSeek; }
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
				blockLength += _controlPanel.Read(buffer, offset, count);
				itemsFlush = true;
			}
			else
			{
				if (_itemsIndex == _itemsLength)
				{
					// A read that ends exactly at the end of the window moves the source past it
					// before refilling.
					_controlPanel.Position = _itemsStart + _itemsLength;
					itemsFlush = true;
				}
			}

			if (itemsFlush)
			{
				_itemsStart = _controlPanel.Position;
				_itemsIndex = 0;
				_itemsLength = _controlPanel.Read(_items, 0, _items.Length);
			}

			return blockLength;
		}

		public override int ReadByte()
		{
			if (_itemsIndex == _itemsLength)
			{
				// The next window starts where the used one ended.
				_itemsStart += _itemsLength;
				_controlPanel.Position = _itemsStart;
				_itemsIndex = 0;
				_itemsLength = _controlPanel.Read(_items, 0, _items.Length);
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
			_controlPanel.Write(buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			_controlPanel.WriteByte(value);
		}

		public override void SetLength(long value)
		{
			_controlPanel.SetLength(value);
		}

		public override void Flush()
		{
			_controlPanel.Flush();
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
					Position = _controlPanel.Length + offset;
					break;
			}

			return Position;
		}

		internal int NavigateTextFile(byte[] bytes)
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
				long position = _controlPanel.Position;

				bbyte = _controlPanel.ReadByte();
				if (bbyte != -1)
				{
					_controlPanel.Position = position;
				}
			}

			return bbyte;
		}
	}
}
