/*
 * Four members, numbered implicitly 0 through 3 in declaration order.
 */
namespace Mivoza.Pdf.Pcl
{
	internal enum ImageContext
	{
		rootCaption, 
		generatorHeader, 
		keywordsMap,
		filterToken
	}
}
