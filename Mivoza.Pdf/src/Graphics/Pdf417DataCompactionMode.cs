namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines the Pdf417 data compaction mode.
	/// </summary>
	public enum Pdf417DataCompactionMode
	{
		/// <summary>
		/// Text mode.
		/// </summary>
		Text,

		/// <summary>
		/// Numeric mode.
		/// </summary>
		Numeric,

		/// <summary>
		/// Byte mode.
		/// </summary>
		Byte
	}
}
