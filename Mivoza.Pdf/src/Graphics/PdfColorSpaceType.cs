namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines supported color space types.
	/// </summary>
	public enum PdfColorSpaceType
	{
		/// <summary>
		/// Undefined or unsupported color space.
		/// </summary>
		Unknown,

		/// <summary>
		/// Specifies RGB color space.
		/// </summary>
		Rgb,

		/// <summary>
		/// Specifies CMYK color space.
		/// </summary>
		Cmyk,

		/// <summary>
		/// Specifies Grayscale color space.
		/// </summary>
		Gray,

		/// <summary>
		/// Specifies calibrated Gray color space.
		/// </summary>
		CalGray,

		/// <summary>
		/// Specifies calibrated RGB color space.
		/// </summary>
		CalRgb,

		/// <summary>
		/// Specifies Lab color space.
		/// </summary>
		Lab,

		/// <summary>
		/// Specifies ICCBase color space.
		/// </summary>
		IccBased,

		/// <summary>
		/// Specifies indexed color space.
		/// </summary>
		Indexed,

		/// <summary>
		/// Specifies separation color space.
		/// </summary>
		Separation,

		/// <summary>
		/// Specifies DeviceN color space.
		/// </summary>
		DeviceN,

		/// <summary>
		/// Specifies color pattern space.
		/// </summary>
		Pattern
	}
}
