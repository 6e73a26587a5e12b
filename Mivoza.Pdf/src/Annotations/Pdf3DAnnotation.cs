using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents a PDF 3D annotation.
    /// </summary>
    public class Pdf3DAnnotation : PdfAnnotation
    {
        /// <summary>
        /// PDF 3D stream
        /// </summary>
        private Pdf3DStream stream3D;
        /// <summary>
        /// PDF 3D activation
        /// </summary>
        private Pdf3DActivation activation;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pdf3DAnnotation"/> class.
        /// </summary>
        public Pdf3DAnnotation()
        {
            // The constructor sets the 3D subtype, so a new instance is written as a 3D
            // annotation.
            this.AnnotationDictionary[PdfNames.Subtype] = PdfNames._3D;
            this.annotationType = PdfAnnotationType._3D;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pdf3DAnnotation"/> class.
        /// </summary>
        /// <param name="dictionary">The cos dictionary.</param>
        internal Pdf3DAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            // The 3D stream and the activation are each optional; missing or non-dictionary
            // entries leave them null.
            PdfCosDictionary streamDictionary = this.AnnotationDictionary[PdfNames._3DD] as PdfCosDictionary;
            if (streamDictionary != null)
            {
                this.stream3D = new Pdf3DStream(streamDictionary);
            }

            PdfCosDictionary activationDictionary = this.AnnotationDictionary[PdfNames._3DA] as PdfCosDictionary;
            if (activationDictionary != null)
            {
                this.activation = new Pdf3DActivation(activationDictionary);
            }

            // The type is set after the base constructor, which leaves it Unknown.
            this.annotationType = PdfAnnotationType._3D;
        }

        /// <summary>
        /// Gets or sets the PDF 3D stream.
        /// </summary>
        /// <value>The stream for the annotation.</value>
        public Pdf3DStream Stream
        {
            get { return this.stream3D; }
            set
            {
                this.stream3D = value;
                if (this.stream3D != null)
                {
                    // The field and /3DD are kept in step; null removes the entry.
                    this.AnnotationDictionary[PdfNames._3DD] = this.stream3D.CosDictionary;
                }
                else
                {
                    this.AnnotationDictionary[PdfNames._3DD] = null;
                } 
            }
        }

        /// <summary>
        /// Gets or sets the PDF 3D activation dictionary.
        /// </summary>
        /// <value>The activation for the annotation.</value>
        public Pdf3DActivation Activation
        {
            get { return this.activation; }
            set
            {
                this.activation = value;
                if (this.activation != null)
                {
                    // The field and /3DA are kept in step, and assigning null removes the
                    // activation from the dictionary.
                    this.AnnotationDictionary[PdfNames._3DA] = this.activation.Root;
                }
                else
                {
                    this.AnnotationDictionary[PdfNames._3DA] = null;
                }
            }
        }
    }
}
