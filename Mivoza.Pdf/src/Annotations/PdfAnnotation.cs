using System;
using System.IO;

using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Annotations
{
        /// <summary>
        /// Represents a PDF annotation.
        /// </summary>
    public class PdfAnnotation
    {
        /// <summary>
        /// Array to buffer double values.
        /// </summary>
        protected double[] doubleBuffer;

        /// <summary>
        /// Annotation type.
        /// </summary>
        protected PdfAnnotationType annotationType;

        /// <summary>
        /// Root PDF dictionary.
        /// </summary>
        private PdfCosDictionary annotationDictionary;
        /// <summary>
        /// PDF MouseEnter action.
        /// </summary>
        private PdfAction mouseEnterAction;
        /// <summary>
        /// PDF MouseLeave action.
        /// </summary>
        private PdfAction mouseLeaveAction;
        /// <summary>
        /// PDF MouseDown action.
        /// </summary>
        private PdfAction mouseDownAction;
        /// <summary>
        /// PDF MouseUp action.
        /// </summary>
        private PdfAction mouseUpAction;
        /// <summary>
        /// PDF PageOpen action.
        /// </summary>
        private PdfAction pageOpenAction;
        /// <summary>
        /// PDF PageClose action.
        /// </summary>
        private PdfAction pageCloseAction;
        /// <summary>
        /// PDF PageVisible action.
        /// </summary>
        private PdfAction pageVisibleAction;
        /// <summary>
        /// PDF PageInvisible action.
        /// </summary>
        private PdfAction pageInvisibleAction;
        /// <summary>
        /// PDF Page.
        /// </summary>
        protected PdfPage page;
        /// <summary>
        /// PDF annotation visual rectangle
        /// </summary>
        protected PdfVisualRectangle visualRectangle;
        /// <summary>
        /// PDF normal annotation representation
        /// </summary>
        protected PdfAnnotationAppearance appearance;
        /// <summary>
        /// Indicates if Appearance stream needs to be generated of attached from template
        /// </summary>
        protected bool isStandardAppearance = true;
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotation"/> class.
        /// </summary>
        protected PdfAnnotation()
        {
            // The buffer holds 32 doubles and is allocated in both constructors, so subclasses may
            // rely on it being non-null.
            this.doubleBuffer = new double[32];
            this.annotationDictionary = new PdfCosDictionaryContainer();
            // A new annotation starts with the Print flag (4) set, so Print reads true until
            // cleared.
            this.annotationDictionary[PdfNames.Type] = PdfNames.Annot;
            this.annotationDictionary[PdfNames.F] = new PdfCosNumber(4);
            // The modification date is stamped with the construction time, and a fresh GUID
            // becomes the unique name, so two new annotations never share an ID by default.
            this.annotationDictionary[PdfNames.M] = new PdfCosString(PdfStringConverter.FormatPdfDate(DateTime.Now));
            this.annotationDictionary[PdfNames.NM] = new PdfCosString(Guid.NewGuid().ToString("D"));
            // Rect and the cached visual rectangle both start as a 1 by 1 square at the origin, so
            // WriteAppearance never sees a missing rectangle on a new annotation.
            this.annotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.visualRectangle = new PdfVisualRectangle(0, 0, 1, 1);
            this.annotationType = PdfAnnotationType.Unknown;
            // This writes /CreationDate through the setter, which only stores it when it differs
            // from the date parsed from the still-empty entry.
            this.CreationDate = DateTime.Now;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotation"/> class.
        /// </summary>
        /// <param name="dictionary">The annotation dictionary.</param>
        internal PdfAnnotation(PdfCosDictionary dictionary)
        {
            // The dictionary is taken as given, not copied, so edits through this object change
            // the stored data directly.
            this.annotationDictionary = dictionary;
            this.annotationType = PdfAnnotationType.Unknown;
            this.doubleBuffer = new double[32];

            // The appearance must be parsed before the actions, and both run after the dictionary
            // is assigned, because they read from it and subclasses may override them.
            this.ParseAppearance();
            this.ParseActions();
        }

        /// <summary>
        /// Gets the type of the annotation.
        /// </summary>
        /// <value>The type of the annotation.</value>
        public PdfAnnotationType Type
        {
            get { return this.annotationType; }
        }
        /// <summary>
        /// Gets or sets the annotation dictionary.
        /// </summary>
        /// <value>The annotation dictionary.</value>
        internal PdfCosDictionary AnnotationDictionary
        {
            get { return this.annotationDictionary; }
            set { this.annotationDictionary = value; }
        }
        /// <summary>
        /// Gets the cos dictionary.
        /// </summary>
        /// <value>The cos dictionary.</value>
        public PdfCosDictionary CosDictionary
        {
            get { return this.annotationDictionary; }
        }

        /// <summary>
        /// Gets or sets the mouse enter action.
        /// </summary>
        /// <value>The mouse enter action.</value>
        public PdfAction MouseEnter
        {
            get { return this.mouseEnterAction; }
            set 
            {
                this.mouseEnterAction = value;
                // Assigning null removes the /E entry, and removes /AA entirely once it is empty.
                this.SetAdditionalAction("/E", this.mouseEnterAction);
            }
        }

        /// <summary>
        /// Gets or sets the mouse leave action.
        /// </summary>
        /// <value>The mouse leave action.</value>
        public PdfAction MouseLeave
        {
            get { return this.mouseLeaveAction; }
            set 
            {
                this.mouseLeaveAction = value;
                this.SetAdditionalAction("/X", this.mouseLeaveAction);
            }
        }

        /// <summary>
        /// Gets or sets the mouse down action.
        /// </summary>
        /// <value>The mouse down action.</value>
        public PdfAction MouseDown
        {
            get { return this.mouseDownAction; }
            set 
            {
                this.mouseDownAction = value;
                this.SetAdditionalAction("/D", this.mouseDownAction);
            }
        }

        /// <summary>
        /// Gets or sets the mouse up action.
        /// </summary>
        /// <value>The mouse up action.</value>
        public PdfAction MouseUp
        {
            get { return this.mouseUpAction; }
            set 
            {
                this.mouseUpAction = value;
                this.SetAdditionalAction("/U", this.mouseUpAction);
                // The plain /A action is cleared whenever MouseUp is set, because loading maps /A
                // onto the mouse-up action, and keeping both would give two sources for one event.
                this.annotationDictionary[PdfNames.A] = null;
            }
        }

        /// <summary>
        /// Gets or sets the page open action.
        /// </summary>
        /// <value>The page open action.</value>
        public PdfAction PageOpen
        {
            get { return this.pageOpenAction; }
            set 
            {
                this.pageOpenAction = value;
                this.SetAdditionalAction("/PO", this.pageOpenAction);
            }
        }

        /// <summary>
        /// Gets or sets the page close action.
        /// </summary>
        /// <value>The page close action.</value>
        public PdfAction PageClose
        {
            get { return this.pageCloseAction; }
            set 
            {
                this.pageCloseAction = value;
                this.SetAdditionalAction("/PC", this.pageCloseAction);
            }
        }

        /// <summary>
        /// Gets or sets the page show action.
        /// </summary>
        /// <value>The page visible action.</value>
        public PdfAction PageVisible
        {
            get { return this.pageVisibleAction; }
            set 
            {
                this.pageVisibleAction = value;
                this.SetAdditionalAction("/PV", this.pageVisibleAction);
            }
        }

        /// <summary>
        /// Gets or sets the page hide action.
        /// </summary>
        /// <value>The page invisible action.</value>
        public PdfAction PageInvisible
        {
            get { return this.pageInvisibleAction; }
            set 
            {
                this.pageInvisibleAction = value;
                this.SetAdditionalAction("/PI", this.pageInvisibleAction);
            }
        }
        /// <summary>
        /// Gets or sets the page.
        /// </summary>
        /// <value>The page.</value>
        public PdfPage Page
        {
            get { return this.page; }
            internal set 
            {
                this.page = value;
                //recalculate rectangle
                if (this.page != null)
                {
                    if (this.visualRectangle != null)
                    {
                        // Attaching to a page turns the stored visual rectangle into page
                        // coordinates and writes them to /Rect, so a rectangle set before the page
                        // existed is not lost.
                        this.Rectangle = PdfPageTransformTools.VisualToStandardRectangle(this.visualRectangle, this.page);
                    }
                    //set page rotation if not set       
                    if (this.Rotation == 0 && this.page.Rotation != 0 &&  this.annotationDictionary["/P"] == null)
                    {
                        this.Rotation = this.page.Rotation;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the rotate.
        /// </summary>
        /// <value>The rotate.</value>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public virtual int Rotation
        {
            get 
            {
                // Stored negative angles are normalised, so -90 reads back as 270; values of 360
                // or more are returned as stored.
                int degrees = this.annotationDictionary.GetKeyValueAsInteger("/Rotate", 0);
                
                if (degrees < 0)
                {
                    degrees = 360 + degrees;
                }

                return degrees;
            }
            set 
            {
                // Only the four right angles are accepted; anything else throws, and on failure
                // neither the dictionary nor the appearance is changed.
                if (value == 0 || value == 90 || value == 180 || value == 270)
                {
                    this.annotationDictionary[PdfNames.Rotate] = new PdfCosNumber(value);
                    if (this.appearance != null)
                    {
                        // The appearance is kept in step with the dictionary so that both carry
                        // the same rotation.
                        this.appearance.CurrentRotation = value;
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Rotation");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public string ID
        {
            // A missing /NM reads as an empty string; setting null removes the entry.
            get { return this.annotationDictionary.GetKeyValueAsString(PdfNames.NM, ""); }
            set 
            {
                if (value != null)
                {
                    this.annotationDictionary[PdfNames.NM] = new PdfCosString(value);
                }
                else
                {
                    this.annotationDictionary[PdfNames.NM] = null;
                }
            }
        }

        
        /// <summary>
        /// Gets or sets the contents.
        /// </summary>
        /// <value>The contents.</value>
        public virtual string Contents
        {
            get { return this.annotationDictionary.GetKeyValueAsString("/Contents", ""); }
            set 
            {
                // Writing only on change keeps an unchanged value from replacing the stored string
                // object.
                if (value != this.Contents)
                {
                    this.annotationDictionary[PdfNames.Contents] = new PdfCosString(value);
                }
            }
        }
        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>The creation date.</value>
        public DateTime CreationDate
        {
            get 
            {
                string modify = this.annotationDictionary.GetKeyValueAsString("/CreationDate", "");
                // The stored string is parsed on every read, so the getter is not cached and costs
                // a parse each time.
                return PdfStringConverter.ParsePdfDate(modify);
            }
            set 
            {
                // The comparison parses the current stored date, so setting the same value leaves
                // the existing entry untouched.
                if (value != this.CreationDate)
                {
                    this.annotationDictionary[PdfNames.CreationDate] = new PdfCosString(PdfStringConverter.FormatPdfDate(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate
        {
            get
            {
                string modify = this.annotationDictionary.GetKeyValueAsString("/M", "");
                return PdfStringConverter.ParsePdfDate(modify);
            }
            set 
            {
                if (value != this.ModifiedDate)
                {
                    this.annotationDictionary[PdfNames.M] = new PdfCosString(PdfStringConverter.FormatPdfDate(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PdfAnnotation"/> is invisible.
        /// </summary>
        /// <value><c>true</c> if invisible; otherwise, <c>false</c>.</value>
        public bool Invisible
        {
            get 
            {
                // Each flag property maps to one bit of /F: 1 Invisible, 2 Hidden, 4 Print, 8
                // NoZoom, 16 NoRotate, 32 NoView, 64 ReadOnly, 128 Locked, 256 ToggleNoView, 512
                // LockedContents.
                return this.GetFlag(1);
            }
            set 
            {
                this.SetFlag(1, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is hidden.
        /// </summary>
        /// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
        public bool Hidden
        {
            get 
            {
                return this.GetFlag(2);
            }
            set 
            {
                this.SetFlag(2, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is print.
        /// </summary>
        /// <value><c>true</c> if print; otherwise, <c>false</c>.</value>
        public bool Print
        {
            get 
            {
                return this.GetFlag(4);
            }
            set 
            {
                this.SetFlag(4, value);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [no zoom].
        /// </summary>
        /// <value><c>true</c> if [no zoom]; otherwise, <c>false</c>.</value>
        public bool NoZoom
        {
            get 
            {
                return this.GetFlag(8);
            }
            set 
            {
                this.SetFlag(8, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [no rotate].
        /// </summary>
        /// <value><c>true</c> if [no rotate]; otherwise, <c>false</c>.</value>
        public bool NoRotate
        {
            get 
            {
                return this.GetFlag(16);
            }
            set 
            {
                this.SetFlag(16, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [no view].
        /// </summary>
        /// <value><c>true</c> if [no view]; otherwise, <c>false</c>.</value>
        public bool NoView
        {
            get 
            {
                return this.GetFlag(32);
            }
            set 
            {
                this.SetFlag(32, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [read only].
        /// </summary>
        /// <value><c>true</c> if [read only]; otherwise, <c>false</c>.</value>
        public bool ReadOnly
        {
            get 
            {
                return this.GetFlag(64);
            }
            set 
            {
                this.SetFlag(64, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is locked.
        /// </summary>
        /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
        public bool Locked
        {
            get 
            {
                return this.GetFlag(128);
            }
            set 
            {
                this.SetFlag(128, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [toggle no view].
        /// </summary>
        /// <value><c>true</c> if [toggle no view]; otherwise, <c>false</c>.</value>
        public bool ToggleNoView
        {
            get 
            {
                return this.GetFlag(256);
            }
            set 
            {
                this.SetFlag(256, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [locked contents].
        /// </summary>
        /// <value><c>true</c> if [locked contents]; otherwise, <c>false</c>.</value>
        public bool LockedContents
        {
            get 
            {
                return this.GetFlag(512);
            }
            set 
            {
                this.SetFlag(512, value);
            }
        }

        /// <summary>
        /// Gets or sets the base rectangle.
        /// </summary>
        /// <value>The base rectangle.</value>
        /// <exception cref="ArgumentNullException">The annotation rectangle cannot be null.</exception>
        internal virtual PdfStandardRectangle Rectangle
        {
            get
            {
                PdfStandardRectangle rectangle = null;
                // A missing or non-array /Rect yields null rather than an empty rectangle, so
                // callers must check for it.
                PdfCosArray rectArray = this.annotationDictionary[PdfNames.Rect] as PdfCosArray;
                if (rectArray != null)
                {
                    rectangle = new PdfStandardRectangle(rectArray);
                }
                return rectangle;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("PdfRectangle", "The annotation rectangle cannot be null.");
                }

                // Corners are normalised in place on the caller's object, so for example LLX 100,
                // URX 20 is stored as 20 and 100, and the passed rectangle is changed as well.
                if (value.LLX > value.URX)
                {
                    var temp = value.LLX;
                    value.LLX = value.URX;
                    value.URX = temp;
                }

                if (value.LLY > value.URY)
                {
                    var temp = value.LLY;
                    value.LLY = value.URY;
                    value.URY = temp;
                }

                // The setter writes only /Rect; the cached visualRectangle field is left as it
                // was.
                this.annotationDictionary[PdfNames.Rect] = value.CosArray;
            }
        }

        /// <summary>
        /// Gets or sets the visual rectangle.
        /// </summary>
        /// <value>The visual rectangle.</value>
        public virtual PdfVisualRectangle VisualRectangle
        {
            get 
            {
                // Without a page there are no page coordinates to convert, so the last value
                // assigned is returned; once a page is set the value is always recomputed from
                // /Rect.
                if (this.page == null)
                {
                    return this.visualRectangle;
                }
                return PdfPageTransformTools.StandardToVisualRectangle(Rectangle, Page);
            }
            set 
            {
                // The value is cached even without a page, so the Page setter can write it to
                // /Rect later.
                this.visualRectangle = value;

                if (this.page != null)
                {
                    this.Rectangle = PdfPageTransformTools.VisualToStandardRectangle(value, page);
                }
            }
        }


        /// <summary>
        /// Gets or sets the normal presentation appearance
        /// </summary>
        public virtual PdfAnnotationAppearance NormalAppearance
        {
            get
            {
                return this.appearance;
            }
            set
            {
                if (this.appearance != value)
                {
                    this.appearance = value;
                    if (this.appearance != null)
                    {
                        // A new /AP with only a normal (/N) entry replaces any existing one, which
                        // drops rollover and down appearances and any appearance states.
                        PdfCosDictionary apDictionary = new PdfCosDictionary();
                        apDictionary[PdfNames.N] = this.appearance.ContentStreamContainer;
                        this.annotationDictionary[PdfNames.AP] = apDictionary;
                        // The flag is cleared only when a custom appearance is assigned; assigning
                        // null does not set it back to true.
                        this.isStandardAppearance = false;
                    }
                    else
                    {
                        // Removing /AP leaves ResolveAppearanceTemplate to call GenerateAppearance to rebuild an
                        // appearance later.
                        this.annotationDictionary[PdfNames.AP] = null;
                    }
                }
            }
        }
        /// <summary>
        /// Flattens this instance.
        /// </summary>
        public virtual void Flatten()
        {
            PdfCosStream annotationStream = null;
            bool isNew = true;
            //search annotation layer
            PdfCosArray contentStreams = this.Page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (contentStreams == null)
            {
                PdfCosStream singleStream = this.Page.ContentStreamContainer[PdfNames.Contents] as PdfCosStream;
                contentStreams = new PdfCosArray();
                if (singleStream != null)
                {
                    contentStreams.Add(singleStream);
                }
                this.Page.ContentStreamContainer[PdfNames.Contents] = contentStreams;
            }
            // If several content streams carry the layer marker, the last one found is used.
            for (int i = 0; i < contentStreams.Length; i++)
            {
                PdfCosStream stream = contentStreams[i] as PdfCosStream;
                // Streams are marked with a private key so that later flattening calls add to the
                // same layer instead of creating a new stream each time.
                string type = stream.GetKeyValueAsString("/XFSPDF:Type", "");
                if (type == "/AnnotationsLayer")
                {
                    annotationStream = stream;
                    isNew = false;
                }
            }

            //create annotation layer if not found
            if (annotationStream == null)
            {
                annotationStream = new PdfCosStream();
                annotationStream["/XFSPDF:Type"] = new PdfCosName("/AnnotationsLayer");
                annotationStream.InternalStream = new PdfBlockStream();
            }

            // The drawing is written before the annotation is removed from the page, because
            // WriteAppearance reads Page for resources and would fail once Page is cleared.
            this.WriteAppearance(annotationStream.InternalStream);

            //remove me from annotations collection
            this.Page.Annotations.Remove(this);

            // A new layer is appended last, so flattened annotations draw over the existing page
            // content.
            if (isNew)
            {
                contentStreams.Add(annotationStream);
            }
        }

        /// <summary>
        /// Creates the annotation from dictionary.
        /// </summary>
        /// <param name="dictionary">The annotation dictionary.</param>
        /// <returns>The resulting PDF annotation.</returns>
        internal static PdfAnnotation CreateAnnotation(PdfCosDictionary dictionary)
        {
            PdfAnnotation annotation = null;
            // The subtype is compared exactly, including its leading slash; an unknown or missing
            // subtype falls back to the plain base annotation.
            string subtype = dictionary.GetKeyValueAsString("/Subtype", "");

            if (subtype == "/Text")
            {
                annotation = new PdfTextAnnotation(dictionary);
            }
            else if(subtype == "/Stamp")
            {
                annotation = new PdfRubberStampAnnotation(dictionary);
            }
            else if (subtype == "/FileAttachment")
            {
                annotation = new PdfFileAttachmentAnnotation(dictionary);
            }
            else if (subtype == "/Circle")
            {
                annotation = new PdfCircleAnnotation(dictionary);
            }
            else if (subtype == "/Square")
            {
                annotation = new PdfSquareAnnotation(dictionary);
            }
            else if (subtype == "/Ink")
            {
                annotation = new PdfInkAnnotation(dictionary);
            }
            else if (subtype == "/Line")
            {
                annotation = new PdfLineAnnotation(dictionary);
            }
            else if (subtype == "/Link")
            {
                annotation = new PdfLinkAnnotation(dictionary);
            }
            else if (subtype == "/Highlight")
            {
                // The four text-markup subtypes share one class, which tells them apart from the
                // dictionary.
                annotation = new PdfTextMarkupAnnotation(dictionary);
            }
            else if (subtype == "/Underline")
            {
                annotation = new PdfTextMarkupAnnotation(dictionary);
            }
            else if (subtype == "/StrikeOut")
            {
                annotation = new PdfTextMarkupAnnotation(dictionary);
            }
            else if (subtype == "/Squiggly")
            {
                annotation = new PdfTextMarkupAnnotation(dictionary);
            }
            else if (subtype == "/FreeText")
            {
                annotation = new PdfFreeTextAnnotation(dictionary);
            }
            else if (subtype == "/Screen")
            {
                annotation = new PdfScreenAnnotation(dictionary);
            }
            else if (subtype == "/Sound")
            {
                annotation = new PdfSoundAnnotation(dictionary);
            }
            else if (subtype == "/RichMedia")
            {
                annotation = new PdfRichMediaAnnotation(dictionary);
            }
            else if (subtype == "/Polygon")
            {
                annotation = new PdfPolygonAnnotation(dictionary);
            }
            else if (subtype == "/PolyLine")
            {
                annotation = new PdfPolylineAnnotation(dictionary);
            }
            else if (subtype == "/3D")
            {
                annotation = new Pdf3DAnnotation(dictionary);
            }
            else if (subtype == "/Redact")
            {
                annotation = new PdfRedactionAnnotation(dictionary);
            }
            else
            {
                annotation = new PdfAnnotation(dictionary);
            }
            return annotation;
        }
        /// <summary>
        /// Resolves the visual template.
        /// </summary>
        /// <returns>The visual template stream.</returns>
        internal virtual PdfCosStream ResolveAppearanceTemplate()
        {
            PdfCosStream template = null;

            // A missing /AP gives the subtype a chance to generate one through GenerateAppearance before the
            // template is looked up.
            PdfCosDictionary appearance = this.annotationDictionary[PdfNames.AP] as PdfCosDictionary;
            if (appearance == null)
            {
                this.GenerateAppearance();
                appearance = this.annotationDictionary[PdfNames.AP] as PdfCosDictionary;
            }
            if (appearance != null)
            {
                PdfCosDictionary tempPane = appearance[PdfNames.N] as PdfCosDictionary;
                string apState = this.annotationDictionary.GetKeyValueAsString("/AS", "");
                // When /N is a dictionary of states, /AS selects the state; a state that is
                // missing or is not a stream makes the result null.
                if (apState != "" && tempPane != null)
                {
                    tempPane = tempPane[apState] as PdfCosDictionary;
                }
                // The cast yields null when /N is a plain dictionary that is not a stream, so an
                // annotation that has only states but no /AS gets no template.
                template = tempPane as PdfCosStream;
            }

            return template;
        }

        /// <summary>
        /// Copies the appearance.
        /// </summary>
        internal virtual void GenerateAppearance()
        {
        }

        /// <summary>
        /// Tries to parse the annotation appearance stream
        /// </summary>
        internal virtual void ParseAppearance()
        {
            PdfCosDictionary appearance = this.annotationDictionary[PdfNames.AP] as PdfCosDictionary;
            if (appearance != null)
            {
                // Only a stream-valued /N is parsed; a state dictionary under /N leaves appearance
                // null.
                PdfCosStream normaAppearance = appearance[PdfNames.N] as PdfCosStream;
                if (normaAppearance != null)
                {
                    this.appearance = new PdfAnnotationAppearance(normaAppearance);
                }
            }
        }

        /// <summary>
        /// Tries to parse additional actions and standard action.
        /// </summary>
        internal virtual void ParseActions()
        {
            //parse additional actions
            PdfCosDictionary aaDictionary = this.annotationDictionary[PdfNames.AA] as PdfCosDictionary;
            if (aaDictionary != null)
            {
                this.InitAdditionalAction(aaDictionary, "/E", ref this.mouseEnterAction);
                this.InitAdditionalAction(aaDictionary, "/X", ref this.mouseLeaveAction);
                this.InitAdditionalAction(aaDictionary, "/D", ref this.mouseDownAction);
                this.InitAdditionalAction(aaDictionary, "/U", ref this.mouseUpAction);
                this.InitAdditionalAction(aaDictionary, "/PO", ref this.pageOpenAction);
                this.InitAdditionalAction(aaDictionary, "/PC", ref this.pageCloseAction);
                this.InitAdditionalAction(aaDictionary, "/PV", ref this.pageVisibleAction);
                this.InitAdditionalAction(aaDictionary, "/PI", ref this.pageInvisibleAction);
            }

            //parse A action
            PdfCosDictionary actionDictionary = this.annotationDictionary[PdfNames.A] as PdfCosDictionary;
            if (actionDictionary != null)
            {
                // /A is read after /AA, so it overrides an /AA /U mouse-up action when both are
                // present.
                this.mouseUpAction = PdfAction.CreateAction(actionDictionary);
            }
        }

        /// <summary>
        /// Additional action init
        /// </summary>
        /// <param name="aaDictionary">The AA dictionary.</param>
        /// <param name="actionKey">The action key.</param>
        /// <param name="action">The action.</param>
        protected void InitAdditionalAction(PdfCosDictionary aaDictionary, string actionKey, ref PdfAction action)
        {
            PdfCosDictionary actionDictionary = aaDictionary[actionKey] as PdfCosDictionary;
            if (actionDictionary != null)
            {
                // An absent key leaves the ref field unchanged, so a value already set is not
                // cleared.
                action = PdfAction.CreateAction(actionDictionary);
            }
        }
        /// <summary>
        /// Stores or removes an additional action.
        /// </summary>
        /// <param name="actionName">The actionName.</param>
        /// <param name="action">The action.</param>
        internal void SetAdditionalAction(string actionName, PdfAction action)
        {
            PdfCosDictionary aa;
            if (action != null)
            {
                aa = this.annotationDictionary[PdfNames.AA] as PdfCosDictionary;
                if (aa == null)
                {
                    aa = new PdfCosDictionary();
                    this.annotationDictionary[PdfNames.AA] = aa;
                }
                aa[actionName] = action.CosAction;
            }
            else
            {
                aa = this.annotationDictionary[PdfNames.AA] as PdfCosDictionary;
                if (aa != null)
                {
                    aa[actionName] = null;
                    // An empty /AA dictionary is removed rather than left in the file.
                    if (aa.Count == 0)
                    {
                        this.annotationDictionary[PdfNames.AA] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the appearance.
        /// </summary>
        /// <param name="outStream">The out stream.</param>
        internal void WriteAppearance(Stream outStream)
        {
            PdfStandardRectangle rectangle = this.Rectangle;
            // Width and height come straight from the rectangle, and only a positive size is
            // drawn; a zero-area or missing template draws nothing.
            double x = Math.Min(rectangle.LLX, rectangle.URX);
            double y = Math.Min(rectangle.LLY, rectangle.URY);
            double width = rectangle.Width;
            double height = rectangle.Height;

            PdfCosStream template = this.ResolveAppearanceTemplate();
            if (template != null && width > 0 && height > 0)
            {
                double[] mArray = null;
                PdfMatrix transform = new PdfMatrix();

                PdfCosArray matrixArray = template[PdfNames.Matrix] as PdfCosArray;
                if (matrixArray != null)
                {
                    mArray = matrixArray.ToDoubleArray();
                    // Reading the matrix assumes at least six numbers in /Matrix.
                    transform = new PdfMatrix(mArray[0], mArray[1], mArray[2], mArray[3], mArray[4], mArray[5]);
                }

                PdfCosArray bboxArray = template[PdfNames.BBox] as PdfCosArray;
                if (bboxArray == null)
                {
                    // A template without /BBox is given a unit box and the template itself is
                    // updated, so this side effect persists.
                    bboxArray = new PdfCosArray(new double[] { 0, 0, 1, 1 });
                    template[PdfNames.BBox] = bboxArray;
                }

            //transform it
            double[] tArray = bboxArray.ToDoubleArray();
            // The BBox is mapped through the form's /Matrix first, so the scale fits the box as it
            // will appear; for example, box 0 0 50 20 in a rect 100 wide and 40 high gives scales
            // of 2 and 2.
            tArray = transform.TransformRectangle(tArray[0], tArray[1], tArray[2], tArray[3]);

            //scale up to target rectangle
            double xScale = (tArray[2] - tArray[0]) != 0 ? width / (tArray[2] - tArray[0]) : 0d;
            double yScale = (tArray[3] - tArray[1]) != 0 ? height / (tArray[3] - tArray[1]) : 0d;

            //move to target rectangle
            double xTranslate = x - xScale * tArray[0];
            double yTranslate = y - yScale * tArray[1];

            //Save the graphics state
            ContentStreamWriter.WriteString(outStream, " q\n");

            //set new clip
            ContentStreamWriter.WriteNumbers(outStream, new double[] { x, y, width, height });
            ContentStreamWriter.WriteString(outStream, " re W n\n");

            //apply matrix
            ContentStreamWriter.WriteNumbers(outStream, new double[] { xScale, 0, 0, yScale, xTranslate, yTranslate });
            ContentStreamWriter.WriteString(outStream, " cm\n");

            //add template
            string templateID = "/" + Guid.NewGuid().ToString().ToUpper();
            ContentStreamWriter.WriteString(outStream, templateID + " Do\n");

            //restore the graphics state
            ContentStreamWriter.WriteString(outStream, " Q\n");

            //fill page resources
            PdfCosDictionary rDictionary = this.Page.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (rDictionary == null)
            {
                rDictionary = new PdfCosDictionary();
                this.Page.ContentStreamContainer[PdfNames.Resources] = rDictionary;
            }

            PdfCosDictionary xObjDictionary = rDictionary[PdfNames.XObject] as PdfCosDictionary;
            if (xObjDictionary == null)
            {
                xObjDictionary = new PdfCosDictionary();
                rDictionary[PdfNames.XObject] = xObjDictionary;
            }

            // The template is registered under the same name that the Do operator uses; without it
            // the drawn reference would be unresolved.
            xObjDictionary[templateID] = template;
            }
        }
        /// <summary>
        /// Processes the resources of all appearance entries.
        /// </summary>
        internal void ProcessAppearanceResources()
        {
            PdfCosDictionary appearance = this.annotationDictionary[PdfNames.AP] as PdfCosDictionary;
            if (appearance != null)
            {
                foreach (string apKey in appearance.Keys)
                {
                    // Keys come back as strings and are turned back into names to index the
                    // dictionary.
                    PdfCosName apNamed = PdfNames.GetMatchingName(apKey);
                    PdfCosDictionary tempPane = appearance[apNamed] as PdfCosDictionary;
                    if (tempPane != null)
                    {
                        this.AttachAppearanceResources(tempPane);
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the appearance matrix.
        /// </summary>
        /// <returns>The matrix.</returns>
        internal PdfCosArray GetAppearanceMatrix()
        {
            PdfCosArray matrix = new PdfCosArray(new double[] { 1, 0, 0, 1, 0, 0 });

            int rotation = this.Rotation;
            // Rotation is always non-negative, so the negative cases never match here; each matrix
            // turns the appearance and shifts it back into the box, for example 90 degrees moves
            // it right by the rectangle's width.
            switch (rotation)
            {
                case -270:
                case 90:
                    matrix = new PdfCosArray(new double[] { 0, 1, -1, 0, this.Rectangle.Width, 0 });
                    break;
                case -90:
                case 270:
                    matrix = new PdfCosArray(new double[] { 0, -1, 1, 0, 0, this.Rectangle.Height });
                    break;
                case -180:
                case 180:
                    matrix = new PdfCosArray(new double[] { -1, 0, 0, -1, this.Rectangle.Width, this.Rectangle.Height });
                    break;
                default:
                    break;
            }

            return matrix;
        }

        /// <summary>
        /// Processes the resources of an appearance entry.
        /// </summary>
        /// <param name="tempAppearance">The temp appearance.</param>
        private void AttachAppearanceResources(PdfCosDictionary tempAppearance)
        {
            string subtype = tempAppearance.GetKeyValueAsString(PdfNames.Subtype, "");
            // A form stream's resources are processed directly; anything else is treated as a
            // state dictionary whose entries are processed one by one.
            if (subtype == "/Form")
            {
                PdfCosDictionary resources = tempAppearance[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                {
                    PdfPageTransformTools.EmbedFontSubsets(resources);
                }
            }
            else
            {
                string[] apKeys = tempAppearance.Keys;
                PdfCosName apNamed = null;
                for (int i = 0; i < apKeys.Length; i++)
                {
                    apNamed = PdfNames.GetMatchingName(apKeys[i]);
                    PdfCosDictionary apTempAppearance = tempAppearance[apNamed] as PdfCosDictionary;
                    if (apTempAppearance != null)
                    {
                        PdfCosDictionary resources = apTempAppearance[PdfNames.Resources] as PdfCosDictionary;
                        if (resources != null)
                        {
                            PdfPageTransformTools.EmbedFontSubsets(resources);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets an annotation bit flag.
        /// </summary>
        /// <param name="flag">The bit flag.</param>
        /// <returns>The bit flag value <c>true</c> or <c>false</c>.</returns>
        private bool GetFlag(int flag)
        {
            int flagsValue = 0;
            PdfCosNumber flagsNumber = this.annotationDictionary[PdfNames.F] as PdfCosNumber;
            if (flagsNumber != null)
            {
                // The number is truncated to int before masking; a missing /F reads as all flags
                // clear.
                flagsValue = (int)flagsNumber.Value;
            }
            // Comparing against the flag itself also gives the right answer for a mask of several
            // bits.
            return ((flagsValue & flag) == flag);
        }
        /// <summary>
        /// Sets an annotation bit flag.
        /// </summary>
        /// <param name="flag">The bit flag.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        internal void SetFlag(int flag, bool value)
        {
            PdfCosNumber flagsNumber = this.annotationDictionary[PdfNames.F] as PdfCosNumber;
            if (flagsNumber == null)
            {
                // A missing /F is created so that setting a flag always has a number to store it
                // in.
                flagsNumber = new PdfCosNumber();
                this.annotationDictionary[PdfNames.F] = flagsNumber;
            }
            int flagsValue = (int)flagsNumber.Value;

            if (value)
            {
                flagsValue = flagsValue | flag;
            }
            else
            {
                flagsValue = flagsValue & ~flag;
            }

            // The existing number object is changed in place, so any other holder of it sees the
            // new value.
            flagsNumber.Value = flagsValue;
        }
    }
}
