/*
 * Extends the scan data with recorded frames and their timestamp strings, both get-only lists
 * created in the constructor. MaxFrame finds the peak frame on its first read and caches it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Data
{
	public class GaitScanPosturalData : GaitScanData
	{

		#region Variables and Constants
		private PosturalFrame _maxFrame;
		#endregion

		#region Properties

		public double FootLength { get; set; }

		public double FootWidth { get; set; }

		public bool IsPlayBackMode { get; set; }

		public List<PosturalFrame> Frames { get; }

		public List<string> DateTimeStamps { get; }

		public PosturalFrame MaxFrame
		{
			get
			{
				if (_maxFrame == null)
				{
					_maxFrame = GetMaxFrame();
				}
				return _maxFrame;
			}
		}
		#endregion

		#region Constructor

		public GaitScanPosturalData()
		{
			Frames = new List<PosturalFrame>();
			DateTimeStamps = new List<string>();
		}

		#endregion
		#region Methods

		/// <summary>
		/// A frame already flagged IsMaxFrame wins. Otherwise the first frame with the largest
		/// positive sum is chosen and flagged. With no frames, or no positive sum, null is returned
		/// and not cached, so the next read searches again.
		/// </summary>
		private PosturalFrame GetMaxFrame()
		{
			double maxSum = 0;
			var maxFrame = Frames.FirstOrDefault(f => f.IsMaxFrame);
			if (maxFrame == null)
			{
				foreach (var frame in Frames)
				{
					var sum = frame.Frame.Sum();
					if (maxSum < sum)
					{
						maxSum = sum;
						maxFrame = frame;
					}
				}
			}
			if (maxFrame != null)
			{
				maxFrame.IsMaxFrame = true;
			}
			return maxFrame;
		}
		#endregion
	}
}
