using System.Collections.Generic;

namespace Mivoza.Pdf.Pcl
{
    internal partial class FaxDecoder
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

        private int width;
        private int height;
        private int rowsPerStrip;
        private List<byte[]> strips;
        private int fillOrder;
        private int rowBytes;
        private byte[] bitOrderTable;
        private FaxDecoder.DecoderState state;
        private int bitBuffer;
        private int bitsAvailable;
        private int eolConsumed;
        private int[] runs;
        private int referenceRowStart;
        private int currentRowStart;
        private int rowPosition;
        private int makeUpLength;
        private int rowRunStart;
        private int rowRunEnd;
        private int referenceIndex;
        private bool pathAvailable;
        private byte[] cancelToken;
        private int fontCount;
        private int messageHeader;
        private int rowNumber;
        private byte[] dataCache;
        private int parentOutput;
        private TiffCompression containerID;
        private TiffCompression compression;
        private int inputPosition;
        private int inputLength;
        private byte[] input;

        /// <summary>
        /// Constructor parameters reuse the names of the constants above; inside this body each
        /// name refers to the parameter, not the constant.
        /// </summary>
        internal FaxDecoder(TiffCompression compressionType, int imageWidth, int imageHeight, int stripRows, List<byte[]> stripData, int bitFillOrder)
        {
            compression = compressionType;
            width = imageWidth;
            height = imageHeight;
            rowsPerStrip = stripRows;
            // Stores the caller's list reference itself, so later changes made through either
            // reference are seen by both.
            strips = stripData;
            fillOrder = bitFillOrder;
            // Rounds the bit count up to whole bytes, so a value that is not a multiple of 8 still
            // gets room for its last partial byte: 1 to 8 gives 1, 9 gives 2, and 0 gives 0.
            rowBytes = (width + 7) / 8;
        }
    }
}
