#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Spatial;

#endregion

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents alternate image of PDF document.
	/// </summary>
	public class PdfAlternateImage
	{
		PdfCosDictionary m_cosDictionary;
		PdfImage m_alternateImage;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAlternateImage"/> class.
		/// </summary>
		/// <param name="image">The alternate image.</param>
		public PdfAlternateImage(PdfImage image)
		{
			m_cosDictionary = new PdfCosDictionary();

			Image = image;
		}

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return m_cosDictionary;
			}
		}

		/// <summary>
		/// Gets or sets the alternate image.
		/// </summary>
		public PdfImage Image
		{
			get
			{
				return m_alternateImage;
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Image");
				}
				
				m_alternateImage = value;

				// Replacing the image rewrites the /Image entry in the same dictionary, so any
				// collection holding this dictionary sees the change.
				m_cosDictionary[PdfNames.Image] = this.m_alternateImage.CosStream;
			}
		}

		/// <summary>
		/// Gets or sets the flag indicating whether to use the alternate image for printing purposes.
		/// </summary>
		public bool DefaultForPrinting
		{
			get
			{
				return m_cosDictionary.GetKeyValueAsBool("/DefaultForPrinting", false);
			}

			set
			{
				m_cosDictionary[PdfNames.DefaultForPrinting] = new PdfCosBoolean(value);
			}
		}
	}

	/// <summary>
	/// Represents collection of <see cref="PdfAlternateImage"/> instances of PDF document.
	/// </summary>
	public class PdfAlternateImageCollection : Collection<PdfAlternateImage>
	{
		PdfCosArray m_cosArray;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAlternateImageCollection"/> class.
		/// </summary>
		public PdfAlternateImageCollection()
		{
			m_cosArray = new PdfCosArray();
		}

		internal PdfCosArray CosArray
		{
			get
			{
				return m_cosArray;
			}
		}

		/// <summary>
		/// Inserts an alternate image into the <see cref="PdfAlternateImageCollection"/> instance at specified index.
		/// </summary>
		/// <param name="index">The index to insert an alternate image.</param>
		/// <param name="alternateImage">The alternate image to insert.</param>
		protected override void InsertItem(int index, PdfAlternateImage alternateImage)
		{
			// A dictionary that is already present is ignored without error, so the managed list
			// and the COS array stay the same length.
			if (m_cosArray.IndexOf(alternateImage.CosDictionary) == -1)
			{
				base.InsertItem(index, alternateImage);

				m_cosArray.Insert(index, alternateImage.CosDictionary);
			}
		}

		/// <summary>
		/// Sets an alternate image for <see cref="PdfAlternateImageCollection"/> instance at specified index.
		/// </summary>
		/// <param name="index">The index to replace item.</param>
		/// <param name="alternateImage">The alternate image to be set.</param>
		protected override void SetItem(int index, PdfAlternateImage alternateImage)
		{
			base.SetItem(index, alternateImage);

			// The COS array is updated in place at the same index so that it stays parallel to the
			// managed list.
			m_cosArray[index] = alternateImage.CosDictionary;
		}

		/// <summary>
		/// Removes alternate image from specified index of the <see cref="PdfAlternateImageCollection"/> instance.
		/// </summary>
		/// <param name="index">The index from which to remove alternate image.</param>
		protected override void RemoveItem(int index)
		{
			PdfAlternateImage alternateImage = base[index];

			base.RemoveItem(index);

			// Removal goes by dictionary identity after the list removal, which keeps the two
			// sequences matched.
			m_cosArray.Remove(alternateImage.CosDictionary);
		}

		/// <summary>
		/// Removes all alternate images from the <see cref="PdfAlternateImageCollection"/> instance.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();

			m_cosArray.Clear();
		}
	}

	/// <summary>
	/// Represents image of PDF document.
	/// </summary>
	public class PdfImage
	{
		private PdfCosStream m_cosStreamObject;

		private ImageOrientation m_orientation;

		/// <summary>
		/// The color space of image.
		/// </summary>
		protected PdfColorSpace colorSpace;

		PdfImageMask mask;
		PdfAlternateImageCollection alternateImages;
		PdfMeasure measure;
		PdfPointData pointData;

		internal PdfImage()
		{
			m_cosStreamObject = new PdfCosStream();

			// Every image stream is tagged with /Subtype /Image from the start. Subclasses that
			// replace the stream set the tag again.
			m_cosStreamObject[PdfNames.Subtype] = PdfNames.Image;

			m_orientation = ImageOrientation.TopLeft;
		}

		internal PdfCosStream CosStream
		{
			get
			{
				return m_cosStreamObject;
			}

			set
			{
				m_cosStreamObject = value;
			}
		}

		internal ImageOrientation Orientation
		{
			get
			{
				return this.m_orientation;
			}

			set
			{
				this.m_orientation = value;
			}
		}

		internal int OrientedWidth
		{
			get
			{
				// For these four orientation values the stored width and height are used as they
				// are. For any other value the two are swapped.
				if (m_orientation == ImageOrientation.TopLeft || m_orientation == ImageOrientation.TopRight || m_orientation == ImageOrientation.BottomLeft || m_orientation == ImageOrientation.BottomRight)
				{
					return Width;
				}

				return Height;
			}
		}

		internal int OrientedHeight
		{
			get
			{
				if (m_orientation == ImageOrientation.TopLeft || m_orientation == ImageOrientation.TopRight || m_orientation == ImageOrientation.BottomLeft || m_orientation == ImageOrientation.BottomRight)
				{
					return Height;
				}

				return Width;
			}
		}

		/// <summary>
		/// Gets the PDF dictionary associated with current image instance.
		/// </summary>
		public PdfCosDictionary CosDictionary
		{
			get { return m_cosStreamObject; }
		}

		/// <summary>
		/// Gets the width of image in pixels.
		/// </summary>
		public virtual int Width
		{
			get
			{
				return m_cosStreamObject.GetKeyValueAsInteger("/Width", 0);
			}

			// The base image ignores assignments, and only subclasses store a size.
			set
			{
				// no-op
			}
		}

		/// <summary>
		/// Gets the height of image in pixels.
		/// </summary>
		public virtual int Height
		{
			get
			{
				return m_cosStreamObject.GetKeyValueAsInteger("/Height", 0);
			}

			set
			{
				// no-op
			}
		}

		/// <summary>
		/// Gets or sets the flag indicating whether to use the interpolate on image.
		/// </summary>
		public bool Interpolate
		{
			get
			{
				return m_cosStreamObject.GetKeyValueAsBool("/Interpolate", false);
			}

			set
			{
				m_cosStreamObject[PdfNames.Interpolate] = new PdfCosBoolean(value);
			}
		}

		/// <summary>
		/// Gets or sets the color space of image.
		/// </summary>
		public PdfColorSpace ColorSpace
		{
			get
			{
				return this.colorSpace;
			}

			set
			{
				this.colorSpace = value;

				if (this.colorSpace != null)
				{
					CosStream[PdfNames.ColorSpace] = this.colorSpace.ColorSpaceObject;
				}
				else
				{
					CosStream[PdfNames.ColorSpace] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of bits used to represent colors of each image pixel component.
		/// </summary>
		public int BitsPerComponent
		{
			get
			{
				return CosStream.GetKeyValueAsInteger("/BitsPerComponent", 0);
			}

			set
			{
				// Only the bit depths 1, 2, 4, 8 and 16 are allowed. An invalid value throws
				// before anything is written.
				if (value != 1 && value != 2 && value != 4 && value != 8 && value != 16)
				{
					throw new ArgumentOutOfRangeException("BitsPerComponent", "BitsPerComponent must be 1, 2, 4, 8 or 16.");
				}

				CosStream[PdfNames.BitsPerComponent] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets image mask.
		/// </summary>
		public PdfImageMask Mask
		{
			get
			{
				return this.mask;
			}

			set
			{
				// Both mask entries are cleared first, so switching between a soft mask and any
				// other kind never leaves a stale entry.
				this.m_cosStreamObject[PdfNames.Mask] = null;
				this.m_cosStreamObject[PdfNames.SMask] = null;

				this.mask = value;

				if (this.mask != null)
				{
					PdfCosObject maskObject = this.mask.GetMaskObject();

					if (maskObject != null)
					{
						PdfSoftMask softMask = this.mask as PdfSoftMask;

						if (softMask != null)
						{
							m_cosStreamObject[PdfNames.SMask] = maskObject;
						}
						else
						{
							PdfCosStream maskStream = maskObject as PdfCosStream;

							if (maskStream != null)
							{
								// A non-soft stream mask has to be a stencil, so ImageMask is
								// forced and ColorSpace is removed from that shared stream.
								maskStream[PdfNames.ImageMask] = new PdfCosBoolean(true);

								maskStream[PdfNames.ColorSpace] = null;
							}

							m_cosStreamObject[PdfNames.Mask] = maskObject;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the alternate images for image.
		/// </summary>
		/// <remarks>
		/// Alternate images are used for printing. If alternate image is flagged for printing, it must be used instead of original image.
		/// </remarks>
		public PdfAlternateImageCollection AlternateImages
		{
			get
			{
				return this.alternateImages;
			}

			set
			{
				// The collection is attached by reference, so later additions to it appear in the
				// output without setting the property again.
				this.alternateImages = value;

				if (this.alternateImages == null)
				{
					m_cosStreamObject[PdfNames.Alternates] = null;
				}
				else
				{
					m_cosStreamObject[PdfNames.Alternates] = this.alternateImages.CosArray;
				}
			}
		}

		/// <summary>
		/// Gets or sets the measurement dictionary for image.
		/// </summary>
		public PdfMeasure Measure
		{
			get
			{
				return measure;
			}

			set
			{
				measure = value;

				if (measure != null)
				{
					CosStream[PdfNames.Measure] = this.measure.CosDictionary;
				}
				else
				{
					CosStream[PdfNames.Measure] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the measurement point data dictionary for image.
		/// </summary>
		public PdfPointData PointData
		{
			get
			{
				return pointData;
			}

			set
			{
				pointData = value;

				if (pointData != null)
				{
					CosStream[PdfNames.PtData] = this.pointData.CosDictionary;
				}
				else
				{
					CosStream[PdfNames.PtData] = null;
				}
			}
		}
	}

	/// <summary>
	/// Represents JPEG2000 image of PDF document.
	/// </summary>
	public class PdfJpeg2000Image : PdfImage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfJpeg2000Image"/> class with specified image stream.
		/// </summary>
		/// <param name="stream">The image stream to initialize image contents.</param>
		public PdfJpeg2000Image(Stream stream)
		{
			this.Initialize(stream);
		}

		private void Initialize(Stream stream)
		{
			// The whole source is copied in 64 KB chunks until Read returns 0. The stream position
			// is never reset afterwards.
			byte[] buffer = new byte[65536];

			CosStream.InternalStream = new PdfBlockStream();

			int read = stream.Read(buffer, 0, buffer.Length);

			while (read > 0)
			{
				CosStream.InternalStream.Write(buffer, 0, read);

				read = stream.Read(buffer, 0, buffer.Length);
			}

			CosStream[PdfNames.Filter] = PdfNames.JPXDecode;

			// A GUID gives each image a resource name that does not clash with other images.
			string randomString = Guid.NewGuid().ToString("N").ToUpper();

			CosStream[PdfNames.Name] = new PdfCosName("/Image_" + randomString);
		}

		/// <summary>
		/// Gets or sets the width of image in pixels.
		/// </summary>
		public override int Width
		{
			get
			{
				return CosStream.GetKeyValueAsInteger("/Width", 0);
			}

			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Width", "Width cannot be less than or equal to zero.");
				}

				CosStream[PdfNames.Width] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets the height of image in pixels.
		/// </summary>
		public override int Height
		{
			get
			{
				return CosStream.GetKeyValueAsInteger("/Height", 0);
			}

			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Height", "Height cannot be less than or equal to zero.");
				}

				CosStream[PdfNames.Height] = new PdfCosNumber(value);
			}
		}
	}

	/// <summary>
	/// Represents JPEG image of PDF document.
	/// </summary>
	public class PdfJpegImage : PdfImage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfJpegImage"/> class with specified image stream.
		/// </summary>
		/// <param name="stream">The image stream to initialize image contents.</param>
		public PdfJpegImage(Stream stream)
		{
			this.Initialize(stream);
		}

		private void Initialize(Stream stream)
		{
			// The stream created by the base constructor is replaced, so Subtype has to be written
			// again.
			CosStream = new PdfCosStream();

			CosStream[PdfNames.Subtype] = PdfNames.Image;

			PdfBlockStream bs = stream as PdfBlockStream;

			// A PdfBlockStream is used directly without copying, so the image shares that stream
			// with the caller.
			if (bs != null)
			{
				CosStream.InternalStream = bs;
			}
			else
			{
				byte[] buffer = new byte[65536];

				CosStream.InternalStream = new PdfBlockStream();

				int read = stream.Read(buffer, 0, buffer.Length);

				while (read > 0)
				{
					CosStream.InternalStream.Write(buffer, 0, read);

					read = stream.Read(buffer, 0, buffer.Length);
				}

				// The stream is rewound so the scanner below reads the JPEG from its first byte.
				CosStream.InternalStream.Position = 0;
			}

			CosStream[PdfNames.Filter] = PdfNames.DCTDecode;

			JpegDecoder scanner = new JpegDecoder(CosStream.InternalStream);

			scanner.ReadHeader();

			int zero = 0;

			int one = 1;

			//check if we should read Adobe Transform marker and process values accordingly
			//since Photoshop (APP14) sets CMYK values to 255 as invert, we have to compensate this in a Decode array
			if (scanner.HasAdobeMarker && scanner.ComponentCount == 4)
			{
				zero = 1;

				one = 0;
			}

			PdfCosArray decode = new PdfCosArray();

			for (int i = 0; i < scanner.ComponentCount; ++i)
			{
				decode.Add(new PdfCosNumber(zero));

				decode.Add(new PdfCosNumber(one));
			}

			this.CosStream[PdfNames.Decode] = decode;

			this.Orientation = (ImageOrientation)scanner.Orientation;
			// Width and Height must be positive, otherwise the setters throw and construction
			// fails.
			this.Width = scanner.Width;
			this.Height = scanner.Height;

			// JPEG data is always written as 8 bits per component.
			CosStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

			// Component counts other than 1, 3 or 4 leave the colour space unset.
			switch (scanner.ComponentCount)
			{
				case 1:
					ColorSpace = new PdfGrayColorSpace();
					break;
				case 3:
					ColorSpace = new PdfRgbColorSpace();
					break;
				case 4:
					ColorSpace = new PdfCmykColorSpace();
					break;
			}
		}

		/// <summary>
		/// Gets or sets the width of image in pixels.
		/// </summary>
		public override int Width
		{
			get
			{
				return CosStream.GetKeyValueAsInteger("/Width", 0);
			}

			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Width", "Width cannot be less than or equal to zero.");
				}

				CosStream[PdfNames.Width] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets the height of image in pixels.
		/// </summary>
		public override int Height
		{
			get
			{
				return CosStream.GetKeyValueAsInteger("/Height", 0);
			}

			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Height", "Height cannot be less than or equal to zero.");
				}

				CosStream[PdfNames.Height] = new PdfCosNumber(value);
			}
		}
	}

	/// <summary>
	/// Represents xljp image of PDF document.
	/// </summary>
	public class PdfXLJpegImage : PdfImage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfXLJpegImage"/> class with specified image stream.
		/// </summary>
		/// <param name="stream">The image stream to initialize image contents. <see cref="Stream"/> must be seekable.</param>
		public PdfXLJpegImage(Stream stream)
			: this(stream, false)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfXLJpegImage"/> class with specified image stream.
		/// </summary>
		/// <param name="stream">The image stream to initialize image contents. <see cref="Stream"/> must be seekable.</param>
		/// <param name="disposeStream">Value indicating whether to dispose <see cref="Stream"/> when the image is no longer needed.</param>
		public PdfXLJpegImage(Stream stream, bool disposeStream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			Initialize(stream, disposeStream);
		}

		private void Initialize(Stream stream, bool disposeStream)
		{
			// The position is saved because scanning the header moves the stream, and the data is
			// read again later from that same point when it is written.
			long position = stream.Position;

			CallbackCosStream cosStream = new CallbackCosStream(stream, disposeStream);

			// Image data is copied from the source stream only when the document is written, which
			// is why the stream must stay open and seekable until then.
			cosStream.writeCallback += new StreamWriteCallback(OnWriteContents);

			this.CosStream = cosStream;

			CosStream[PdfNames.Subtype] = PdfNames.Image;

			CosStream[PdfNames.Filter] = PdfNames.DCTDecode;

			JpegDecoder scanner = new JpegDecoder(stream);

			scanner.ReadHeader();

			stream.Position = position;

			int zero = 0;

			int one = 1;

			//check if we should read Adobe Transform marker and process values accordingly
			//since Photoshop (APP14) sets CMYK values to 255 as invert, we have to compensate this in a Decode array
			if (scanner.HasAdobeMarker && scanner.ComponentCount == 4)
			{
				zero = 1;

				one = 0;
			}

			PdfCosArray decode = new PdfCosArray();

			for (int i = 0; i < scanner.ComponentCount; ++i)
			{
				decode.Add(new PdfCosNumber(zero));

				decode.Add(new PdfCosNumber(one));
			}

			this.CosStream[PdfNames.Decode] = decode;

			this.Orientation = (ImageOrientation)scanner.Orientation;
			this.Width = scanner.Width;
			this.Height = scanner.Height;

			CosStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

			switch (scanner.ComponentCount)
			{
				case 1:
					ColorSpace = new PdfGrayColorSpace();
					break;
				case 3:
					ColorSpace = new PdfRgbColorSpace();
					break;
				case 4:
					ColorSpace = new PdfCmykColorSpace();
					break;
			}
		}

		/// <summary>
		/// Gets or sets the width of image in pixels.
		/// </summary>
		public override int Width
		{
			get
			{
				return CosStream.GetKeyValueAsInteger("/Width", 0);
			}

			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Width", "Width cannot be less than or equal to zero.");
				}

				CosStream[PdfNames.Width] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets the height of image in pixels.
		/// </summary>
		public override int Height
		{
			get
			{
				return CosStream.GetKeyValueAsInteger("/Height", 0);
			}

			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Height", "Height cannot be less than or equal to zero.");
				}

				CosStream[PdfNames.Height] = new PdfCosNumber(value);
			}
		}

		void OnWriteContents(Stream xljpStream, SaveContext entry, long bytesWritten)
		{
			entry.SecurityHandler.EncryptStream(xljpStream, entry.OutputStream, (int)bytesWritten, 0);
		}
	}
}
