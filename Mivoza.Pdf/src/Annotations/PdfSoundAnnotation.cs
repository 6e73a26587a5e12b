/*
 * Models a PDF sound annotation by reading and writing entries of two dictionaries. The annotation
 * dictionary holds the icon name, colors, appearance and rectangle. A sound stream stored under
 * its Sound key holds the sampling rate, channels, bits per sample, encoding and compressed audio
 * bytes. Both constructors leave the soundStream field pointing at the stream held in the
 * dictionary, so the audio properties edit the object that is saved. Color and icon setters call
 * GenerateAppearance, while setting NormalAppearance replaces the drawn look with one the caller
 * supplies.
 */
namespace Mivoza.Pdf.Annotations
{
	using System.IO;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Graphics;

	/// <summary>
	/// Sound annotation.
	/// </summary>
	public class PdfSoundAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Sound stream of the annotation.
		/// </summary>
		private PdfCosStream soundStream;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSoundAnnotation"/> class.
		/// </summary>
		public PdfSoundAnnotation()
		{
			// A new annotation starts as a 20 by 20 Speaker icon at the page origin; the
			// three-zero C array reads back through InteriorColor as RGB black.
			this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.Sound;
			this.AnnotationDictionary[PdfNames.Name] = new PdfCosName("/" + PdfSoundAnnotationName.Speaker);
			this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 20, 20 });
			this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[3]);
			this.soundStream = new PdfCosStream();
			this.AnnotationDictionary[PdfNames.Sound] = this.soundStream;
			this.soundStream[PdfNames.Type] = PdfNames.Sound;
			this.annotationType = PdfAnnotationType.Sound;

			// All entries above are set before GenerateAppearance runs, so the generated icon sees
			// the final name, rectangle and color.
			this.NoZoom = true;
			this.NoRotate = true;
			this.Print = true;
			this.GenerateAppearance();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSoundAnnotation"/> class.
		/// </summary>
		/// <param name="dictionary">Source PdfDictionary that contains annotation data.</param>
		internal PdfSoundAnnotation(PdfCosDictionary dictionary)
			: base(dictionary)
		{
			this.annotationType = PdfAnnotationType.Sound;

			// A Sound entry that is missing or is not a stream is replaced by an empty stream, so
			// the audio properties never work on a null field; an existing stream is reused with
			// its data.
			this.soundStream = this.AnnotationDictionary[PdfNames.Sound] as PdfCosStream;

			if (this.soundStream == null)
			{
				this.soundStream = new PdfCosStream();
				this.AnnotationDictionary[PdfNames.Sound] = this.soundStream;
			}

			// The Type entry is forced to Sound in both cases, overwriting any value read from the
			// file.
			this.soundStream[PdfNames.Type] = PdfNames.Sound;
		}

		/// <summary>
		/// Gets or sets icon name.
		/// </summary>
		public string IconName
		{
			get
			{
				// The default "/" makes a missing Name entry come back as an empty string once the
				// leading slash is stripped.
				string value = this.AnnotationDictionary.GetKeyValueAsString("/Name", "/").Substring(1);
				return Mivoza.Pdf.Pcl.PdfUtils.UnescapeName(value);
			}

			set
			{
				if (value == null || value == string.Empty)
				{
					throw new System.ArgumentNullException("Name");
				}

				// Setting the current name again writes nothing and skips appearance regeneration.
				if (value != this.IconName)
				{
					// Only names accepted by IsStandardName are written verbatim and trigger an
					// appearance refresh; any other name goes through EscapeName first and
					// leaves the current appearance untouched.
					if (PdfSoundAnnotationName.IsStandardName(value))
					{
						this.AnnotationDictionary[PdfNames.Name] = new PdfCosName("/" + value);
						this.GenerateAppearance();
					}
					else
					{
						this.AnnotationDictionary[PdfNames.Name] = new PdfCosName("/" + Mivoza.Pdf.Pcl.PdfUtils.EscapeName(value));
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets interior color.
		/// </summary>
		public PdfColor InteriorColor
		{
			get
			{
				PdfColor iC = null;
				PdfCosArray array = this.AnnotationDictionary[PdfNames.C] as PdfCosArray;

				if (array != null)
				{
					// Only arrays of 1, 3 or 4 numbers map to gray, RGB or CMYK, and any other
					// length returns null. RGB components are scaled to bytes with rounding, for
					// example 0.5 becomes (byte)(127.5 + 0.5) = 128.
					double[] values = array.ToDoubleArray();

					switch (values.Length)
					{
						case 1:
							iC = new PdfGrayColor(values[0]);
							break;

						case 3:
							iC = new PdfRgbColor((byte)((255 * values[0]) + 0.5), (byte)((255 * values[1]) + 0.5), (byte)((255 * values[2]) + 0.5));
							break;

						case 4:
							iC = new PdfCmykColor(values[0], values[1], values[2], values[3]);
							break;
					}
				}

				return iC;
			}

			set
			{
				// The value goes to the annotation's C key, the entry the constructor fills with
				// zeros; null writes null into that entry, and the appearance is regenerated
				// either way.
				if (value != null)
				{
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new System.ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
					}

					double[] values = value.Components;
					this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(values);
				}
				else
				{
					this.AnnotationDictionary[PdfNames.C] = null;
				}

				this.GenerateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets outline color.
		/// </summary>
		public PdfColor OutlineColor
		{
			get
			{
				// Black is returned when the XFPDF:OC entry is missing or its length is not 1, 3
				// or 4, so this getter never returns null.
				PdfColor oC = new PdfRgbColor(0, 0, 0);
				PdfCosArray array = this.AnnotationDictionary["/XFPDF:OC"] as PdfCosArray;

				if (array != null)
				{
					double[] values = array.ToDoubleArray();

					switch (values.Length)
					{
						case 1:
							oC = new PdfGrayColor(values[0]);
							break;

						case 3:
							oC = new PdfRgbColor((byte)((255 * values[0]) + 0.5), (byte)((255 * values[1]) + 0.5), (byte)((255 * values[2]) + 0.5));
							break;

						case 4:
							oC = new PdfCmykColor(values[0], values[1], values[2], values[3]);
							break;
					}
				}

				return oC;
			}

			set
			{
				// Unlike InteriorColor, a null outline color is rejected instead of clearing the
				// entry.
				if (value == null)
				{
					throw new System.ArgumentNullException("OutlineColor");
				}

				if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
				{
					throw new System.ArgumentOutOfRangeException("OutlineColor", "OutlineColor must be Gray, RGB or CMYK.");
				}

				double[] values = value.Components;

				this.AnnotationDictionary["/XFPDF:OC"] = new PdfCosArray(values);
				this.GenerateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets pdf annotation apperance of the normal state.
		/// </summary>
		public override PdfAnnotationAppearance NormalAppearance
		{
			get
			{
				return this.appearance;
			}

			set
			{
				// Assigning the same object again does nothing; a new one replaces the whole AP
				// dictionary with a single N entry and marks the appearance as no longer standard.
				if (this.appearance != value)
				{
					this.appearance = value;

					if (this.appearance != null)
					{
						PdfCosDictionary ap = new PdfCosDictionary();
						ap[PdfNames.N] = this.appearance.ContentStreamContainer;
						this.AnnotationDictionary[PdfNames.AP] = ap;
						this.isStandardAppearance = false;

						// The visual rectangle is resized to the appearance's width and height.
						// When the annotation is on a page, it is converted back to page
						// coordinates to overwrite Rect, so the annotation box matches the
						// supplied drawing.
						PdfVisualRectangle visualRect = this.VisualRectangle;

						if (visualRect != null)
						{
							visualRect.Width = this.appearance.Width;
							visualRect.Height = this.appearance.Height;

							if (this.page != null)
							{
								PdfStandardRectangle rect = Mivoza.Pdf.Pcl.PdfPageTransformTools.VisualToStandardRectangle(visualRect, this.page);
								this.AnnotationDictionary[PdfNames.Rect] = rect.CosArray;
							}
						}
					}
					else
					{
						this.AnnotationDictionary[PdfNames.AP] = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets sound sampling rate.
		/// </summary>
		public double SamplingRate
		{
			get
			{
				// A missing R entry reads as 0; the setter accepts 0 but rejects negative rates.
				return this.soundStream.GetKeyValueAsNumber("/R", 0);
			}

			set
			{
				if (value < 0)
				{
					throw new System.ArgumentOutOfRangeException("SamplingRate", "SamplingRate cannot be less than zero.");
				}

				this.soundStream[PdfNames.R] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets sound channels.
		/// </summary>
		public int SoundChannels
		{
			get
			{
				// This C is the channel count inside the sound stream, separate from the
				// annotation's own C entry used by InteriorColor; a missing entry reads as 0 even
				// though the setter requires at least 1.
				return this.soundStream.GetKeyValueAsInteger("/C", 0);
			}

			set
			{
				if (value < 1)
				{
					throw new System.ArgumentOutOfRangeException("SoundChannels", "SoundChannels cannot be less than 1.");
				}

				this.soundStream[PdfNames.C] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets number of bits per sample.
		/// </summary>
		public int BitsPerSample
		{
			get
			{
				return this.soundStream.GetKeyValueAsInteger("/B", 0);
			}

			set
			{
				if (value < 1)
				{
					throw new System.ArgumentOutOfRangeException("BitsPerSample", "BitsPerSample cannot be less than 1.");
				}

				this.soundStream[PdfNames.B] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets encoding of sound data.
		/// </summary>
		public PdfSoundAnnotationDataEncoding SoundEncoding
		{
			get
			{
				// A missing E entry, or any name other than the four spellings below, reads as
				// Raw.
				PdfSoundAnnotationDataEncoding encoding = PdfSoundAnnotationDataEncoding.Raw;
				string str = this.soundStream.GetKeyValueAsString("/E", string.Empty);

				switch (str)
				{
					case "/Raw":
						encoding = PdfSoundAnnotationDataEncoding.Raw;
						break;

					case "/Signed":
						encoding = PdfSoundAnnotationDataEncoding.Signed;
						break;

					case "/muLaw":
						encoding = PdfSoundAnnotationDataEncoding.MuLaw;
						break;

					case "/ALaw":
						encoding = PdfSoundAnnotationDataEncoding.ALaw;
						break;
				}

				return encoding;
			}

			set
			{
				// Raw and any enum value not listed below are written as /Raw.
				string str = "/Raw";

				switch (value)
				{
					case PdfSoundAnnotationDataEncoding.ALaw:
						str = "/ALaw";
						break;

					case PdfSoundAnnotationDataEncoding.Signed:
						str = "/Signed";
						break;

					case PdfSoundAnnotationDataEncoding.MuLaw:
						str = "/muLaw";
						break;
				}

				this.soundStream[PdfNames.E] = new PdfCosName(str);
			}
		}

		/// <summary>
		/// Gets or sets Sound data.
		/// </summary>
		public byte[] SoundPayload
		{
			get
			{
				// Reads DecodedStream rather than the InternalStream that the setter fills with
				// compressed data.
				return (this.soundStream.DecodedStream as PdfBlockStream).ToArray();
			}

			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("SoundPayload", "SoundPayload cannot be null.");
				}

				// The payload is Flate-compressed into the stream's internal data and Filter is
				// set to FlateDecode to match; the temporary MemoryStream wrapping the array is
				// disposed afterwards.
				MemoryStream stream = new MemoryStream(value);
				this.soundStream.InternalStream = Mivoza.Pdf.Pcl.StreamFilters.EncodeFlate(stream);
				this.soundStream[PdfNames.Filter] = PdfNames.FlateDecode;
				stream.Dispose();
				stream = null;
			}
		}
	}
}
