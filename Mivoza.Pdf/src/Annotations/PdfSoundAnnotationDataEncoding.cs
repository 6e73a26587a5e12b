namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Defines sound data encoding.
	/// </summary>
	public enum PdfSoundAnnotationDataEncoding
	{
		/// <summary>
		/// Raw values are sample values.
		/// </summary>
		Raw, 

		/// <summary>
		/// Signed values are 2’s-complement values.
		/// </summary>
		Signed, 

		/// <summary>
		/// Mu-law encoded values.
		/// </summary>
		MuLaw, 

		/// <summary>
		/// A-law encoded values.
		/// </summary>
		ALaw
	}
}
