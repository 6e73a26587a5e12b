using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Represents PDF rectilinear measurement dictionary (Sub = RL).
    /// </summary>
    public class PdfRectilinearMeasure : PdfMeasure
    {
        #region fields
        /// <summary>
        /// Each collection field caches the object whose view was last written to its key, so the
        /// getter hands back the same instance the caller assigned.
        /// </summary>
        PdfNumberFormatCollection x;
        PdfNumberFormatCollection y;
        PdfNumberFormatCollection distance;
        PdfNumberFormatCollection area;
        PdfNumberFormatCollection angle;
        PdfNumberFormatCollection slope;
        #endregion

        /// <summary>
        /// Create new instance of PdfRectilinearMeasure class.
        /// </summary>
        public PdfRectilinearMeasure()
        {
            // The parameterless constructor marks the dictionary as the RL subtype. The base class
            // is expected to have created cosMeasure already, or this line would fail on null.
            this.cosMeasure[PdfNames.Subtype] = PdfNames.RL;
        }

        /// <summary>
        /// Used when wrapping an existing dictionary. Each format collection is read from its key;
        /// a key that is absent or not an array leaves its getter returning null.
        /// </summary>
        internal PdfRectilinearMeasure(PdfCosDictionary measureDictionary)
        {
            this.cosMeasure = measureDictionary;

            this.x = ReadFormats(PdfNames.X);
            this.y = ReadFormats(PdfNames.Y);
            this.distance = ReadFormats(PdfNames.D);
            this.area = ReadFormats(PdfNames.A);
            this.angle = ReadFormats(PdfNames.T);
            this.slope = ReadFormats(PdfNames.S);
        }

        /// <summary>
        /// The format collection under the given key, or null when the key is absent or not an array.
        /// </summary>
        private PdfNumberFormatCollection ReadFormats(PdfCosName key)
        {
            PdfCosArray array = this.cosMeasure[key] as PdfCosArray;
            return array != null ? new PdfNumberFormatCollection(array) : null;
        }

        /// <summary>
        /// Gets or sets the scale ratio. Required in at least one of the measure dictionaries of a PDF document, 
        /// the scale ratio specifies the relationship between a distance in PDF user space and the real-world measurement.
        /// </summary>
        public string ScaleRatio
        {
            // Reads the R entry as a string and yields null when it is absent.
            get { return this.cosMeasure.GetKeyValueAsString("/R", null); }
            set
            {
                // Null is rejected rather than turned into a removal, so once a ratio has been set
                // it cannot be cleared through this property.
                if (value == null)
                {
                    throw new ArgumentNullException("ScaleRatio");
                }

                this.cosMeasure[PdfNames.R] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the number format collection to use for the x-axis of a chart defined by the measure dictionary. 
        /// Must be present in the RL context.
        /// </summary>
        public PdfNumberFormatCollection X
        {
            get { return this.x; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("X");
                }

                this.x = value;
                // The collection's view object is stored in the dictionary itself, so later edits
                // to the collection show up in the written dictionary without setting the property
                // again.
                this.cosMeasure[PdfNames.X] = this.x.CosArray;
            }
        }

        /// <summary>
        /// Gets or sets the number format collection to use for the y-axis of a chart defined by the measure dictionary. 
        /// If absent, the same number format collection specified by the X entry is used.
        /// </summary>
        public PdfNumberFormatCollection Y
        {
            get { return this.y; }
            set
            {
                // Null is allowed here and removes the Y key from the dictionary, unlike X,
                // Distance and Area, which throw on null.
                this.y = value;
                if (this.y != null)
                {
                    this.cosMeasure[PdfNames.Y] = this.y.CosArray;
                }
                else
                {
                    this.cosMeasure[PdfNames.Y] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number format collection used for displaying horizontal and vertical distances. Can override the X and <see cref="Y"/> entries. 
        /// Must be present in the RL context.
        /// </summary>
        public PdfNumberFormatCollection Distance
        {
            get { return this.distance; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Distance");
                }

                this.distance = value;
                this.cosMeasure[PdfNames.D] = this.distance.CosArray;
            }
        }

        /// <summary>
        /// Gets or sets the number format collection used for displaying areas. Must be present in the RL context.
        /// </summary>
        public PdfNumberFormatCollection Area
        {
            get { return this.area; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Area");
                }

                this.area = value;
                this.cosMeasure[PdfNames.A] = this.area.CosArray;
            }
        }

        /// <summary>
        /// Gets or sets the number format collection used for displaying angles. Must be present in the RL context if 
        /// the measure dictionary will specify angles; otherwise optional. When absent, defaults to the Angle entry of the LPTS context.
        /// </summary>
        public PdfNumberFormatCollection Angle
        {
            get { return this.angle; }
            set
            {
                // Setting null removes the T key as well as the cached field.
                this.angle = value;
                if (this.angle != null)
                {
                    this.cosMeasure[PdfNames.T] = this.angle.CosArray;
                }
                else
                {
                    this.cosMeasure[PdfNames.T] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number format collection used for slope values. Must be present in the RL 
        /// context if specifying measure dictionaries that include slope values.
        /// </summary>
        public PdfNumberFormatCollection Slope
        {
            get { return this.slope; }
            set
            {
                // Setting null removes the S key as well as the cached field.
                this.slope = value;
                if (this.slope != null)
                {
                    this.cosMeasure[PdfNames.S] = this.slope.CosArray;
                }
                else
                {
                    this.cosMeasure[PdfNames.S] = null;
                }
            }
        }

        /// <summary>
        /// Gets the measurement origin. Optional. When omitted, the measurement origin is the 
        /// PDF coordinate origin at the lower-left corner of the page. Can be used to establish a new 
        /// measurement origin, (X', Y'), that is different from the default origin of the PDF coordinate system at the lower-left corner of the page.
        /// </summary>
        public PdfPoint Origin
        {
            get
            {
                PdfPoint point = null;

                // Any O value that is not an array, or an array that does not hold exactly two
                // numbers, is treated as if the origin were absent, and null is returned.
                PdfCosArray array = this.cosMeasure[PdfNames.O] as PdfCosArray;
                if (array != null)
                {
                    double[] values = array.ToDoubleArray();
                    if (values.Length == 2)
                    {
                        point = new PdfPoint(values[0], values[1]);
                    }
                }

                return point;
            }
        }

        /// <summary>
        /// Gets or sets the factor by which to multiply x values to account for changes in scale with direction. 
        /// For example, when not setting values, the PDF is based on a coordinate space in which 1.0 = 1 point = 1/72 inch; 
        /// the x scale (CXY) is a scaling value that compresses or expands this same distance measurement along the x axis. 
        /// CXY is added to the calculation and is used to map from the PDF user space coordinate system 
        /// to the measurement (for example, paper or on-screen) coordinate space. Defaults to 0.
        /// </summary>
        public double CXY
        {
            // Yields 0 when CXY is absent. This property has no setter path that removes the key;
            // assigning 0 writes an explicit 0.
            get { return this.cosMeasure.GetKeyValueAsNumber("/CXY", 0); }
            set { this.cosMeasure[PdfNames.CXY] = new PdfCosNumber(value); }
        }
    }
}
