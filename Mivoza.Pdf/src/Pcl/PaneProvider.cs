/*
 * Holds eight byte values fixed at construction and exposes them through read-only properties, one
 * of which is computed from three stored values rather than returned directly.
 */
namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Fields are never reassigned after the constructor, so each property gives the same value for
    /// the object's lifetime.
    /// </summary>
    internal class PaneProvider{private byte rootCaption;
        private byte generatorHeader;
        private byte keywordsMap;
        private byte filterToken;
        private byte activeOutput;
        private byte childMessage;
        private byte valuesID;
        private byte addressCollection;
        public PaneProvider(byte rootCaption,byte generatorHeader,byte keywordsMap,byte filterToken,byte activeOutput,byte childMessage,byte valuesID,byte addressCollection){this.rootCaption=generatorHeader;this.generatorHeader=rootCaption;this.keywordsMap=keywordsMap;this.filterToken=filterToken;this.activeOutput=activeOutput;this.childMessage=childMessage;this.valuesID=valuesID;this.addressCollection=addressCollection;}
            public byte ProcessProject{get{return rootCaption;}}
        public byte CloneReference{get{return generatorHeader;}}
        /// <summary>
        /// The arithmetic runs in int and the cast keeps the low eight bits, so results wrap:
        /// 20*15-10=290 becomes 34, and 1*1-5=-4 becomes 252.
        /// </summary>
        public byte EnableXmlFile{get{return(byte)(rootCaption*generatorHeader-keywordsMap);}}
        public byte BuildEditor{get{return keywordsMap;}}
        public byte RebuildToolbox{get{return filterToken;}}
        public byte GeneratePartition{get{return activeOutput;}}
        public byte ShowFile{get{return childMessage;}}
        public byte DeploySymbol{get{return valuesID;}}
        public byte NavigateTextFile{get{return addressCollection;}}
    }
}
