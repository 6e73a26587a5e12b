using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Coordinate systems assign numbers, or coordinates, to each point in any space they describe. Coordinate systems in ISO 32000 are specified with the use of a coordinate system dictionary, or its associated coordinate system stream.
    /// </summary>
    public abstract class PdfCoordinateSystem
    {
        #region Fields

        /// <summary>
        /// The cosCoodinateSystem
        /// </summary>
        protected PdfCosDictionary cosCoodinateSystem;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCoordinateSystem"/> class.
        /// </summary>
        public PdfCoordinateSystem()
        {
            cosCoodinateSystem = new PdfCosDictionary();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Internal COSBase representation of this object.
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosCoodinateSystem;
            }
        }

        /// <summary>
        /// Gets or sets an integer representing the EPSG code of the well-known system, as defined in the EPSG database.
        /// </summary>
        public int EPSG
        {
            get
            {
                return cosCoodinateSystem.GetKeyValueAsInteger("/EPSG", 0);
            }
            set
            {
                cosCoodinateSystem[PdfNames.EPSG] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// A string representing a WKT (well-known text) format of a well-known coordinate system.
        /// The WKT format is a human-readable string.
        /// </summary>
        public string WellKnownText
        {
            get
            {
                return cosCoodinateSystem.GetKeyValueAsString("/WKT", null);
            }
            set
            {
                if (value != null)
                {
                    cosCoodinateSystem[PdfNames.WKT] = new PdfCosString(value);
                }
                else
                {
                    cosCoodinateSystem[PdfNames.WKT] = null;
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns null when Type is missing or is not GEOGCS or PROJCS.
        /// </summary>
        internal static PdfCoordinateSystem FromCosDictionary(PdfCosDictionary dictionary)
        {
            PdfCoordinateSystem result = null;

            PdfCosName type = dictionary[PdfNames.Type] as PdfCosName;

            if (type != null)
            {
                if (type.Value == "/GEOGCS")
                {
                    result = new PdfGeographicCoordinateSystem(dictionary);
                }
                else if (type.Value == "/PROJCS")
                {
                    result = new PdfProjectedCoordinateSystem(dictionary);
                }
            }

            return result;
        }

        #endregion Methods
    }

    /// <summary>
    /// Geographic coordinate systems define a spherical coordinate system that takes into accoount the flatteting of the earth when defining the location of points on the Earth's surface. These systems comprise angular units, a prime meridian, and thehorizontal datum.
    /// </summary>
    public class PdfGeographicCoordinateSystem : PdfCoordinateSystem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGeographicCoordinateSystem"/> class.
        /// </summary>
        public PdfGeographicCoordinateSystem()
        {
            cosCoodinateSystem[PdfNames.Type] = PdfNames.GEOGCS;
        }

        /// <summary>
        /// Wraps the given dictionary without copying it, so later changes are visible to both.
        /// </summary>
        internal PdfGeographicCoordinateSystem(PdfCosDictionary dictionary)
        {
            cosCoodinateSystem = dictionary;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Measure coordinate systems, as opposed to cartesian coordinate systems, define relationships to and between geographic coordinates.
    /// </summary>
    public abstract class PdfMeasure
    {
        #region Fields

        /// <summary>
        /// The cosMeasure
        /// </summary>
        protected PdfCosDictionary cosMeasure;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfMeasure"/> class.
        /// </summary>
        public PdfMeasure()
        {
            cosMeasure = new PdfCosDictionaryContainer();
            cosMeasure[PdfNames.Type] = PdfNames.Measure;
        }

        #endregion Constructors

        #region Properties

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosMeasure;
            }
            set
            {
                cosMeasure = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Only GEO measures are recognised. Any other subtype returns null.
        /// </summary>
        internal static PdfMeasure FromCosDictionary(PdfCosDictionary dictionary)
        {
            PdfMeasure result = null;

            PdfCosName subtype = dictionary[PdfNames.Subtype] as PdfCosName;

            if (subtype != null && subtype.Value == "/GEO")
            {
                result = new PdfGeospatialMeasure(dictionary);
            }

            return result;
        }
        #endregion Methods
    }
}
