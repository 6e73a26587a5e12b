/*
 * Three members, numbered implicitly 0 through 2 in declaration order.
 */
namespace Mivoza.Pdf.Pcl
{
	internal enum ProcessTable
	{
		rootCaption, 
		generatorHeader, 
		keywordsMap
	}
}
