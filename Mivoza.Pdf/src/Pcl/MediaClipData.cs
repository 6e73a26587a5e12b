using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Wraps a media clip data dictionary: name, content type, access permissions and the media
    /// data stream.
    /// </summary>
    internal class MediaClipData
    {
        // pdf media dictionary container
        private PdfCosDictionaryContainer mediaDictionaryContainer;

        // media template
        private PdfFileSpecification mediaData;

        // creates new media dictionary container
        internal MediaClipData()
        {
            // create media clip dictionary
            mediaDictionaryContainer = new PdfCosDictionaryContainer();
            // Every new clip is marked as media clip data, so the subtype is set once here and not
            // exposed for change.
            mediaDictionaryContainer[PdfNames.S] = PdfNames.MCD; // subtype always media cilp data

            // create media permissions dictionary
            PdfCosDictionary dictionary = new PdfCosDictionary();
            // Each new clip starts with a permissions dictionary whose TF entry is the string
            // TEMPACCESS.
            dictionary[PdfNames.TF] = new PdfCosString("TEMPACCESS");
            mediaDictionaryContainer[PdfNames.P] = dictionary;
        }

        // gets or sets pdf media dictionary container
        internal PdfCosDictionaryContainer DictionaryContainer
        {
            get { return mediaDictionaryContainer; }
            // Replacing the container does not update a rendition that already points to the old
            // one under C.
            set { mediaDictionaryContainer = value; }
        }

        // gets or sets media offer name
        internal string Name
        {
            get
            {
                return mediaDictionaryContainer.GetKeyValueAsString("/N", "");
            }
            set
            {
                // Unlike the rendition name, null is not checked here and is passed straight to
                // the string constructor.
                mediaDictionaryContainer[PdfNames.N] = new PdfCosString(value);
            }
        }

        // gets or sets media playback CT format
        public string ContentType
        {
            get
            {
                return mediaDictionaryContainer.GetKeyValueAsString("/CT", "");
            }
            set
            {
                // The content type is written as a string object; a missing CT reads back as an
                // empty string.
                mediaDictionaryContainer[PdfNames.CT] = new PdfCosString(value);
            }
        }

        // gets or sets media playback parameters
        internal PdfFileSpecification Data
        {
            get { return mediaData; }
            set
            {
                mediaData = value;

                if (mediaData != null)
                {
                    // Stores the data's own container under D, so later changes through that
                    // object show up here.
                    mediaDictionaryContainer[PdfNames.D] = mediaData.Dictionary;
                }
                else
                {
                    mediaDictionaryContainer[PdfNames.D] = null;
                }
            }
        }
    }
}
