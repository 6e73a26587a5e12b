using System.IO;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Read window of a given length starting at the source's current position.
	/// </summary>
	internal class SubStream : Stream
	{
		private Stream _stream;
		private long _position;
		private long _anchor;
		private long _length;

		internal SubStream(Stream stream, long length)
		{
			_stream = stream;
			_length = length;
			_position = 0;
			_anchor = stream.Position;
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
				// Only positions before _length are accepted; others are ignored.
				if (value != Position && value < _length)
				{
					_position = value;
					_stream.Seek(_anchor + _position, SeekOrigin.Begin);
				}
			}
		}

		public override bool CanRead
		{
			get { return _stream.CanRead; }
		}

		public override bool CanWrite
		{
			get { return _stream.CanWrite; }
		}

		public override bool CanSeek
		{
			get { return _stream.CanSeek; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// Reads are cut at the window end.
			if (_position + count > _length)
			{
				count = (int)(_length - _position);
			}

			int length = _stream.Read(buffer, offset, count);
			_position += length;

			return length;
		}

		public override int ReadByte()
		{
			if (_position < _length)
			{
				_position++;
				return _stream.ReadByte();
			}
			else
			{
				return -1;
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Writes go to the source at its own position and do not move this window.
			_stream.Write(buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			_stream.WriteByte(value);
		}

		public override void SetLength(long value)
		{
			_length = value;
		}

		public override void Flush()
		{
			_stream.Flush();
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
					Position = _length + offset;
					break;
			}

			return Position;
		}
	}
}
