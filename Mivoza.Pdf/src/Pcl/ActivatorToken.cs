/*
 * Explicit, non-contiguous values whose declaration order does not follow numeric order.
 */
namespace Mivoza.Pdf.Pcl
{
	internal enum ActivatorToken
	{
		rootCaption = 9, 

		generatorHeader = 12, 

		keywordsMap = 4096, 

		filterToken = 256, 

		activeOutput = 257, 
	
		childMessage = 258, 

		valuesID = 4097
	}
}
