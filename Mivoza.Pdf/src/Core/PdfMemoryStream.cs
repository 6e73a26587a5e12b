/*
 * Exposes one byte array as a readable, writable, seekable stream whose Length is always the
 * array's length. Reads and writes copy straight at the position and never grow the array, so a
 * stream made with a size holds that many zero bytes from the start and Write overwrites rather
 * than appends. Only SetLength replaces the array, with a resized copy. The array given to the
 * constructor, returned by Buffer and handed to Clone stays the same object until SetLength runs.
 */
using System;
using System.IO;
using ComponentModel = System.ComponentModel;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core
{
	[ComponentModel.EditorBrowsableAttribute(ComponentModel.EditorBrowsableState.Never)]
	public class PdfMemoryStream : PdfStream
	{
		private byte[] _buffer;
		private long _position;

		//================================================ ctor ========================================================

		public PdfMemoryStream(int size)
			: base()
		{
			_buffer = new byte[size];
			_position = 0;
		}

		public PdfMemoryStream(byte[] data)
			: base()
		{
			// The array is used as given, not copied.
			_buffer = data;
			_position = 0;
		}

		//================================================ properties ======================================================

		[ComponentModel.EditorBrowsableAttribute(ComponentModel.EditorBrowsableState.Never)]
		public byte[] Buffer
		{
			get
			{
				return _buffer;
			}
		}

		public override long Length
		{
			get
			{
				// Length is the capacity, not the number of bytes written.
				return _buffer.Length;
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
				// A setting of 50 on a 10-byte array gives 10.
				_position = (value > _buffer.Length ? _buffer.Length : value);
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
			if (_buffer.Length == 0 || _position == _buffer.Length)
			{
				return 0;
			}

			// Limited to the bytes left in the array.
			int length = (int)Math.Min(_buffer.Length - _position, count);

			System.Buffer.BlockCopy(_buffer, (int)_position, buffer, offset, length);
			_position += length;

			return length;
		}

		public override int ReadByte()
		{
			if (_position == _buffer.Length)
			{
				return -1;
			}

			return _buffer[_position++];
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Writes past the array end are cut short without error.
			int length = (int)Math.Min(_buffer.Length - _position, count);

			// Nothing happens for a count of 0 or less, or at the end of the array.
			if (length <= 0)
			{
				return;
			}

			System.Buffer.BlockCopy(buffer, offset, _buffer, (int)_position, length);
			_position += length;
		}

		public override void WriteByte(byte value)
		{
			// WriteByte at the end does nothing.
			if (_position < _buffer.Length)
			{
				_buffer[_position++] = value;
			}
		}

		public override void SetLength(long value)
		{
			if (value != _buffer.Length)
			{
				// Resizing copies into a new array, so Buffer from before no longer shows later
				// writes.
				byte[] data = new byte[value];
				// Shrinking from 100 to 40 keeps the first 40 bytes; growing pads the end with
				// zeros.
				int length = Math.Min(_buffer.Length, data.Length);
				System.Buffer.BlockCopy(_buffer, 0, data, 0, length);
				_buffer = data;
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
					_position = _buffer.Length + offset;
					break;
			}

			// Every origin ends clamped to the range 0 to the array length.
			if (_position < 0)
			{
				_position = 0;
			}
			if (_position > _buffer.Length)
			{
				_position = _buffer.Length;
			}

			return _position;
		}

		public override int Peek()
		{
			if (_position == _buffer.Length)
			{
				return -1;
			}

			return _buffer[_position];
		}

		public override void WriteTo(Stream stream)
		{
			// The whole array is written whatever the position.
			stream.Write(_buffer, 0, _buffer.Length);
		}

		public override PdfStream Clone()
		{
			// The clone shares the array, with its own position from 0.
			PdfMemoryStream stream = new PdfMemoryStream(_buffer);
			stream._position = 0;
			return stream;
		}
	}
}
