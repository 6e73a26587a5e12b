using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Identifies an indirect object by number, generation and a version character, optionally
    /// paired with its object.
    /// </summary>
    internal class XrefEntry
    {
        private long objNr;
        private int objGen;
        private char objVersion;
        private PdfCosObject cosObject;

        internal XrefEntry(long objNr, int objGen, char objVersion)
        {
            this.objNr = objNr;
            this.objGen = objGen;
            this.objVersion = objVersion;
        }

        /// <summary>
        /// The copy shares the same CosObject reference rather than cloning it, so changes made
        /// through one copy are seen by the other.
        /// </summary>
        internal XrefEntry(XrefEntry serializer)
        {
            this.objNr = serializer.objNr;
            this.objGen = serializer.objGen;
            this.objVersion = serializer.objVersion;
            this.cosObject = serializer.CosObject;
        }

        internal long Offset
        {
            get
            {
                return this.objNr;
            }
        }

        internal int ObjGen
        {
            get
            {
                return this.objGen;
            }
        }

        internal char EntryType
        {
            get
            {
                return this.objVersion;
            }
        }

        internal PdfCosObject CosObject
        {
            get
            {
                return this.cosObject;
            }

            set
            {
                this.cosObject = value;
            }
        }
    }
}
