namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Values start at 0xFE and rise with gaps; hex and decimal literals are mixed. For example,
	/// activeVariable 292 is 0x124, which directly follows currentQuery at 0x123.
	/// </summary>
	internal enum OutlineSite
	{
		rootCaption = 0xfe, 
		generatorHeader = 0xff, 
		keywordsMap = 0x100, 
		filterToken = 0x101, 
		activeOutput = 0x102, 
		childMessage = 0x103, 
		valuesID = 0x106,
		addressCollection = 0x107,
		wrapperCount = 0x108, 
		generatorList = 0x109, 
		namesEnabled = 0x10A, 
		cancelHeader = 0x10D, 
		currentMessage = 0x10E, 
		idCount = 0x10F, 
		sessionToken = 0x110, 
		userDataLength = 0x111, 
		nextFont = 0x112, 
		nextAddress = 0x115, 
		logToken = 0x116, 
		rootMessage = 0x117,
		versionInstance = 0x118,
		timerDisposed = 0x119, 
		rootNames = 0x11A, 
		wrapperID = 0x11B, 
		filterDisposed = 0x11C, 
		nameID = 0x11D, 
		valuesList = 0x11E,
		firstCaption = 0x11F, 
		pathToken = 0x120, 
		cancelAvailable = 0x121, 
		propStoreHeader = 0x122,
		currentQuery = 0x123, 
		/// <summary>
		/// The decimal literals continue the hex run. For example, pathAvailable 293 is 0x125.
		/// </summary>
		activeVariable = 292,
		pathAvailable = 293, 
		cancelToken = 296, 
		fontCount = 0x129,
		messageHeader = 0x12D, 
		queryEnabled = 0x131, 
		dataCache = 306, 
		parentOutput = 0x13B, 
		containerID = 0x13C, 
		categoryInstance = 0x13D, 
		urlCollection = 318,
		propStoreEnabled = 0x13F, 
		fontPosition = 320, 
		wrapperLength = 321, 
		currentOptions = 0x142, 
		uriInitialized = 323,
		managerCount = 324,
		parentCancel = 0x145, 
		fontHandle = 332,
		activeMessage = 333, 
		firstUrl = 334, 
		valuesEnabled = 336, 
		nameInitialized = 337, 
		activeReason = 338, 
		currentValues = 339, 
		logHeader = 340, 
		caption = 341, 
		addressHandle = 342, 
		/// <summary>
		/// A second block starts at 0x200. nextSyncObject 530 is 0x212.
		/// </summary>
		idLength = 0x200, 
		nodeCache = 0x201, 
		syncObjectID = 0x202, 
		handlerMap = 0x203, 
		categoryDisposed = 0x205, 
		containerSet = 0x206, 
		optionsCount = 0x207,
		containerInitialized = 0x208,
		idEnabled = 0x209, 
		containerAvailable = 0x211, 
		nextSyncObject = 530, 
		optionsInitialized = 531,
		uriHeader = 0x214, 
		/// <summary>
		/// This is the only value beyond the 0x2xx range.
		/// </summary>
		previousMessage = 0x8298
	}
}
