#region Using directives

using System;
using Mivoza.Pdf;

#endregion

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents abstract base class for image masks of PDF document.
	/// </summary>
	public abstract class PdfImageMask
	{
		/// <summary>
		/// Creates a new instance of the PdfImageMask object.
		/// </summary>
		public PdfImageMask()
		{

		}

		/// <summary>
		/// The base mask writes nothing, and a null result makes PdfImage.Mask leave both /Mask and
		/// /SMask unset.
		/// </summary>
		internal virtual Core.Cos.PdfCosObject GetMaskObject()
		{
			return null;
		}
	}

	/// <summary>
	/// Represents color image mask of PDF document.
	/// </summary>
	public class PdfColorMask : PdfImageMask
	{
		PdfColor m_startColor;
		PdfColor m_endColor;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfColorMask"/> class.
		/// </summary>
		public PdfColorMask()
		{
			// With no colours given, both ends of the range are RGB white.
			m_startColor = new PdfRgbColor(255, 255, 255);
			m_endColor = new PdfRgbColor(255, 255, 255);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfColorMask"/> class with specified start and end colors.
		/// </summary>
		/// <param name="startColor">The start color of color mask.</param>
		/// <param name="endColor">The end color of color mask.</param>
		public PdfColorMask(PdfColor startColor, PdfColor endColor)
		{
			m_startColor = startColor;
			m_endColor = endColor;
		}

		/// <summary>
		/// Gets or sets the color to start on color mask.
		/// </summary>
		public PdfColor StartColor
		{
			get
			{
				return m_startColor;
			}

			set
			{
				m_startColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the color to end on color mask.
		/// </summary>
		public PdfColor EndColor
		{
			get
			{
				return m_endColor;
			}

			set
			{
				m_endColor = value;
			}
		}

		internal override Core.Cos.PdfCosObject GetMaskObject()
		{
			Core.Cos.PdfCosArray maskObject = null;

			// If either colour is null, no array is built and the image gets no colour-key mask.
			if (m_startColor != null && m_endColor != null)
			{
				double[] startColorValues = m_startColor.Components;
				double[] endColorValues = m_endColor.Components;

				if (m_startColor.ColorSpace.Type == PdfColorSpaceType.Rgb)
				{
					// RGB components are scaled to the 0..255 sample range and rounded to the
					// nearest integer; for example, 0.5 becomes 128 after adding 0.5 and
					// truncating. Other colour spaces keep their values unchanged.
					startColorValues = new double[] { (int)(startColorValues[0] * 255 + 0.5), (int)(startColorValues[1] * 255 + 0.5), (int)(startColorValues[2] * 255 + 0.5) };
				}

				if (m_endColor.ColorSpace.Type == PdfColorSpaceType.Rgb)
				{
					endColorValues = new double[] { (int)(endColorValues[0] * 255 + 0.5), (int)(endColorValues[1] * 255 + 0.5), (int)(endColorValues[2] * 255 + 0.5) };
				}

				maskObject = new Core.Cos.PdfCosArray();

				// The shorter of the two component lists sets the pair count, so a colour with
				// extra components has them ignored.
				int colorComponentCount = Math.Min(startColorValues.Length, endColorValues.Length);

				for (int i = 0; i < colorComponentCount; ++i)
				{
					// Each component contributes a min,max pair, in the order start then end.
					maskObject.Add(new Core.Cos.PdfCosNumber(startColorValues[i]));
					maskObject.Add(new Core.Cos.PdfCosNumber(endColorValues[i]));
				}
			}

			return maskObject;
		}
	}

	/// <summary>
	/// Represents stencil mask of PDF document.
	/// </summary>
	public class PdfStencilMask : PdfImageMask
	{
		/// <summary>
		/// The image mask object.
		/// </summary>
		protected Core.Cos.PdfCosStream maskObject;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStencilMask"/> class.
		/// </summary>
		protected PdfStencilMask()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStencilMask"/> class with specified source image.
		/// </summary>
		/// <param name="sourceImage">The source image to create an image mask.</param>
		public PdfStencilMask(PdfImage sourceImage)
		{
			if (sourceImage == null)
			{
				throw new ArgumentNullException("Source image cannot be null.");
			}

			if (sourceImage.ColorSpace == null)
			{
				throw new ArgumentNullException("Source image colorspace cannot be null.");
			}

			// Only one component of one bit per pixel is accepted, for example a 1-bit gray image.
			if (sourceImage.BitsPerComponent * sourceImage.ColorSpace.ColorComponentCount != 1)
			{
				throw new ArgumentOutOfRangeException("image", "Stencil masks can be created only from 1bpp images.");
			}

			// The source image itself is changed: its colour space and its ImageMask flag are
			// overwritten, and the mask then shares the same stream object.
			sourceImage.ColorSpace = new PdfGrayColorSpace();

			sourceImage.CosStream[Core.PdfNames.ImageMask] = new Core.Cos.PdfCosBoolean(true);

			this.maskObject = sourceImage.CosStream;
		}

		internal override Core.Cos.PdfCosObject GetMaskObject()
		{
			return this.maskObject;
		}
	}

    /// <summary>
    /// Represents soft mask of PDF document.
    /// </summary>
    public class PdfSoftMask : PdfStencilMask
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSoftMask"/> class with specified source image.
        /// </summary>
        /// <param name="sourceImage">The source image to create an image mask.</param>
        public PdfSoftMask(PdfImage sourceImage)
        {
            if (sourceImage == null)
            {
                throw new ArgumentNullException("Source image cannot be null.");
            }

            if (sourceImage.ColorSpace == null)
            {
                throw new ArgumentNullException("Source image colorspace cannot be null.");
            }

            // Only one-component 8-bit images are accepted. The source image stream is then shared
            // and relabelled as gray.
            if (sourceImage.BitsPerComponent != 8 || sourceImage.ColorSpace.ColorComponentCount != 1)
            {
                throw new ArgumentOutOfRangeException("sourceImage", "Soft masks can be created only from 8bpp images.");
            }

            sourceImage.ColorSpace = new PdfGrayColorSpace();

            this.maskObject = sourceImage.CosStream;
        }
    }
}
