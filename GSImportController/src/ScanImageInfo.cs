/*
 * ScanImageInfo holds one ScanId and nineteen image byte arrays, each behind a plain get/set
 * property with no checks. ScanImage and ScanImageDAC both derive from it and share it as their
 * data shape. Copying between them goes through Clone, which works by reflection instead of naming
 * each property. A new property is therefore copied without any change to Clone, as long as it is
 * public, readable and writable.
 */
using System.Reflection;

namespace GSImportController.Model
{
	public class ScanImageInfo
	{
		private string scanId;

		private byte[] leftImageWGL;

		private byte[] rightImageWGL;

		private byte[] leftImage;

		private byte[] rightImage;

		private byte[] rightImageWPC;

		private byte[] leftImageWPC;

		private byte[] leftZoneImage;

		private byte[] rightZoneImage;

		private byte[] leftChartImage;

		private byte[] rightChartImage;

		private byte[] leftActualImage;

		private byte[] rightActualImage;

		private byte[] rightActualImageWPC;

		private byte[] leftActualImageWPC;

		private byte[] staticImage;

		private byte[] rightImageWGA;

		private byte[] leftImageWGA;

		private byte[] rightImageAll;

		private byte[] leftImageAll;

		public string ScanId
		{
			get
			{
				return scanId;
			}
			set
			{
				scanId = value;
			}
		}

		public byte[] LeftImageWGL
		{
			get
			{
				return leftImageWGL;
			}
			set
			{
				leftImageWGL = value;
			}
		}

		public byte[] RightImageWGL
		{
			get
			{
				return rightImageWGL;
			}
			set
			{
				rightImageWGL = value;
			}
		}

		public byte[] LeftImage
		{
			get
			{
				return leftImage;
			}
			set
			{
				leftImage = value;
			}
		}

		public byte[] RightImage
		{
			get
			{
				return rightImage;
			}
			set
			{
				rightImage = value;
			}
		}

		public byte[] RightImageWPC
		{
			get
			{
				return rightImageWPC;
			}
			set
			{
				rightImageWPC = value;
			}
		}

		public byte[] LeftImageWPC
		{
			get
			{
				return leftImageWPC;
			}
			set
			{
				leftImageWPC = value;
			}
		}

		public byte[] LeftZoneImage
		{
			get
			{
				return leftZoneImage;
			}
			set
			{
				leftZoneImage = value;
			}
		}

		public byte[] RightZoneImage
		{
			get
			{
				return rightZoneImage;
			}
			set
			{
				rightZoneImage = value;
			}
		}

		public byte[] LeftChartImage
		{
			get
			{
				return leftChartImage;
			}
			set
			{
				leftChartImage = value;
			}
		}

		public byte[] RightChartImage
		{
			get
			{
				return rightChartImage;
			}
			set
			{
				rightChartImage = value;
			}
		}

		public byte[] LeftActualImage
		{
			get
			{
				return leftActualImage;
			}
			set
			{
				leftActualImage = value;
			}
		}

		public byte[] RightActualImage
		{
			get
			{
				return rightActualImage;
			}
			set
			{
				rightActualImage = value;
			}
		}

		public byte[] RightActualImageWPC
		{
			get
			{
				return rightActualImageWPC;
			}
			set
			{
				rightActualImageWPC = value;
			}
		}

		public byte[] LeftActualImageWPC
		{
			get
			{
				return leftActualImageWPC;
			}
			set
			{
				leftActualImageWPC = value;
			}
		}

		public byte[] StaticImage
		{
			get
			{
				return staticImage;
			}
			set
			{
				staticImage = value;
			}
		}

		public byte[] RightImageWGA
		{
			get
			{
				return rightImageWGA;
			}
			set
			{
				rightImageWGA = value;
			}
		}

		public byte[] LeftImageWGA
		{
			get
			{
				return leftImageWGA;
			}
			set
			{
				leftImageWGA = value;
			}
		}

		public byte[] RightImageAll
		{
			get
			{
				return rightImageAll;
			}
			set
			{
				rightImageAll = value;
			}
		}

		public byte[] LeftImageAll
		{
			get
			{
				return leftImageAll;
			}
			set
			{
				leftImageAll = value;
			}
		}

		/// <summary>
		/// Protected, so only subclasses can create instances.
		/// </summary>
		protected ScanImageInfo()
		{
		}

		protected ScanImageInfo(ScanImageInfo info)
		{
			Clone(info);
		}

		/// <summary>
		/// Copies by reflection. GetType() returns the runtime subclass, and every public property
		/// it exposes is read from info and written to this. info must not be null and must expose
		/// each of those properties, or GetValue throws, and a property without a setter would make
		/// SetValue throw. Byte arrays are assigned by reference, so source and copy share the same
		/// arrays, and changing the bytes in one changes them in the other.
		/// </summary>
		protected void Clone(ScanImageInfo info)
		{
			PropertyInfo[] properties = GetType().GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				propertyInfo.SetValue(this, propertyInfo.GetValue(info, null), null);
			}
		}
	}
}
