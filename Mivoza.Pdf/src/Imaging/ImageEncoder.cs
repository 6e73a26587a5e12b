using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// Base of the image encoders: the image size and the stream of its samples.
	/// </summary>
	public abstract class ImageEncoder
	{
		protected int width;
		protected int height;
		protected PdfStream input;
		protected int bitsPerComponent = 8;

		protected ImageEncoder(int width, int height, PdfStream input)
		{
			this.width = width;
			this.height = height;
			this.input = input;
		}

		public int BitsPerComponent
		{
			get { return bitsPerComponent; }
			set { bitsPerComponent = value; }
		}

		public PdfStream Input
		{
			get { return input; }
			set { input = value; }
		}

		public abstract void Encode(Stream outputStream);
	}
}
