namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Pairs of members share a value, such as rootCaption and generatorHeader at 0. Converting a
	/// value back to a name yields only one of each pair.
	/// </summary>
	internal enum OptionsOptions
	{
		rootCaption = 0, 
		generatorHeader = 0, 
		keywordsMap = 1,
		filterToken = 1,
		activeOutput = 2,
		childMessage = 3,
		valuesID = 4,
		addressCollection = 5,
		wrapperCount = 6,
		generatorList = 6,
		namesEnabled = 7,
		cancelHeader = 8,
		currentMessage = 9,
		idCount = 9
	}
}
