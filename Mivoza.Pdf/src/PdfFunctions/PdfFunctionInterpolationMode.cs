namespace Mivoza.Pdf.PdfFunctions {
	/// <summary>
	/// Specifies interpolation mode to use when calculating the domain output.
	/// </summary>
	public enum PdfFunctionInterpolationMode {

		/// <summary>
		/// Linear.
		/// </summary>
		Linear = 1,

		/// <summary>
		/// Cubic Spline.
		/// </summary>
		CubicSpline = 3
	}
}
