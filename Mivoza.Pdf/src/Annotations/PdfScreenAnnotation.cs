namespace Mivoza.Pdf.Annotations
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Pcl;

    /// <summary>
    /// Screen annotation whose action holds the movie data, options and file name; the placeholder
    /// form is drawn as its appearance.
    /// </summary>
    public class PdfScreenAnnotation : PdfAnnotation
    {
        private TextFileStream firstCaption;
        private PdfFormXObject valuesList;

        /// <summary>
        /// Builds the whole nested action chain up front, so every property below can reach its
        /// inner node without null checks beyond firstCaption.
        /// </summary>
        public PdfScreenAnnotation()
        {
            UpdateTreeNode[PdfNames.Subtype] = PdfNames.Screen;

            annotationType = PdfAnnotationType.Screen;

            firstCaption = new TextFileStream();
            firstCaption.CloneReference = this;

            firstCaption.ProcessProject = new TemplateTable();
            firstCaption.ProcessProject.AttachOptions = new DialogOptions();
            firstCaption.ProcessProject.AttachOptions.UncheckNode = new Network();
            firstCaption.ProcessProject.AttachOptions.UncheckNode.UncheckNode = new PcitureStack();
            firstCaption.ProcessProject.AttachOptions.UncheckNode.UncheckNode.SearchContext = new DatabaseContext();

            // The action dictionary goes into /A at once, so later property edits land in this
            // annotation.
            UpdateTreeNode[PdfNames.A] = firstCaption.CosAction;
        }

        /// <summary>
        /// When read from a file without /A, firstCaption stays null: movie getters return defaults
        /// and setters do nothing.
        /// </summary>
        internal PdfScreenAnnotation(PdfCosDictionary rootCaption)
            : base(rootCaption)
        {
            PdfCosDictionary returnCaption = rootCaption[PdfNames.A] as PdfCosDictionary;

            if (returnCaption != null)
            {
                firstCaption = new TextFileStream(returnCaption);
                firstCaption.CloneReference = this;
            }

            PdfCosDictionary cardStack = rootCaption[PdfNames.MK] as PdfCosDictionary;

            if (cardStack != null)
            {
                PdfCosStream progContext = cardStack[PdfNames.I] as PdfCosStream;

                if (progContext != null)
                {
                    valuesList = new PdfFormXObject(progContext);
                }
            }

            // A loaded appearance is kept; it is repositioned rather than redrawn from the
            // placeholder.
            if (appearance != null)
            {
                isStandardAppearance = false;
            }
        }

        public string Title
        {
            get
            {
                return UpdateTreeNode.CleanTemplate("/T", "");
            }
            set
            {
                if (value != null)
                {
                    UpdateTreeNode[PdfNames.T] = new PdfCosString(value);
                }
                else
                {
                    UpdateTreeNode[PdfNames.T] = null;
                }
            }
        }

        /// <summary>
        /// The setter rejects null, yet the getter may still return null when there is no action.
        /// </summary>
        public byte[] MoviePayload
        {
            get
            {
                byte[] moviePayload = null;

                if (firstCaption != null)
                {
                    moviePayload = firstCaption.ProcessProject.AttachOptions.UncheckNode.UncheckNode.SearchContext.SelectResource;
                }

                return moviePayload;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("MoviePayload", "MoviePayload cannot be null.");
                }

                if (firstCaption != null)
                {
                    firstCaption.ProcessProject.AttachOptions.UncheckNode.UncheckNode.SearchContext.SelectResource = value;
                }
            }
        }

        public string MimeType
        {
            get
            {
                string mimeType = null;

                if (firstCaption != null)
                {
                    mimeType = firstCaption.ProcessProject.AttachOptions.UncheckNode.UncheckNode.SearchContext.SearchContext;
                }

                return mimeType;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("MimeType", "MimeType cannot be null or empty.");
                }

                if (firstCaption != null)
                {
                    // The media type is written in two places in the action chain, and both must
                    // stay in step.
                    firstCaption.ProcessProject.AttachOptions.AttachOptions = value;
                    firstCaption.ProcessProject.AttachOptions.UncheckNode.UncheckNode.SearchContext.SearchContext = value;
                }
            }
        }

        public PdfFormXObject Placeholder
        {
            get
            {
                return valuesList;
            }
            set
            {
                // Reassigning the same form does nothing, so the appearance is not rebuilt.
                if (valuesList != value)
                {
                    valuesList = value;

                    if (valuesList != null)
                    {
                        PdfCosDictionary cardStack = UpdateTreeNode[PdfNames.MK] as PdfCosDictionary;

                        if (cardStack == null)
                        {
                            cardStack = new PdfCosDictionary();
                            UpdateTreeNode[PdfNames.MK] = cardStack;
                        }

                        cardStack[PdfNames.I] = valuesList.ContentStreamContainer;
                    }
                    else
                    {
                        PdfCosDictionary cardStack = UpdateTreeNode[PdfNames.MK] as PdfCosDictionary;

                        if (cardStack != null)
                        {
                            cardStack[PdfNames.I] = null;

                            // An empty /MK is dropped rather than left behind as an empty
                            // dictionary.
                            if (cardStack.Count == 0)
                            {
                                UpdateTreeNode[PdfNames.MK] = null;
                            }
                        }
                    }

                    // Setting a placeholder replaces any loaded appearance with one drawn from it.
                    isStandardAppearance = true;
                    CopyPane();
                }
            }
        }

        public bool ShowMoviePlayerUserInterface
        {
            get
            {
                bool wantShow = false;

                if (firstCaption != null)
                {
                    wantShow = firstCaption.ProcessProject.UncheckNode;
                }

                return wantShow;
            }
            set
            {
                if (firstCaption != null)
                {
                    firstCaption.ProcessProject.UncheckNode = value;
                }
            }
        }

        /// <summary>
        /// Returns -1 when there is no action to read from.
        /// </summary>
        public double Duration
        {
            get
            {
                double duration = -1;

                if (firstCaption != null)
                {
                    duration = firstCaption.ProcessProject.SearchPath;
                }

                return duration;
            }
            set
            {
                if (firstCaption != null)
                {
                    firstCaption.ProcessProject.SearchPath = value;
                }
            }
        }

        internal override void CopyPane()
        {
            // Drawn appearances are sized from the annotation rectangle, falling back to the
            // visual rectangle, and are zero-sized when neither is set.
            if (isStandardAppearance)
            {
                if (valuesList != null)
                {
                    double dimIncrement = 0;
                    double dimStep = 0;

                    if (BatchBuildToolbar != null)
                    {
                        dimIncrement = BatchBuildToolbar.Width;
                        dimStep = BatchBuildToolbar.Height;
                    }
                    else if (VisualRectangle != null)
                    {
                        dimIncrement = VisualRectangle.Width;
                        dimStep = VisualRectangle.Height;
                    }

                    PdfAnnotationAppearance appeComponent = new PdfAnnotationAppearance(dimIncrement, dimStep);

                    appeComponent.Graphics.DrawFormXObject(valuesList,
                        0, 0, appeComponent.Width, appeComponent.Height);

                    NormalAppearance = appeComponent;
                }
                else
                {
                    // With no placeholder, a drawn appearance is removed entirely.
                    NormalAppearance = null;
                }
            }
            else
            {
                // A loaded appearance keeps its content; only its matrix is updated to fit the
                // current geometry.
                PdfCosArray remaining = IncreaseClient();

                appearance.ContentStreamContainer[PdfNames.Matrix] = remaining;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no action.
        /// </summary>
        public string MovieFile
        {
            get
            {
                string movieName = "";

                if (firstCaption != null)
                {
                    movieName = firstCaption.ProcessProject.AttachOptions.UncheckNode.SearchContext;
                }

                return movieName;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("MovieFile", "MovieFile cannot be null or empty.");
                }

                if (firstCaption != null)
                {
                    string moviePath = value;

                    // The file name is written to three places in the action chain; all three must
                    // agree.
                    firstCaption.ProcessProject.AttachOptions.UncheckNode.SearchContext = moviePath;
                    firstCaption.ProcessProject.SearchContext = moviePath;

                    firstCaption.ProcessProject.AttachOptions.SearchContext = moviePath;
                }
            }
        }
    }
}
