namespace Mivoza.Pdf.Graphics.Text
{
	/// <summary>
	/// A code specifying whether the text is to be filled, stroked, or used as a clipping boundary.
	/// </summary>
	public enum PdfTextRenderingMode
	{
		/// <summary>
		/// Default value of the text rendering mode.
		/// </summary>
		Default = -1,

		/// <summary>
		/// Fill text.
		/// </summary>
		FillText,
		
		/// <summary>
		/// Stroke text.
		/// </summary>
		StrokeText,
		
		/// <summary>
		/// Fill, then stroke text.
		/// </summary>
		FillStrokeText,
		
		/// <summary>
		/// Neither fill nor stroke text (invisible).
		/// </summary>
		NoFillNoStrokeText,
		
		/// <summary>
		/// Fill text and add to path for clipping.
		/// </summary>
		FillAndClipText,
		
		/// <summary>
		/// Stroke text and add to path for clipping.
		/// </summary>
		StrokeAndClipText,
		
		/// <summary>
		/// Fill, then stroke text, and add to path for clipping.
		/// </summary>
		FillStrokeAndClipText,
		
		/// <summary>
		/// Add text to path for clipping.
		/// </summary>
		ClipText
	}
}
