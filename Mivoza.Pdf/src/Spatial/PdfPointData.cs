/*
 * Wraps a point data dictionary of Type PtData and Subtype Cloud. It turns the Names array into
 * PdfPointDataType values and the XPTS array of number arrays into jagged double arrays. Each
 * getter builds new arrays on every call, and each setter builds a new COS array and replaces the
 * old entry.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
    /// <summary>
	/// Represents a cloud to hold off-channel point data.
	/// </summary>
	public class PdfPointData
	{
        /// <summary>
        /// Either a new dictionary built by the public constructor or one passed in by the library;
        /// the properties read it directly, with no cached copy.
        /// </summary>
        private PdfCosDictionary dictionary;

        /// <summary>
        /// Initializes new instance of the <see cref="PdfPointData"/> class.
        /// </summary>
        public PdfPointData()
        {
            dictionary = new PdfCosDictionaryContainer();
            dictionary[PdfNames.Type] = PdfNames.PtData;
            dictionary[PdfNames.Subtype] = PdfNames.Cloud;
        }

        /// <summary>
        /// Keeps the given dictionary as it is, without checking or setting Type or Subtype.
        /// </summary>
        internal PdfPointData(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return dictionary; }
        }

        /// <summary>
        /// Gets or sets the types of points.
        /// </summary>
        public PdfPointDataType[] PointTypes
        {
            get
            {
                // Returns null when there is no Names array.
                PdfPointDataType[] types = null;
                PdfCosArray names = dictionary[PdfNames.Names] as PdfCosArray;

                if (names != null)
                {
                    types = new PdfPointDataType[names.Length];

                    for (int i = 0; i < types.Length; i++)
                    {
                        // An unrecognised name leaves that slot at the enum's default value, so
                        // the result keeps the same length as the Names array.
                        string name = names.GetElementAsString(i);

                        if (name == "/LAT")
                        {
                            types[i] = PdfPointDataType.Latitude;
                        }
                        else if (name == "/LON")
                        {
                            types[i] = PdfPointDataType.Longitude;
                        }
                        else if (name == "/ALT")
                        {
                            types[i] = PdfPointDataType.Altitude;
                        }
                    }
                }

                return types;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("PointTypes");
                }

                // Values outside the three cases are skipped, so the stored array can be shorter
                // than the input and the positions after it shift down.
                PdfCosArray names = new PdfCosArray();

                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] == PdfPointDataType.Latitude)
                    {
                        names.Add(PdfNames.LAT);
                    }
                    else if (value[i] == PdfPointDataType.Longitude)
                    {
                        names.Add(PdfNames.LON);
                    }
                    else if (value[i] == PdfPointDataType.Altitude)
                    {
                        names.Add(PdfNames.ALT);
                    }
                }

                dictionary[PdfNames.Names] = names;
            }
        }

        /// <summary>
        /// Gets or sets the extended points.
        /// </summary>
        public double[][] ExtendedPoints
        {
            get
            {
                // Null when XPTS is missing; an element that is not an array stays null in the
                // result.
                double[][] points = null;
                PdfCosArray xpts = dictionary[PdfNames.XPTS] as PdfCosArray;

                if (xpts != null)
                {
                    points = new double[xpts.Length][];

                    for (int i = 0; i < xpts.Length; i++)
                    {
                        PdfCosArray point = xpts[i] as PdfCosArray;

                        if (point != null)
                        {
                            points[i] = point.ToDoubleArray();
                        }
                    }
                }

                return points;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("ExtendedPoints");
                }

                // The empty array is stored before it is filled, so the entry is already replaced
                // even when every row is null.
                PdfCosArray xpts = new PdfCosArray();
                dictionary[PdfNames.XPTS] = xpts;

                for (int i = 0; i < value.Length; i++)
                {
                    double[] point = value[i];

                    // Null rows are dropped instead of being stored, so [a, null, b] is stored as
                    // two rows and reads back as [a, b].
                    if (point != null)
                    {
                        xpts.Add(new PdfCosArray(point));
                    }
                }
            }
        }
	}
}
