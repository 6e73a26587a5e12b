/*
 * Picks a compact PDF417 symbol size as rows by columns. Auto at -1 asks for automatic selection.
 */
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines PDF417 barcode size.
	/// </summary>
	public enum Pdf417MicroBarcodeSize
	{
		/// <summary>
		/// Barcode size is selected automatically.
		/// </summary>
		Auto = -1,

		/// <summary>
		/// One-column sizes take 0 to 5, with rows ascending within the group.
		/// </summary>
		Rows11Columns1 = 0,

		Rows14Columns1 = 1,

		Rows17Columns1 = 2,

		Rows20Columns1 = 3,

		Rows24Columns1 = 4,

		Rows28Columns1 = 5,

		/// <summary>
		/// Two-column sizes take 6 to 12, again with rows ascending.
		/// </summary>
		Rows8Columns2 = 6,

		Rows11Columns2 = 7,

		Rows14Columns2 = 8,

		Rows17Columns2 = 9,

		Rows20Columns2 = 10,

		Rows23Columns2 = 11,

		Rows26Columns2 = 12,

		/// <summary>
		/// Three-column sizes take 13 to 22.
		/// </summary>
		Rows6Columns3 = 13,

		Rows8Columns3 = 14,

		Rows10Columns3 = 15,

		Rows12Columns3 = 16,

		Rows15Columns3 = 17,

		Rows20Columns3 = 18,

		Rows26Columns3 = 19,

		Rows32Columns3 = 20,

		Rows38Columns3 = 21,

		Rows44Columns3 = 22,

		/// <summary>
		/// Four-column sizes take 23 to 33, the last and largest group.
		/// </summary>
		Rows4Columns4 = 23,

		Rows6Columns4 = 24,

		Rows8Columns4 = 25,

		Rows10Columns4 = 26,

		Rows12Columns4 = 27,

		Rows15Columns4 = 28,

		Rows20Columns4 = 29,

		Rows26Columns4 = 30,

		Rows32Columns4 = 31,

		Rows38Columns4 = 32,

		Rows44Columns4 = 33
	}
}
