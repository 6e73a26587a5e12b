/*
 * Picks a DataMatrix symbol size. Auto at -1 asks for automatic selection, and every fixed size
 * has an explicit index.
 */
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines DataMatrix barcode size.
	/// </summary>
	public enum DataMatrixBarcodeSize
	{
		/// <summary>
		/// Barcode size is selected automatically.
		/// </summary>
		Auto = -1,

		/// <summary>
		/// Square sizes take 0 to 23 in ascending order, from 10 by 10 up to 144 by 144.
		/// </summary>
		Rows10Columns10 = 0,

		Rows12Columns12 = 1,

		Rows14Columns14 = 2,

		Rows16Columns16 = 3,

		Rows18Columns18 = 4,

		Rows20Columns20 = 5,

		Rows22Columns22 = 6,

		Rows24Columns24 = 7,

		Rows26Columns26 = 8,

		Rows32Columns32 = 9,

		Rows36Columns36 = 10,

		Rows40Columns40 = 11,

		Rows44Columns44 = 12,

		Rows48Columns48 = 13,

		Rows52Columns52 = 14,

		Rows64Columns64 = 15,

		Rows72Columns72 = 16,

		Rows80Columns80 = 17,

		Rows88Columns88 = 18,

		Rows96Columns96 = 19,

		Rows104Columns104 = 20,

		Rows120Columns120 = 21,

		Rows132Columns132 = 22,

		Rows144Columns144 = 23,

		/// <summary>
		/// Rectangular sizes follow at 24 to 29, after the largest square size.
		/// </summary>
		Rows8Columns18 = 24,

		Rows8Columns32 = 25,

		Rows12Columns26 = 26,

		Rows12Columns36 = 27,

		Rows16Columns36 = 28,

		Rows16Columns48 = 29
	}
}
