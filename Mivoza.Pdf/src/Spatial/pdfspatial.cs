namespace Mivoza.Pdf.Spatial {
	/// <summary>
	/// Specifies point data type.
	/// </summary>
	public enum PdfPointDataType {

		/// <summary>
		/// Latitude.
		/// </summary>
		Latitude,

		/// <summary>
		/// Longitude.
		/// </summary>
		Longitude,

		/// <summary>
		/// Altitude.
		/// </summary>
		Altitude
	}
	/// <summary>
	/// Specifies fraction display.
	/// </summary>
	public enum PdfFractionDisplay {

		/// <summary>
		/// Decimal display.
		/// </summary>
		Decimal,

		/// <summary>
		/// Fraction display.
		/// </summary>
		Fraction,

		/// <summary>
		/// Round display.
		/// </summary>
		Round,

		/// <summary>
		/// Truncate display.
		/// </summary>
		Truncate
	}

	/// <summary>
	/// Specifies preferred display unit.
	/// </summary>
	public enum PdfPreferredDisplayUnit {

		/// <summary>
		/// Metre.
		/// </summary>
		Metre = 1,

		/// <summary>
		/// Kilometre.
		/// </summary>
		Kilometre = 1 + 1,

		/// <summary>
		/// Foot.
		/// </summary>
		Foot = 2 + 1,

		/// <summary>
		/// US-Foot.
		/// </summary>
		USFoot = 3 + 1,

		/// <summary>
		/// Mile.
		/// </summary>
		Mile = 4 + 1,

		/// <summary>
		/// Nautical Mile.
		/// </summary>
		NauticalMile = 5 + 1,

		/// <summary>
		/// Square-Metre.
		/// </summary>
		SquareMetre = 100 + 1,

		/// <summary>
		/// Hectare.
		/// </summary>
		Hectare = 101 + 1,

		/// <summary>
		/// Square-Kilometre.
		/// </summary>
		SquareKilometre = 102 + 1,

		/// <summary>
		/// Square-US-Foot.
		/// </summary>
		SquareUSFoot = 103 + 1,

		/// <summary>
		/// Acre.
		/// </summary>
		Acre = 104 + 1,

		/// <summary>
		/// Square-Mile.
		/// </summary>
		SquareMile = 105 + 1,

		/// <summary>
		/// Degree.
		/// </summary>
		Degree = 200 + 1,

		/// <summary>
		/// Grad
		/// </summary>
		Grad = 201 + 1
	}
}
