using System.Collections.Generic;

namespace Mivoza.Pdf.Pcl
{
    internal partial class SymbolOptions
    {
        /// <summary>
        /// Fixed index values; each byte constant is one more than the previous, running from 0 to
        /// 12.
        /// </summary>
        private const int rootCaption = 1;
        private const byte generatorHeader = 0;
        private const byte keywordsMap = 1;
        private const byte filterToken = 2;
        private const byte activeOutput = 3;
        private const byte childMessage = 4;
        private const byte valuesID = 5;
        private const byte addressCollection = 6;
        private const byte wrapperCount = 7;
        private const byte generatorList = 8;
        private const byte namesEnabled = 9;
        private const byte cancelHeader = 10;
        private const byte currentMessage = 11;
        private const byte idCount = 12;

        private int sessionToken;
        private int userDataLength;
        private int nextFont;
        private List<byte[]> nextAddress;
        private int logToken;
        private int rootMessage;
        private byte[] versionInstance;
        private SymbolOptions.AspectAttribute timerDisposed;
        private int rootNames;
        private int wrapperID;
        private int filterDisposed;
        private int[] nameID;
        private int valuesList;
        private int firstCaption;
        private int pathToken;
        private int cancelAvailable;
        private int propStoreHeader;
        private int currentQuery;
        private int activeVariable;
        private bool pathAvailable;
        private byte[] cancelToken;
        private int fontCount;
        private int messageHeader;
        private int queryEnabled;
        private byte[] dataCache;
        private int parentOutput;
        private StubCollection containerID;
        private StubCollection categoryInstance;
        private int urlCollection;
        private int propStoreEnabled;
        private byte[] fontPosition;

        /// <summary>
        /// Constructor parameters reuse the names of the constants above; inside this body each
        /// name refers to the parameter, not the constant.
        /// </summary>
        internal SymbolOptions(StubCollection rootCaption, int generatorHeader, int keywordsMap, int filterToken, List<byte[]> activeOutput, int childMessage)
        {
            categoryInstance = rootCaption;
            sessionToken = generatorHeader;
            userDataLength = keywordsMap;
            nextFont = filterToken;
            // Stores the caller's list reference itself, so later changes made through either
            // reference are seen by both.
            nextAddress = activeOutput;
            logToken = childMessage;
            // Rounds the bit count up to whole bytes, so a value that is not a multiple of 8 still
            // gets room for its last partial byte: 1 to 8 gives 1, 9 gives 2, and 0 gives 0.
            rootMessage = (sessionToken + 7) / 8;
        }
    }
}
