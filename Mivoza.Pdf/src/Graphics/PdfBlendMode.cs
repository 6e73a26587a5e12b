namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines blending mode.
	/// </summary>
	public enum PdfBlendMode
	{
		/// <summary>
		/// Blending mode is not defined.
		/// </summary>
		None,

		/// <summary>
		/// Blend mode is normal.
		/// </summary>
		Normal,

		/// <summary>
		/// Multiply blend mode.
		/// </summary>
		Multiply,

		/// <summary>
		/// Screen blend mode.
		/// </summary>
		Screen,

		/// <summary>
		/// Overlay blend mode.
		/// </summary>
		Overlay,

		/// <summary>
		/// Darken blend mode.
		/// </summary>
		Darken,

		/// <summary>
		/// Lighten blend mode.
		/// </summary>
		Lighten,

		/// <summary>
		/// Color dodge blend mode.
		/// </summary>
		ColorDodge,

		/// <summary>
		/// Color burn blend mode.
		/// </summary>
		ColorBurn,

		/// <summary>
		/// Hard light blend mode.
		/// </summary>
		HardLight,

		/// <summary>
		/// Soft light blend mode.
		/// </summary>
		SoftLight,

		/// <summary>
		/// Difference blend mode.
		/// </summary>
		Difference,

		/// <summary>
		/// Exclusion blend mode.
		/// </summary>
		Exclusion,

		/// <summary>
		/// Hue blend mode.
		/// </summary>
		Hue,

		/// <summary>
		/// Saturation blend mode.
		/// </summary>
		Saturation,

		/// <summary>
		/// Color blend mode.
		/// </summary>
		Color,

		/// <summary>
		/// Luminosity blend mode.
		/// </summary>
		Luminosity
	}
}
