/*
 * Five members, numbered implicitly 0 through 4 in declaration order.
 */
namespace Mivoza.Pdf.Pcl
{
	internal enum PartitionStream
	{
		rootCaption, 
		generatorHeader, 
		keywordsMap, 
		filterToken, 
		activeOutput
	}
}
