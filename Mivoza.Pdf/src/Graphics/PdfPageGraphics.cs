using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Drawing layer of a page. It adds three streams to the page contents: one that saves the
	/// state and sets the visual (top-left, y-down) coordinates of the page box, the drawing
	/// stream, and one that restores the state.
	/// </summary>
	public class PdfPageGraphics : PdfGraphics
	{
		private PdfPage page;
		private PdfCosStream startStream;
		private PdfCosStream endStream;

		internal PdfPageGraphics(PdfPage page) : base(page)
		{
			this.page = page;
			startStream = new PdfCosStream();
			startStream.InternalStream = new PdfBlockStream();
			endStream = new PdfCosStream();
			endStream.InternalStream = new PdfBlockStream();
			PdfContentStreamWriter.RestoreGraphicsState(endStream.InternalStream);
		}

		internal PdfCosStream ConnectCosStream
		{
			get { return startStream; }
		}

		internal PdfCosStream StreamCosStream
		{
			get { return ContentStream; }
		}

		internal PdfCosStream CosResources
		{
			get { return endStream; }
		}

		internal PdfGraphicsState State
		{
			get { return CurrentState; }
		}

		/// <summary>
		/// Rewrites the start stream for the given page box and the page rotation.
		/// </summary>
		internal void SetBoundaries(PdfStandardRectangle box)
		{
			startStream.InternalStream.SetLength(0);
			PdfContentStreamWriter.SaveGraphicsState(startStream.InternalStream);
			if (box != null)
			{
				PdfContentStreamWriter.WriteYDownTransform(startStream.InternalStream, box.LLX, box.LLY, box.URX, box.URY, page.Rotation);
			}
		}
	}
}
