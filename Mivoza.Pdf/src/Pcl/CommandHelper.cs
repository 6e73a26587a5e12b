namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Members run implicitly from 0 to 29. currentQuery is set explicitly to 21, so it shares its
	/// value with rootNames.
	/// </summary>
	internal enum CommandHelper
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
		
		wrapperID, 
		
		filterDisposed, 
		
		nameID, 
		
		valuesList, 
		
		firstCaption, 
		
		pathToken,
		
		cancelAvailable, 
		
		propStoreHeader,

		/// <summary>
		/// This value is explicit and equals the implicit value of rootNames.
		/// </summary>
		currentQuery = 21
	}
}
