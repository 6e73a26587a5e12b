/*
 * Wraps a RichMedia content dictionary, keeping its Assets entry in step with an asset collection
 * and building the configurations collection on that same collection. Both constructors settle the
 * assets first and create configurations last, so configurations always receive a non-null asset
 * collection.
 */
namespace Mivoza.Pdf.Annotations
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    /// <summary>
    /// Represents a PDF RichMedia content object.
    /// </summary>
    public class PdfRichMediaContent
    {
        /// <summary>
        /// Content object
        /// </summary>
        private PdfCosDictionary contentDictionary;

        /// <summary>
        /// RichMedia configurations collection.
        /// </summary>
        private PdfRichMediaConfigurationCollection configurations;

        /// <summary>
        /// RichMedia asset names collection.
        /// </summary>
        private PdfRichMediaAssetCollection assets;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRichMediaContent"/> class.
        /// </summary>
        public PdfRichMediaContent()
        {
            contentDictionary = new PdfCosDictionaryContainer();
            contentDictionary[PdfNames.Type] = PdfNames.RichMediaContent;
            // This goes through the Assets setter so the new names dictionary is also stored under
            // the Assets key, and contentDictionary has to exist first because the setter writes
            // into it.
            this.Assets = new PdfRichMediaAssetCollection();
            this.configurations = new PdfRichMediaConfigurationCollection(this, this.assets);
        }

        internal PdfRichMediaContent(PdfCosDictionary contentDictionary)
        {
            this.contentDictionary = contentDictionary;
            PdfCosDictionary source = contentDictionary[PdfNames.Assets] as PdfCosDictionary;
            if (source != null)
            {
                // An existing Assets dictionary is wrapped through the field, since the entry
                // already points at it and needs no rewrite.
                this.assets = new PdfRichMediaAssetCollection(source);
            }
            else
            {
                // Without a usable Assets dictionary, a new empty one is created and written into
                // the loaded dictionary, so reading a file can add an Assets entry.
                this.Assets = new PdfRichMediaAssetCollection();
            }

            this.configurations = new PdfRichMediaConfigurationCollection(this, this.assets);
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return this.contentDictionary;
            }

            set
            {
                this.contentDictionary = value;
            }
        }

        /// <summary>
        /// Gets RichMedia configurations collection.
        /// </summary>
        public PdfRichMediaConfigurationCollection Configurations
        {
            get
            {
                return this.configurations;
            }
        }

        /// <summary>
        /// Gets or sets RichMedia asset names collection.
        /// </summary>
        public PdfRichMediaAssetCollection Assets
        {
            get
            {
                return this.assets;
            }

            // Assigning null stores null under the Assets key, and the configurations collection
            // keeps the asset collection it was built with.
            internal set
            {
                this.assets = value;

                if (this.assets != null)
                {
                    this.contentDictionary[PdfNames.Assets] = this.assets.CosDictionary;
                }
                else
                {
                    this.contentDictionary[PdfNames.Assets] = null;
                }
            }
        }
    }
}
