/*
 * Holds one frame of float readings with its timestamps, duration and COP point. FrameByte and
 * SetFrameFromBytes convert between the floats and their raw bytes with Buffer.BlockCopy.
 */
using System;
using System.Windows;

namespace Data
{
	public class PosturalFrame : IDisposable
	{
		public float[] Frame { get; set; }
		public string DateTimeStemp { get; set; }
		public DateTime framedatetimeStemp { get; set; }
		public TimeSpan duration { get; set; }
		public byte[] FrameByte
		{
			get
			{
				// Each read allocates a fresh copy, and Frame must not be null.
				byte[] _FrameBytes = new byte[Frame.Length * sizeof(float)];
				Buffer.BlockCopy(Frame, 0, _FrameBytes, 0, _FrameBytes.Length);
				return _FrameBytes;
			}
		}
		public Point Cop { get; set; }
		public bool IsMaxFrame { get; set; }
		public PosturalFrame()
		{
			Cop = new Point();
			IsMaxFrame = false;
		}

		public void Dispose()
		{
			if (Frame!=null)
			{
				Array.Clear(Frame, 0, Frame.Length);
				Frame=null;
			}
		}

		public void SetFrameFromBytes(byte[] bytes)
		{
			// A length not divisible by four leaves fewer floats than the bytes to copy, so
			// BlockCopy throws.
			var floats = new float[bytes.Length / sizeof(float)];
			Buffer.BlockCopy(bytes, 0, floats, 0, bytes.Length);
			this.Frame = floats;
		}
	}
}
