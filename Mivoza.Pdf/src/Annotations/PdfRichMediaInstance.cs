/*
 * Wraps a RichMedia instance dictionary and ties its Params and Asset entries to wrapper objects,
 * writing the underlying dictionaries back whenever those properties are set. A loaded instance
 * tries to reuse the asset from the shared collection whose file specification dictionary is the
 * one named by its Asset entry, so both refer to the same asset object. MediaType follows the same
 * Subtype mapping as the configuration, reading and writing the name directly.
 */
namespace Mivoza.Pdf.Annotations
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    /// <summary>
    /// Represents a PDF RichMedia instance object.
    /// </summary>
    public class PdfRichMediaInstance
    {
        /// <summary>
        /// Instance object
        /// </summary>
        private PdfCosDictionary instanceDictionary;

        /// <summary>
        /// Instance parameters.
        /// </summary>
        private PdfRichMediaParameters parameters;

        /// <summary>
        /// Instance asset.
        /// </summary>
        private PdfRichMediaAsset asset;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRichMediaInstance"/> class.
        /// </summary>
        public PdfRichMediaInstance()
        {
            instanceDictionary = new PdfCosDictionaryContainer();
            instanceDictionary[PdfNames.Type] = PdfNames.RichMediaInstance;
            instanceDictionary[PdfNames.Subtype] = PdfNames.Flash;
            // Parameters is set through the property so the default parameters dictionary is
            // stored under Params; a loaded instance gets no such default.
            Parameters = new PdfRichMediaParameters();
        }

        internal PdfRichMediaInstance(PdfCosDictionary instanceDictionary, PdfRichMediaAssetCollection assets)
        {
            this.instanceDictionary = instanceDictionary;
            PdfCosDictionary settings = instanceDictionary[PdfNames.Params] as PdfCosDictionary;
            if (settings != null)
            {
                // When Params is missing or is not a dictionary, parameters stays null.
                this.parameters = new PdfRichMediaParameters(settings);
            }

            PdfCosDictionary culture = instanceDictionary[PdfNames.Asset] as PdfCosDictionary;
            // assets must not be null, since its Count is read. Dictionaries are compared with ==,
            // and because the loop never breaks, the last matching asset wins when two share a
            // file specification.
            for (int i = 0; i < assets.Count; i++)
            {
                if (assets[i].FileSpecification.Dictionary == culture)
                {
                    asset = assets[i];
                }
            }

            // A dictionary that matches no asset in the collection is wrapped in a standalone
            // asset named RichMediaAsset that is not added to the collection; with no Asset entry
            // the property stays null.
            if (this.asset == null && culture != null)
            {
                this.asset = new PdfRichMediaAsset("RichMediaAsset", culture);
            }
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return this.instanceDictionary;
            }

            set
            {
                this.instanceDictionary = value;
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

                // Any Subtype other than the names /3D, /Flash, /Sound or /Video, including a
                // missing one, reads as Unknown.
                PdfCosName object3D = this.instanceDictionary[PdfNames.Subtype] as PdfCosName;

                if (object3D != null)
                {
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
                // Unknown stores null under Subtype, and values without a case below leave it
                // unchanged.
                if (value == PdfRichMediaType.Unknown)
                {
                    this.instanceDictionary[PdfNames.Subtype] = null;
                    return;
                }

                switch (value)
                {
                    case PdfRichMediaType.ThreeD:
                        this.instanceDictionary[PdfNames.Subtype] = PdfNames._3D;
                        break;

                    case PdfRichMediaType.Flash:
                        this.instanceDictionary[PdfNames.Subtype] = PdfNames.Flash;
                        break;

                    case PdfRichMediaType.Sound:
                        this.instanceDictionary[PdfNames.Subtype] = PdfNames.Sound;
                        break;

                    case PdfRichMediaType.Video:
                        this.instanceDictionary[PdfNames.Subtype] = PdfNames.Video;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets instance parameters.
        /// </summary>
        public PdfRichMediaParameters Parameters
        {
            get
            {
                return this.parameters;
            }

            set
            {
                this.parameters = value;
                // null clears Params; otherwise the parameters object's own dictionary is stored
                // under that key.
                if (this.parameters != null)
                {
                    this.instanceDictionary[PdfNames.Params] = this.parameters.CosDictionary;
                }
                else
                {
                    this.instanceDictionary[PdfNames.Params] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets instance asset.
        /// </summary>
        public PdfRichMediaAsset Asset
        {
            get
            {
                return this.asset;
            }

            set
            {
                this.asset = value;
                // Only the file specification dictionary is stored under Asset. The asset is not
                // added to any asset collection, so its name is not written into a names tree.
                if (this.asset != null)
                {
                    this.instanceDictionary[PdfNames.Asset] = this.asset.FileSpecification.Dictionary;
                }
                else
                {
                    this.instanceDictionary[PdfNames.Asset] = null;
                }
            }
        }
    }
}
