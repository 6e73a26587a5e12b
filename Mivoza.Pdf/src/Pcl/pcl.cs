/*
 * Declares integer constants, an interface of typed value members and integer enums for the Pcl
 * namespace. None of the types holds or shares state. TiffCompression follows the numeric codes of
 * the TIFF Compression tag, and the other enums and the constant struct hold plain integers that
 * are read by name.
 */
using System;

namespace Mivoza.Pdf.Pcl {
	/// <summary>
	/// The struct holds only compile-time constants, and several of them share a value. For
	/// example, addressCollection and valuesID are both 2, and wrapperCount, valuesList and
	/// wrapperID are all 1.
	/// </summary>
	internal struct RegistryDictionary {
		internal const short rootCaption = -173;
		internal const short generatorHeader = -174;
		internal const short keywordsMap = -156;
		internal const short filterToken = -157;
		internal const short activeOutput = -39;
		internal const short childMessage = -110;
		internal const short valuesID = 2;
		internal const int addressCollection = 2;
		internal const int wrapperCount = 1;
		internal const int generatorList = 38;
		/// <summary>
		/// namesEnabled, cancelHeader and nextAddress all equal 65535, so no switch can use two of
		/// them as case labels, and a comparison against one also matches the others.
		/// </summary>
		internal const int namesEnabled = 65535;
		internal const int cancelHeader = 65535;
		internal const short currentMessage = -169;
		internal const short idCount = -168;
		internal const short sessionToken = -161;
		internal const short userDataLength = -160;
		internal const short nextFont = -159;
		internal const int nextAddress = 65535;
		internal const short logToken = -163;
		internal const short rootMessage = -164;
		internal const short versionInstance = 1;
		internal const short timerDisposed = -162;
		internal const int rootNames = 0;
		internal const int wrapperID = 1;
		internal const int filterDisposed = 2;
		internal const int nameID = 8;
		internal const int valuesList = 1;
		internal const int firstCaption = 4;
		internal const int pathToken = 2;
		internal const int cancelAvailable = 16;
		internal const short propStoreHeader = -175;
		internal const short currentQuery = -177;
		internal const short activeVariable = -109;
		internal const short pathAvailable = -111;
		internal const short cancelToken = 6;
		internal const short fontCount = -112;
		internal const int messageHeader = 31;
		internal const int queryEnabled = 3;
		internal const int dataCache = 7;
		internal const int parentOutput = 5;
		internal const int containerID = 0;
		internal const int categoryInstance = 1;
		internal const int urlCollection = 2;
		internal const int propStoreEnabled = 0;
		internal const int fontPosition = 7;
		internal const short wrapperLength = -171;
	}
	/// <summary>
	/// The parameterless members each return one byte, short, int, long or double value, and the
	/// single-argument void members take an int, long, double or byte.
	/// </summary>
	internal interface StreamLoader {
		byte BuildEditor();
		byte RebuildToolbox();
		short GeneratePartition();
		int ShowFile();
		int DeploySymbol();
		long NavigateTextFile();
		long ConnectVector();
		double TestActivity();
		double CleanPath();
		int AllocateDeployment(int rootCaption);
		void QuoteFile(int rootCaption);
		void ResolveSolution(int rootCaption);
		void BuildPage(int rootCaption);
		void AllocateDomain(long rootCaption);
		void RemovePciture(double rootCaption);
		void ShowRegistry(double rootCaption);
		void CheckPage();
		void SearchServer();
		int JoinQueue();
		int CloneReference {
			get;
		}
		void ConnectFunction(int rootCaption);
		byte CloseDatabase();
		void DisableComponent(byte[] rootCaption, int generatorHeader, int keywordsMap);
		void EnableAddin(byte rootCaption);
		int EnableXmlFile {
			get;
		}
	}
	/// <summary>
	/// The values are the TIFF Compression tag codes, so casting a raw tag value gives the matching
	/// member; an unlisted code still casts but matches no named member.
	/// </summary>
	internal enum TiffCompression : int {
		None = 1,
		CcittRle = 2,
		CcittGroup3 = 3,
		CcittGroup4 = 4,
		Lzw = 5,
		OldJpeg = 6,
		Jpeg = 7,
		AdobeDeflate = 8,
		/// <summary>
		/// Deflate (32946) and PackBits (32773) lie outside the 1–8 run, so a range check over 1..8
		/// would miss them.
		/// </summary>
		Deflate = 32946,
		PackBits = 32773
	}
	[Flags]
	internal enum SymbolStack : int {
		rootCaption = 0,
		generatorHeader = 1,
		keywordsMap = 2,
		filterToken = 3,
		activeOutput = 4,
		childMessage = 5,
		valuesID = 6
	}
	/// <summary>
	/// Numbering starts at -1, so default(TextFileSet) is generatorHeader (0), not rootCaption.
	/// </summary>
	internal enum TextFileSet : int {
		rootCaption = -1,
		generatorHeader = 0,
		keywordsMap = 1,
		filterToken = 2,
		activeOutput = 3,
		childMessage = 4,
		valuesID = 5,
		addressCollection = 6
	}
	/// <summary>
	/// Members 1, 2, 4, 8 and 16 are single bits, and valuesID (31) is their union, so valuesID
	/// &amp; x equals x for any combination of them; rootCaption (0) is the empty set.
	/// </summary>
	[Flags]
	internal enum TreeNodeConverter : int {
		rootCaption = 0,
		generatorHeader = 1,
		keywordsMap = 2,
		filterToken = 4,
		activeOutput = 8,
		childMessage = 16,
		valuesID = 31
	}
	internal enum TreeNodeTable : int {
		rootCaption = 0,
		generatorHeader = 1,
		keywordsMap = 2,
		filterToken = 3,
		activeOutput = 4,
		childMessage = 5
	}
}
