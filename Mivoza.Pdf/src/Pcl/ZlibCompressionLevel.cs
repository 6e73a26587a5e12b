namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Pairs of members share a value, such as None and Level0 at 0. Converting a
	/// value back to a name yields only one of each pair.
	/// </summary>
	internal enum ZlibCompressionLevel
	{
		None = 0, 
		Level0 = 0, 
		BestSpeed = 1,
		Level1 = 1,
		Level2 = 2,
		Level3 = 3,
		Level4 = 4,
		Level5 = 5,
		Default = 6,
		Level6 = 6,
		Level7 = 7,
		Level8 = 8,
		BestCompression = 9,
		Level9 = 9
	}
}
