namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Values start at 1, not 0, so default(DeploymentQueue) matches no member.
	/// </summary>
	internal enum DeploymentQueue
	{
		rootCaption = 1, 
		generatorHeader = 2, 
		keywordsMap = 3, 
		filterToken = 4, 
		activeOutput = 5, 
		childMessage = 6, 
		valuesID = 7, 
		addressCollection = 8
	}
}
