/*
 * Wraps a PDF form XObject stream so it can be created, drawn into through PdfGraphics, and
 * configured. A new form is built either from a width and height, or from an image that is drawn
 * into it with its orientation applied. Both of these set Type, Subtype, a BBox anchored at the
 * origin and a ProcSet resource entry, and they start a fresh content stream with a y-down
 * transform. Wrapping an existing stream only forces Subtype and keeps the stream's current
 * content. Width and Height are recomputed from BBox on every read. The Measure, PointData,
 * TransparencyGroup and Matrix setters write through to the dictionary, and they store null under
 * the key when given null.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Spatial;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// The base class keeps the COS stream dictionary in contentStreamContainer, and every property
    /// below reads or writes that dictionary directly.
    /// </summary>
    public class PdfFormXObject : PdfContentStreamContainer
    {
        #region Private

        /// <summary>
        /// Created in every constructor and bound to this form's COS stream, so all drawing lands
        /// in this form's content.
        /// </summary>
        private PdfGraphics graphics;
        private PdfMeasure measure;
        private PdfPointData pointData;
        /// <summary>
        /// Cached wrapper for the Group entry, filled when an existing stream has a Group
        /// dictionary or when TransparencyGroup is set.
        /// </summary>
        private PdfGroupXObject group;

        #endregion

        #region Public

        /// <summary>
        /// The BBox becomes [0 0 width height], so Width and Height later return the same values
        /// that were passed in here.
        /// </summary>
        public PdfFormXObject(double width, double height)
            : base(new PdfCosStream())
        {
            this.contentStreamContainer[PdfNames.Type] = PdfNames.XObject;

            this.contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;

            var bBox = new PdfCosArray(new double[] { 0, 0, width, height });
            this.contentStreamContainer[PdfNames.BBox] = bBox;

            var procSet = new PdfCosArray();
            procSet.Add(new PdfCosName("/PDF"));
            procSet.Add(new PdfCosName("/Text"));
            procSet.Add(new PdfCosName("/ImageB"));
            procSet.Add(new PdfCosName("/ImageC"));

            var resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSet;

            this.contentStreamContainer[PdfNames.Resources] = resources;

            graphics = new PdfGraphics(this);
            var cosStream = this.contentStreamContainer as PdfCosStream;
            graphics.ContentStream = cosStream;
            // A new block stream replaces any internal stream before anything is written, so the
            // transform below becomes the first content.
            graphics.ContentStream.InternalStream = new PdfBlockStream();
            // The transform covers the whole box, so later PdfGraphics calls are made in the
            // y-down space it sets up.
            PdfContentStreamWriter.WriteYDownTransform(graphics.ContentStream.InternalStream, 0, 0, width, height, 0);
        }

        /// <summary>
        /// Unlike the other constructors, this one adds no Type, BBox or Resources and keeps the
        /// stream's existing content rather than replacing it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfFormXObject(PdfCosStream cosFormXObject)
            : base(cosFormXObject)
        {
            this.contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;

            graphics = new PdfGraphics(this);
            var cosStream = this.contentStreamContainer as PdfCosStream;
            graphics.ContentStream = cosStream;

            // The Group entry is wrapped only when it is a dictionary; any other value leaves
            // group null.
            PdfCosDictionary transparencyGroup = this.contentStreamContainer[PdfNames.Group] as PdfCosDictionary;
            if (transparencyGroup != null)
            {
                group = PdfGroupXObject.Create(transparencyGroup);
            }
        }

        internal PdfFormXObject(PdfImage image)
            : base(new PdfCosStream())
        {
            this.contentStreamContainer[PdfNames.Type] = PdfNames.XObject;
            this.contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;

            // The oriented dimensions size the form, so a rotated image's box already reflects the
            // image's width and height after rotation.
            var width = image.OrientedWidth;
            var height = image.OrientedHeight;

            var bBox = new PdfCosArray(new double[] { 0, 0, width, height });
            this.contentStreamContainer[PdfNames.BBox] = bBox;

            var procSet = new PdfCosArray();
            procSet.Add(new PdfCosName("/PDF"));
            procSet.Add(new PdfCosName("/Text"));
            procSet.Add(new PdfCosName("/ImageB"));
            procSet.Add(new PdfCosName("/ImageC"));

            var resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSet;

            this.contentStreamContainer[PdfNames.Resources] = resources;

            this.graphics = new PdfGraphics(this);
            var cosStream = this.contentStreamContainer as PdfCosStream;
            this.graphics.ContentStream = cosStream;
            this.graphics.ContentStream.InternalStream = new PdfBlockStream();
            PdfContentStreamWriter.WriteYDownTransform(this.graphics.ContentStream.InternalStream, 0, 0, width, height, 0);


            // The image's Orientation is set to TopLeft while it is drawn and restored afterwards,
            // so the caller's image object keeps its original setting.
            ImageOrientation rotation = image.Orientation;
            image.Orientation = ImageOrientation.TopLeft;
            // Each case picks an anchor point, a rotation angle and an optional horizontal flip;
            // BottomRight, for example, anchors at the far corner (width, height) and turns the
            // image 180 degrees.
            switch (rotation)
            {
                case ImageOrientation.TopLeft:
                    this.graphics.DrawImage(image, 0, 0, width, height);
                    break;
                case ImageOrientation.TopRight:
                    this.graphics.DrawImage(image, 0, 0, width, height, 0, PdfFlipDirection.HorizontalFlip);
                    break;
                case ImageOrientation.BottomRight:
                    this.graphics.DrawImage(image, width, height, width, height, 180);
                    break;
                case ImageOrientation.BottomLeft:
                    this.graphics.DrawImage(image, width, height, width, height, 180, PdfFlipDirection.HorizontalFlip);
                    break;
                case ImageOrientation.LeftTop:
                    this.graphics.DrawImage(image, width, 0, width, height, -90, PdfFlipDirection.HorizontalFlip);
                    break;
                case ImageOrientation.RightTop:
                    this.graphics.DrawImage(image, width, 0, height, width, -90);
                    break;
                case ImageOrientation.RightBottom:
                    this.graphics.DrawImage(image, 0, height, width, height, 90, PdfFlipDirection.HorizontalFlip);
                    break;
                case ImageOrientation.LeftBottom:
                    this.graphics.DrawImage(image, 0, height, width, height, 90);
                    break;
                // Any other orientation value is drawn unrotated, the same as TopLeft.
                default:
                    this.graphics.DrawImage(image, 0, 0, width, height);
                    break;
            }
            image.Orientation = rotation;
        }

        #endregion

        #region Internal

        /// <summary>
        /// Concatenates a translation by Height and then a vertical flip, which maps y to Height
        /// minus y; with Height 100, a point at y 30 ends up at y 70. This flip is its own inverse,
        /// so it cancels a matching y-down flip that is already in effect.
        /// </summary>
        internal override void ResetPdfCoordinateSystem()
        {
            PdfContentStreamWriter.ConcatenateMatrix(graphics.ContentStream.InternalStream, 1, 0, 0, 1, 0, Height);
            PdfContentStreamWriter.ConcatenateMatrix(graphics.ContentStream.InternalStream, 1, 0, 0, -1, 0, 0);
        }

        /// <summary>
        /// Reads the four BBox numbers and writes the y-down transform over them again, passing the
        /// box's actual left and bottom rather than assuming zero.
        /// </summary>
        internal override void RestoreVisualCoordinateSystem()
        {
            PdfCosArray bBox = this.contentStreamContainer[PdfNames.BBox] as PdfCosArray;
            var left = bBox.GetElementAsNumber(0);
            var bottom = bBox.GetElementAsNumber(1);
            var right = bBox.GetElementAsNumber(2);
            var top = bBox.GetElementAsNumber(3);

            PdfContentStreamWriter.WriteYDownTransform(graphics.ContentStream.InternalStream, left, bottom, right, top, 0);
        }

        #endregion

        #region Public
        
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return this.contentStreamContainer;
            }
        }

        /// <summary>
        /// Computed as right minus left on each read; a BBox of [10 20 210 120] gives 200. BBox
        /// must be an array, because the as-cast yields null otherwise.
        /// </summary>
        public virtual double Width
        {
            get
            {
                PdfCosArray bBox = this.contentStreamContainer[PdfNames.BBox] as PdfCosArray;
                var left = bBox.GetElementAsNumber(0);
                var right = bBox.GetElementAsNumber(2);

                var width = right - left;

                return width;
            }
        }

        /// <summary>
        /// Computed as top minus bottom; the same BBox of [10 20 210 120] gives 100.
        /// </summary>
        public virtual double Height
        {
            get
            {
                PdfCosArray bBox = this.contentStreamContainer[PdfNames.BBox] as PdfCosArray;
                var bottom = bBox.GetElementAsNumber(1);
                var top = bBox.GetElementAsNumber(3);

                var height = top - bottom;

                return height;
            }
        }

        public PdfGraphics Graphics
        {
            get
            {
                return graphics;
            }
        }

        /// <summary>
        /// The field and the Measure entry are kept in step, and a null value stores null under the
        /// key.
        /// </summary>
        public PdfMeasure Measure
        {
            get
            {
                return measure;
            }
            set
            {
                measure = value;
                if (measure != null)
                {
                    contentStreamContainer[PdfNames.Measure] = measure.CosDictionary;
                }
                else
                {
                    contentStreamContainer[PdfNames.Measure] = null;
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as Measure, using the PtData key.
        /// </summary>
        public PdfPointData PointData
        {
            get
            {
                return pointData;
            }
            set
            {
                pointData = value;
                if (pointData != null)
                {
                    contentStreamContainer[PdfNames.PtData] = pointData.CosDictionary;
                }
                else
                {
                    contentStreamContainer[PdfNames.PtData] = null;
                }
            }
        }

        /// <summary>
        /// Setting this replaces both the cached wrapper and the Group entry, and a null value
        /// stores null under Group.
        /// </summary>
        public PdfGroupXObject TransparencyGroup
        {
            get
            {
                return group;
            }
            set
            {
                group = value;
                if (group != null)
                {
                    contentStreamContainer[PdfNames.Group] = group.CosDictionary;
                }
                else
                {
                    contentStreamContainer[PdfNames.Group] = null;
                }
            }
        }

        public PdfMatrix Matrix
        {
            get
            {
                PdfMatrix matrix = null;
                // Returns null unless the entry is an array of exactly six numbers, so a missing
                // or malformed Matrix reads as null.
                PdfCosArray cosMatrix = this.contentStreamContainer[PdfNames.Matrix] as PdfCosArray;
                if (cosMatrix != null && cosMatrix.Length == 6)
                {
                    matrix = new PdfMatrix(cosMatrix.ToDoubleArray());
                }

                return matrix;
            }
            set
            {
                if (value != null)
                {
                    // The values are written in PDF's a b c d e f order: M11, M12, M21, M22, TX,
                    // TY.
                    this.contentStreamContainer[PdfNames.Matrix] = new PdfCosArray(new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY });
                }
                else
                {
                    this.contentStreamContainer[PdfNames.Matrix] = null;
                }                
            }
        }

        #endregion
    }
}
