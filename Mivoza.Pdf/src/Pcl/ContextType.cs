namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Values run from 0 to 6, then jump to 8, so 7 is skipped.
	/// </summary>
	internal enum ContextType
	{
		rootCaption, 

		generatorHeader, 
		
		keywordsMap,
		
		filterToken,
		
		activeOutput,
		
		childMessage,
		
		valuesID,

		addressCollection = 8
	}
}
