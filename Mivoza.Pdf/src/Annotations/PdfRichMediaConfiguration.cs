/*
 * Wraps a RichMedia configuration dictionary, exposing its Subtype entry as a PdfRichMediaType and
 * its instances as a collection. A new object starts as a Flash configuration with its own empty
 * asset collection. A loaded one instead hands the asset collection supplied by its caller to the
 * instances collection. MediaType reads and writes the Subtype name directly in the dictionary, so
 * apart from the instances collection nothing is cached.
 */
namespace Mivoza.Pdf.Annotations
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    /// <summary>
    /// Represents a PDF RichMedia configuration object.
    /// </summary>
    public class PdfRichMediaConfiguration
    {
        /// <summary>
        /// Configuration object
        /// </summary>
        private PdfCosDictionary configurationDictionary;

        /// <summary>
        /// RichMedia instances collection.
        /// </summary>
        private PdfRichMediaInstanceCollection instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRichMediaConfiguration"/> class.
        /// </summary>
        public PdfRichMediaConfiguration()
        {
            configurationDictionary = new PdfCosDictionaryContainer();
            configurationDictionary[PdfNames.Type] = PdfNames.RichMediaConfiguration;
            configurationDictionary[PdfNames.Subtype] = PdfNames.Flash;
            // This empty asset collection is created here and is not written into any dictionary.
            instances = new PdfRichMediaInstanceCollection(this, new PdfRichMediaAssetCollection());
        }

        internal PdfRichMediaConfiguration(PdfCosDictionary configurationDictionary, PdfRichMediaAssetCollection assets)
        {
            this.configurationDictionary = configurationDictionary;
            // The instances collection receives this configuration and the assets passed in by the
            // caller rather than a fresh collection.
            this.instances = new PdfRichMediaInstanceCollection(this, assets);
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return this.configurationDictionary;
            }

            // Instances is not rebuilt when the dictionary is replaced.
            set
            {
                this.configurationDictionary = value;
            }
        }

        /// <summary>
        /// Gets or sets media type.
        /// </summary>
        public PdfRichMediaType MediaType
        {
            get
            {
                PdfRichMediaType mediaFileType = PdfRichMediaType.Unknown;

                // A missing Subtype, or one that is not a name, leaves the result Unknown, as does
                // a name outside the four cases below, such as /Foo.
                PdfCosName object3D = this.configurationDictionary[PdfNames.Subtype] as PdfCosName;

                if (object3D != null)
                {
                    // Names are compared with their leading slash, so a Subtype of /Video yields
                    // PdfRichMediaType.Video.
                    switch (object3D.Value)
                    {
                        case "/3D":
                            mediaFileType = PdfRichMediaType.ThreeD;
                            break;

                        case "/Flash":
                            mediaFileType = PdfRichMediaType.Flash;
                            break;

                        case "/Sound":
                            mediaFileType = PdfRichMediaType.Sound;
                            break;

                        case "/Video":
                            mediaFileType = PdfRichMediaType.Video;
                            break;
                    }
                }

                return mediaFileType;
            }

            set
            {
                // Unknown clears the Subtype entry by storing null instead of writing a name.
                if (value == PdfRichMediaType.Unknown)
                {
                    this.configurationDictionary[PdfNames.Subtype] = null;
                    return;
                }

                // A value matching none of these cases leaves Subtype as it was.
                switch (value)
                {
                    case PdfRichMediaType.ThreeD:
                        this.configurationDictionary[PdfNames.Subtype] = PdfNames._3D;
                        break;

                    case PdfRichMediaType.Flash:
                        this.configurationDictionary[PdfNames.Subtype] = PdfNames.Flash;
                        break;

                    case PdfRichMediaType.Sound:
                        this.configurationDictionary[PdfNames.Subtype] = PdfNames.Sound;
                        break;

                    case PdfRichMediaType.Video:
                        this.configurationDictionary[PdfNames.Subtype] = PdfNames.Video;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets RichMedia instances collection.
        /// </summary>
        public PdfRichMediaInstanceCollection Instances
        {
            get
            {
                return this.instances;
            }
        }
    }
}
