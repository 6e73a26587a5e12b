namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// Defines types of destination.
	/// </summary>
	public enum PdfDestinationType
	{
		/// <summary>
		/// Specifies page destination.
		/// </summary>
		PageDestination,

		/// <summary>
		/// Specifies page number destination.
		/// </summary>
		PageNumberDestination,

		/// <summary>
		/// Specifies named destination.
		/// </summary>
		NamedDestination
	};
}
