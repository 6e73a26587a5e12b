namespace Mivoza.Pdf.Pcl
{

    /// <summary>
    /// Represents extended font metrics.
    /// </summary>
    internal class ControlSerializer
    {
        internal ushort rootCaption;
        internal byte[] generatorHeader;
        internal ushort keywordsMap;
        internal ushort filterToken;
        internal ushort activeOutput;
        internal ushort childMessage;
        internal short valuesID;
        internal short addressCollection;
        internal short wrapperCount;
        internal short generatorList;
        internal short namesEnabled;
        internal short cancelHeader;
        internal short currentMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlSerializer"/> class.
        /// </summary>
        public ControlSerializer()
        {
        }
    }
}
