/*
 * Flags enum in which each member from generatorHeader to valuesID holds one bit.
 */
using System;

namespace Mivoza.Pdf.Pcl
{
	[Flags]
    internal enum ProjectLayout
	{
		rootCaption = 0, 
		generatorHeader = 1, 
		keywordsMap = 2, 
		filterToken = 4, 
		activeOutput = 8, 
		childMessage = 0x10, 
		valuesID = 0x20,
		/// <summary>
		/// Equals all six bits together: 1 + 2 + 4 + 8 + 16 + 32 = 63.
		/// </summary>
		addressCollection = 0x3F
	}
}
