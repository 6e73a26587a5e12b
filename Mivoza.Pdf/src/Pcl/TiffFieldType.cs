namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Values start at 2, so 0 and 1 match no member.
	/// </summary>
	internal enum TiffFieldType
	{
		Ascii = 2,
		Short = 3,
		Long = 4,
		Rational = 5
	}
}
