namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Represents font metrics header.
    /// </summary>
    internal class NodeSerializer
    {
        internal ushort rootCaption;
        internal ulong generatorHeader;
        internal byte[] keywordsMap;
        internal ushort filterToken;
        internal ushort activeOutput;
        internal ushort childMessage;
        internal ushort valuesID;
        internal ushort addressCollection;
        internal ushort wrapperCount;
        internal ushort generatorList;
        internal byte namesEnabled;
        internal byte cancelHeader;
        internal byte currentMessage;
        internal ushort idCount;
        internal byte sessionToken;
        internal ushort userDataLength;
        internal ushort nextFont;
        internal byte nextAddress;
        internal ushort logToken;
        internal ushort rootMessage;
        internal byte versionInstance;
        internal byte timerDisposed;
        internal byte rootNames;
        internal byte wrapperID;
        internal ushort filterDisposed;
        internal ulong nameID;
        internal ulong valuesList;
        internal ulong firstCaption;
        internal ulong pathToken;
        internal ushort cancelAvailable;
        internal ulong propStoreHeader;
        internal ulong currentQuery;
        internal ulong activeVariable;
        internal ulong pathAvailable;
        internal ulong cancelToken;
        internal ulong fontCount;


        /// <summary>
        /// Initializes a new instance of the <see cref="NodeSerializer"/> class.
        /// </summary>
        public NodeSerializer()
        {
        }
    }
}
