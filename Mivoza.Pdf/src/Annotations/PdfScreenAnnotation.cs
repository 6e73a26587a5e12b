/*
 * Represents a screen annotation that plays a movie through a rendition action stored under /A,
 * with an optional placeholder icon kept under /MK /I. The public constructor builds the full
 * chain of action, media rendition, media clip, file specification, embedded files and file
 * stream, and the movie properties read and write fields along that chain. When the annotation is
 * loaded from a dictionary without /A, that chain is absent, so the movie properties return
 * defaults and ignore writes. GenerateAppearance either draws the placeholder into a new normal
 * appearance or, for an appearance loaded from the file, only refreshes its matrix.
 */
namespace Mivoza.Pdf.Annotations
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Pcl;

    public class PdfScreenAnnotation : PdfAnnotation
    {
        /// <summary>
        /// Root of the movie chain; it is null only when a loaded dictionary has no /A dictionary,
        /// which is why every movie property checks it first.
        /// </summary>
        private RenditionAction renditionAction;
        /// <summary>
        /// Icon form mirrored in /MK /I; the loading constructor fills it from /MK /I, and the
        /// Placeholder setter keeps the two in step.
        /// </summary>
        private PdfFormXObject placeholder;

        /// <summary>
        /// Builds the whole nested action chain up front, so every property below can reach its
        /// inner node without null checks beyond renditionAction.
        /// </summary>
        public PdfScreenAnnotation()
        {
            AnnotationDictionary[PdfNames.Subtype] = PdfNames.Screen;

            annotationType = PdfAnnotationType.Screen;

            renditionAction = new RenditionAction();
            renditionAction.ScreenAnnotation = this;

            renditionAction.Rendition = new MediaRendition();
            renditionAction.Rendition.MediaClip = new MediaClipData();
            renditionAction.Rendition.MediaClip.Data = new PdfFileSpecification();
            renditionAction.Rendition.MediaClip.Data.EmbeddedFiles = new EmbeddedFilesDictionary();
            renditionAction.Rendition.MediaClip.Data.EmbeddedFiles.FileStream = new EmbeddedFileStream();

            // /A is set to the action's own COS dictionary.
            AnnotationDictionary[PdfNames.A] = renditionAction.CosAction;
        }

        /// <summary>
        /// When read from a file without /A, renditionAction stays null: movie getters return defaults
        /// and setters do nothing.
        /// </summary>
        internal PdfScreenAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            // Only a dictionary value counts; a missing /A or a value of another type leaves
            // renditionAction null.
            PdfCosDictionary actionDictionary = dictionary[PdfNames.A] as PdfCosDictionary;

            if (actionDictionary != null)
            {
                renditionAction = new RenditionAction(actionDictionary);
                renditionAction.ScreenAnnotation = this;
            }

            PdfCosDictionary mkDictionary = dictionary[PdfNames.MK] as PdfCosDictionary;

            if (mkDictionary != null)
            {
                // The icon is picked up only when /MK is a dictionary and /I is a stream;
                // otherwise Placeholder starts out null.
                PdfCosStream iconStream = mkDictionary[PdfNames.I] as PdfCosStream;

                if (iconStream != null)
                {
                    placeholder = new PdfFormXObject(iconStream);
                }
            }

            // An appearance loaded with the file is flagged non-standard, so later
            // GenerateAppearance calls keep its drawing and only reset its /Matrix until
            // Placeholder is assigned.
            if (appearance != null)
            {
                isStandardAppearance = false;
            }
        }

        public string Title
        {
            get
            {
                // A missing /T reads as an empty string; the setter removes /T when given null.
                return AnnotationDictionary.GetKeyValueAsString("/T", "");
            }
            set
            {
                if (value != null)
                {
                    AnnotationDictionary[PdfNames.T] = new PdfCosString(value);
                }
                else
                {
                    AnnotationDictionary[PdfNames.T] = null;
                }
            }
        }

        public byte[] MoviePayload
        {
            get
            {
                byte[] moviePayload = null;

                if (renditionAction != null)
                {
                    moviePayload = renditionAction.Rendition.MediaClip.Data.EmbeddedFiles.FileStream.Data;
                }

                return moviePayload;
            }
            set
            {
                // The payload must be non-null even when there is no action to hold it; in that
                // case the assignment is silently dropped.
                if (value == null)
                {
                    throw new System.ArgumentNullException("MoviePayload", "MoviePayload cannot be null.");
                }

                if (renditionAction != null)
                {
                    renditionAction.Rendition.MediaClip.Data.EmbeddedFiles.FileStream.Data = value;
                }
            }
        }

        public string MimeType
        {
            get
            {
                string mimeType = null;

                if (renditionAction != null)
                {
                    mimeType = renditionAction.Rendition.MediaClip.Data.EmbeddedFiles.FileStream.Subtype;
                }

                return mimeType;
            }
            set
            {
                // Null or empty throws before the renditionAction check, so even annotations
                // without an action reject it.
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("MimeType", "MimeType cannot be null or empty.");
                }

                if (renditionAction != null)
                {
                    // The type is written both as the media clip's content type and as the
                    // embedded stream's subtype, but the getter reads it back only from the
                    // subtype.
                    renditionAction.Rendition.MediaClip.ContentType = value;
                    renditionAction.Rendition.MediaClip.Data.EmbeddedFiles.FileStream.Subtype = value;
                }
            }
        }

        public PdfFormXObject Placeholder
        {
            get
            {
                return placeholder;
            }
            set
            {
                // Only a different form changes anything; reassigning the same placeholder does
                // not regenerate the appearance.
                if (placeholder != value)
                {
                    placeholder = value;

                    if (placeholder != null)
                    {
                        PdfCosDictionary cardStack = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;

                        if (cardStack == null)
                        {
                            // /MK is created on demand, so setting an icon works for annotations
                            // that had none.
                            cardStack = new PdfCosDictionary();
                            AnnotationDictionary[PdfNames.MK] = cardStack;
                        }

                        cardStack[PdfNames.I] = placeholder.ContentStreamContainer;
                    }
                    else
                    {
                        PdfCosDictionary cardStack = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;

                        if (cardStack != null)
                        {
                            cardStack[PdfNames.I] = null;

                            // An /MK left empty after removing /I is dropped entirely rather than
                            // kept as an empty dictionary.
                            if (cardStack.Count == 0)
                            {
                                AnnotationDictionary[PdfNames.MK] = null;
                            }
                        }
                    }

                    // Assigning a placeholder, even null, switches to the generated appearance,
                    // replacing any drawing loaded from the file with the icon or with no normal
                    // appearance.
                    isStandardAppearance = true;
                    GenerateAppearance();
                }
            }
        }

        public bool ShowMoviePlayerUserInterface
        {
            get
            {
                bool wantShow = false;

                if (renditionAction != null)
                {
                    // Reads the rendition's Continuous flag; returns false when there is no
                    // action.
                    wantShow = renditionAction.Rendition.Continuous;
                }

                return wantShow;
            }
            set
            {
                if (renditionAction != null)
                {
                    renditionAction.Rendition.Continuous = value;
                }
            }
        }

        public double Duration
        {
            get
            {
                // -1 marks an annotation without an action; otherwise the rendition's duration is
                // returned as stored.
                double duration = -1;

                if (renditionAction != null)
                {
                    duration = renditionAction.Rendition.Duration;
                }

                return duration;
            }
            set
            {
                if (renditionAction != null)
                {
                    renditionAction.Rendition.Duration = value;
                }
            }
        }

        internal override void GenerateAppearance()
        {
            if (isStandardAppearance)
            {
                if (placeholder != null)
                {
                    double dimIncrement = 0;
                    double dimStep = 0;

                    // Size comes from Rectangle, then VisualRectangle, and falls back to 0 by 0
                    // when both are null; for example, a 120 by 90 rectangle gives a 120 by 90
                    // appearance with the icon scaled to fill it.
                    if (Rectangle != null)
                    {
                        dimIncrement = Rectangle.Width;
                        dimStep = Rectangle.Height;
                    }
                    else if (VisualRectangle != null)
                    {
                        dimIncrement = VisualRectangle.Width;
                        dimStep = VisualRectangle.Height;
                    }

                    PdfAnnotationAppearance appeComponent = new PdfAnnotationAppearance(dimIncrement, dimStep);

                    appeComponent.Graphics.DrawFormXObject(placeholder,
                        0, 0, appeComponent.Width, appeComponent.Height);

                    NormalAppearance = appeComponent;
                }
                else
                {
                    // Without a placeholder, a standard screen annotation has no normal appearance
                    // at all.
                    NormalAppearance = null;
                }
            }
            else
            {
                // A loaded appearance keeps its content; only its /Matrix is recomputed by
                // GetAppearanceMatrix.
                PdfCosArray remaining = GetAppearanceMatrix();

                appearance.ContentStreamContainer[PdfNames.Matrix] = remaining;
            }
        }

        public string MovieFile
        {
            get
            {
                // Returns an empty string when there is no action.
                string movieName = "";

                if (renditionAction != null)
                {
                    movieName = renditionAction.Rendition.MediaClip.Data.FileName;
                }

                return movieName;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("MovieFile", "MovieFile cannot be null or empty.");
                }

                if (renditionAction != null)
                {
                    // The same path is stored as the file specification's file name and as the
                    // name of both the rendition and the media clip.
                    string moviePath = value;

                    renditionAction.Rendition.MediaClip.Data.FileName = moviePath;
                    renditionAction.Rendition.Name = moviePath;

                    renditionAction.Rendition.MediaClip.Name = moviePath;
                }
            }
        }
    }
}
