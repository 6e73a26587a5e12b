namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Values start at 2, so 0 and 1 match no member.
	/// </summary>
	internal enum IconManager
	{
		rootCaption = 2,
		generatorHeader = 3,
		keywordsMap = 4,
		filterToken = 5
	}
}
