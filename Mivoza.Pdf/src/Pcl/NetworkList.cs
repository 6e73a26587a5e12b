/*
 * Integer constants grouped in a struct. A struct instance carries no data, so the values are read
 * through the type name.
 */
namespace Mivoza.Pdf.Pcl
{
	internal struct NetworkList
	{
		internal const int rootCaption = 1651532643;
		internal const int generatorHeader = 1919251299;
		internal const int keywordsMap = 1667523942;
		internal const int filterToken = 1668246642;
		internal const int activeOutput = 1668112752;
		internal const int childMessage = 1785737827;
		/// <summary>
		/// valuesID, namesEnabled and nextFont all equal 0, and generatorList and nextAddress both
		/// equal 1, so a value alone cannot tell these apart.
		/// </summary>
		internal const int valuesID = 0;
		internal const int addressCollection = 17;
		internal const int wrapperCount = 16;
		internal const int generatorList = 1;
		internal const int namesEnabled = 0;
		/// <summary>
		/// cancelHeader is exactly generatorHeader plus 1.
		/// </summary>
		internal const int cancelHeader = 1919251300;
		internal const int currentMessage = 1718909296;
		internal const int idCount = 1785737760;
		internal const int sessionToken = 1768449138;
		internal const int userDataLength = 7;
		internal const int nextFont = 0;
		internal const int nextAddress = 1;
		internal const int logToken = 256;
		internal const int rootMessage = 1685074537;
		internal const int versionInstance = 1785737832;
		internal const int timerDisposed = 1783636000;
		internal const int rootNames = 1885564018;
		internal const int wrapperID = 1920099697;
		internal const int filterDisposed = 1919251232;
		internal const int nameID = 1970433056;
		internal const int valuesList = 1970628964;
		internal const int firstCaption = 1969843814;
		internal const int pathToken = 1969451892;
		internal const int cancelAvailable = 2020437024;
	}
}
