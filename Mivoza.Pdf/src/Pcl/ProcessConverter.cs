namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Members run implicitly from 0 to 23, so their order fixes their values.
	/// </summary>
	internal enum ProcessConverter
	{
		rootCaption, 
		generatorHeader, 
		keywordsMap, 
		filterToken, 
		activeOutput, 
		childMessage,
		valuesID, 
		addressCollection, 
		wrapperCount, 
		generatorList, 
		namesEnabled, 
		cancelHeader, 
		currentMessage, 
		idCount, 
		sessionToken, 
		userDataLength, 
		nextFont, 
		nextAddress,
		logToken, 
		rootMessage, 
		versionInstance, 
		timerDisposed, 
		rootNames, 
		wrapperID
	}
}
