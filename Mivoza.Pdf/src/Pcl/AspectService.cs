/*
 * Six members, numbered implicitly 0 through 5 in declaration order.
 */
namespace Mivoza.Pdf.Pcl
{
	internal enum AspectService
	{
		rootCaption, 
		generatorHeader, 
		keywordsMap, 
		filterToken, 
		activeOutput, 
		childMessage
	}
}
