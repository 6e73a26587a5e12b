/*
 * Base for markup annotations that keeps opacity, author, subject and the reply link in the COS
 * dictionary. A new instance is stamped with a creation date and a default subject. The Opacity
 * setter calls GenerateAppearance so subclasses can redraw with the new alpha, while InReplyTo
 * keeps its target object in a field alongside the IRT entry.
 */
using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents markup annotation.
    /// </summary>
    public class PdfMarkupAnnotation : PdfAnnotation
    {
        /// <summary>
        /// Holds the annotation set through InReplyTo. The dictionary constructor does not fill it,
        /// so for a loaded annotation the property reads null even if IRT is present.
        /// </summary>
        private PdfAnnotation _replyTo;

        protected PdfMarkupAnnotation()
            : base()
        {
            // CreationDate is the local time at construction. Subject becomes the runtime class
            // name, e.g. "PdfCircleAnnotation" for a circle.
            CosDictionary[PdfNames.CreationDate] = new PdfCosString(PdfStringConverter.FormatPdfDate(DateTime.Now));
            Subject = GetType().Name;
        }

        internal PdfMarkupAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Gets or sets opacity of annotation.
        /// </summary>
        /// <remarks>
        /// Value must be between 0 and 1.
        /// </remarks>
        public virtual double Opacity
        {
            get
            {
                // CA defaults to 1 when absent and is clamped to 0..1, so a stored 1.5 reads as 1.
                double _opacity = (CosDictionary.GetKeyValueAsNumber("/CA", 1));
                if (_opacity > 1)
                {
                    _opacity = 1;
                }
                if (_opacity < 0)
                {
                    _opacity = 0;
                }
                return _opacity;
            }
            set
            {
                // The test uses the unclamped value, so setting 1.5 when the current value is 1
                // still writes CA 1 and redraws. Only CA is written here; the circle appearance
                // sets both CA and ca in its ExtGState from this value.
                if (Opacity != value)
                {
                    if (value > 1)
                    {
                        value = 1;
                    }
                    if (value < 0)
                    {
                        value = 0;
                    }
                    CosDictionary[PdfNames.CA] = new PdfCosNumber(value);
                    GenerateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets is the author of annotation.
        /// </summary>
        public string Author
        {
            get
            {
                return CosDictionary.GetKeyValueAsString("/T", "");
            }
            set
            {
                if (value != Author)
                {
                    CosDictionary[PdfNames.T] = new PdfCosString(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets is the subject of annotation.
        /// </summary>
        /// <remarks>
        /// By default subject is equal to the name of the annotation type.
        /// </remarks>
        public string Subject
        {
            get
            {
                return CosDictionary.GetKeyValueAsString("/Subj", "");
            }
            set
            {
                if (value != Subject)
                {
                    CosDictionary[PdfNames.Subj] = new PdfCosString(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets annotation, that is replied to this annotation.
        /// </summary>
        public PdfAnnotation InReplyTo
        {
            get
            {
                return _replyTo;
            }
            set
            {
                // A non-null reply writes IRT, sets Hidden to true, sets the reply type RT to /R
                // unless one is already present, and takes the target's Rect when this annotation
                // has none. Clearing removes IRT and RT but leaves Hidden as it was.
                if ((object)value != (object)InReplyTo)
                {
                    _replyTo = value;
                    if (_replyTo == null)
                    {
                        CosDictionary[PdfNames.IRT] = null;
                        CosDictionary[PdfNames.RT] = null;
                    }
                    else
                    {
                        CosDictionary[PdfNames.IRT] = value.CosDictionary;
                        Hidden = true;
                        if (CosDictionary[PdfNames.RT] == null)
                        {
                            CosDictionary[PdfNames.RT] = PdfNames.R;
                        }
                        if (CosDictionary[PdfNames.Rect] == null)
                        {
                            CosDictionary[PdfNames.Rect] = _replyTo.CosDictionary[PdfNames.Rect];
                        }
                    }
                }
            }
        }
    }
}
