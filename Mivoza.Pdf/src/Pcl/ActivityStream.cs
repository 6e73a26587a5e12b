/*
 * Integer constants mixing positive, zero and negative values.
 */
namespace Mivoza.Pdf.Pcl
{
	internal static class ActivityStream
	{
		/// <summary>
		/// rootCaption and generatorHeader both equal 0xF, so a value alone cannot tell them apart.
		/// </summary>
		internal const int rootCaption = 0xF;
		internal const int generatorHeader = 0xF;
		internal const int keywordsMap = 0x0;
		internal const int filterToken = 0x1;
		internal const int activeOutput = 0x2;
		internal const int childMessage = -2;
		internal const int valuesID = -3;
		internal const int addressCollection = -5;
		internal const int wrapperCount = 0x4000;
		internal const int generatorList = 0x400;
	}
}
