/*
 * Static string-to-int lookup tables shared by every user of the class.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.Pcl
{
	internal class FunctionContext
	{
		/// <summary>
		/// Every field starts null. Until something assigns a field, indexing it or calling
		/// TryGetValue on it throws NullReferenceException rather than reporting a missing key.
		/// </summary>
		internal static Dictionary<string, int> encodingNames = null;
		internal static Dictionary<string, int> activeTimer = null;
		internal static Dictionary<string, int> cancelInitialized = null;
		internal static Dictionary<string, int> nodeCacheAndkeywordsMap = null;
		internal static Dictionary<string, int> handlerMapAndkeywordsMap = null;
		internal static Dictionary<string, int> categoryDisposedAndkeywordsMap = null;
		internal static Dictionary<string, int> containerSetAndkeywordsMap = null;
		internal static Dictionary<string, int> containerInitializedAndkeywordsMap = null;
		internal static Dictionary<string, int> cancelListAndkeywordsMap = null;
		internal static Dictionary<string, int> currentVersionAndkeywordsMap = null;
	}
}
