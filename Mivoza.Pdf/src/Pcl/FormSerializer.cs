using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Identifies an indirect object by number, generation and a version character, optionally
    /// paired with its object.
    /// </summary>
    internal class FormSerializer
    {
        private long objNr;
        private int objGen;
        private char objVersion;
        private PdfCosObject cosObject;

        internal FormSerializer(long objNr, int objGen, char objVersion)
        {
            this.objNr = objNr;
            this.objGen = objGen;
            this.objVersion = objVersion;
        }

        /// <summary>
        /// The copy shares the same ListDeployment reference rather than cloning it, so changes made
        /// through one copy are seen by the other.
        /// </summary>
        internal FormSerializer(FormSerializer serializer)
        {
            this.objNr = serializer.objNr;
            this.objGen = serializer.objGen;
            this.objVersion = serializer.objVersion;
            this.cosObject = serializer.ListDeployment;
        }

        internal long AttachOptions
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

        internal char SearchPath
        {
            get
            {
                return this.objVersion;
            }
        }

        internal PdfCosObject ListDeployment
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
