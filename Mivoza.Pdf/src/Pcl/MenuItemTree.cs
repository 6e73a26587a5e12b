using System;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// This is a Flags enum, but the values are not in bit order. valuesID and idCount share
	/// 33554432, so they are indistinguishable.
	/// </summary>
	[Flags]
    internal enum MenuItemTree
	{
		rootCaption = 1, 
		generatorHeader = 2, 
		keywordsMap = 4, 
		filterToken = 16384, 
		activeOutput = 0x8000, 
		childMessage = 0x10000, 
		valuesID = 33554432, 
		addressCollection = 4096, 
		wrapperCount = 8192, 
		generatorList = 1048576, 
		namesEnabled = 4194304, 
		cancelHeader = 8388608, 
		currentMessage = 16777216, 
		idCount = 33554432, 
		sessionToken = 131072,
		userDataLength = 262144,
		nextFont = 524288,
		nextAddress = 2097152,
		logToken = 67108864
	}
}
