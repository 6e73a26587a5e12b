/*
 * Wraps a measure dictionary whose Subtype is GEO and exposes its entries as typed properties that
 * read from and write to that dictionary. Point arrays are stored as flat number arrays and split
 * into or joined from pairs. The two coordinate system objects are kept in fields as well as in
 * the dictionary. The preferred display units share one three-slot name array: distance in slot 0,
 * area in slot 1 and angle in slot 2.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Represents a geospatial measure.
    /// </summary>
    public class PdfGeospatialMeasure : PdfMeasure
    {
        /// <summary>
        /// Set from the GCS entry when an existing dictionary is wrapped, and by the
        /// CoordinateSystem setter; the getter returns this field without reading the dictionary
        /// again.
        /// </summary>
        private PdfCoordinateSystem coordinateSystem;
        /// <summary>
        /// Mirrors the DCS entry in the same way, so a change made straight to the dictionary after
        /// construction does not show in DisplayCoordinateSystem.
        /// </summary>
        private PdfCoordinateSystem displayCoordinateSystem;

        /// <summary>
        /// Initializes new instance of the PdfGeospatialMeasure class.
        /// </summary>
        public PdfGeospatialMeasure()
        {
            cosMeasure[PdfNames.Subtype] = PdfNames.GEO;
        }

        /// <summary>
        /// Adopts the given dictionary as it is; its Subtype entry is left untouched, so the caller
        /// decides that it describes a geospatial measure.
        /// </summary>
        internal PdfGeospatialMeasure(PdfCosDictionary measureDictionary)
        {
            cosMeasure = measureDictionary;

            // A missing GCS entry, or one that is not a dictionary, leaves coordinateSystem null.
            PdfCosDictionary dictionary = measureDictionary[PdfNames.GCS] as PdfCosDictionary;

            if (dictionary != null)
            {
                coordinateSystem = PdfCoordinateSystem.FromCosDictionary(dictionary);
            }

            // The same variable is reused for the display system; a DCS entry that is not a
            // dictionary leaves displayCoordinateSystem null.
            dictionary = measureDictionary[PdfNames.DCS] as PdfCosDictionary;

            if (dictionary != null)
            {
                displayCoordinateSystem = PdfCoordinateSystem.FromCosDictionary(dictionary);
            }
        }
        
        /// <summary>
        /// Gets or sets the bounds for a geographic area.
        /// </summary>
        public PdfPoint[] Bounds
        {
            // Returns null when there is no Bounds array; otherwise a new array of points, so
            // editing the result does not change the dictionary until it is assigned back.
            get
            {
                PdfPoint[] points = null;
                PdfCosArray array = cosMeasure[PdfNames.Bounds] as PdfCosArray;

                if (array != null)
                {
                    double[] doublePoints = array.ToDoubleArray();

                    // Integer division drops an unpaired trailing number: five numbers give two
                    // points.
                    points = new PdfPoint[doublePoints.Length / 2];

                    for (int i = 0; i < points.Length; i++)
                    {
                        // Numbers are read as X then Y: [0, 0, 1, 0] gives (0,0) and (1,0).
                        points[i] = new PdfPoint(doublePoints[2 * i], doublePoints[2 * i + 1]);
                    }
                }

                return points;
            }
            // A null array assigns null to the Bounds entry instead of storing an empty array.
            set
            {
                if (value != null)
                {
                    double[] array = new double[2 * value.Length];

                    for (int i = 0; i < value.Length; i++)
                    {
                        // A null element is not skipped; its two slots stay at 0, so [p, null] is
                        // stored as [p.X, p.Y, 0, 0].
                        if (value[i] != null)
                        {
                            array[2 * i] = value[i].X;
                            array[2 * i + 1] = value[i].Y;
                        }
                    }

                    cosMeasure[PdfNames.Bounds] = new PdfCosArray(array);
                }
                else
                {
                    cosMeasure[PdfNames.Bounds] = null;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets an object definition the geographic coordinate system
        /// for this measurement.
        /// </summary>
        public PdfCoordinateSystem CoordinateSystem
        {
            get { return coordinateSystem; }
            set
            {
                // Null is rejected here, unlike DisplayCoordinateSystem; both the field and the
                // GCS entry keep their old values when this throws.
                if (value == null)
                {
                    throw new ArgumentNullException("CoordinateSystem");
                }

                coordinateSystem = value;
                // The entry holds the coordinate system's own dictionary, so later edits to that
                // object show up in this measure.
                cosMeasure[PdfNames.GCS] = coordinateSystem.CosDictionary;
            }
        }
        
        /// <summary>
        /// Gets or sets an object definition the display coordinate system
        /// for this measurement.
        /// </summary>
        public PdfCoordinateSystem DisplayCoordinateSystem
        {
            get { return displayCoordinateSystem; }
            set
            {
                // Null is accepted and clears both the field and the DCS entry.
                displayCoordinateSystem = value;

                if (displayCoordinateSystem != null)
                {
                    cosMeasure[PdfNames.DCS] = displayCoordinateSystem.CosDictionary;
                }
                else
                {
                    cosMeasure[PdfNames.DCS] = null;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a flag specifying the preferred unit for displaying distances.
        /// </summary>
        public PdfPreferredDisplayUnit PreferredDistanceDisplayUnit
        {
            get
            {
                // When there is no PDU array, or its first name is not one of the six listed, the
                // result is Metre.
                PdfPreferredDisplayUnit unit = PdfPreferredDisplayUnit.Metre;
                PdfCosArray units = cosMeasure[PdfNames.PDU] as PdfCosArray;

                if (units != null && units.Length > 0)
                {
                    // Names are compared with their leading slash, as the string form of the
                    // element.
                    string distance = units.GetElementAsString(0);

                    if (distance == "/M")
                    {
                        unit = PdfPreferredDisplayUnit.Metre;
                    }
                    else if (distance == "/KM")
                    {
                        unit = PdfPreferredDisplayUnit.Kilometre;
                    }
                    else if (distance == "/FT")
                    {
                        unit = PdfPreferredDisplayUnit.Foot;
                    }
                    else if (distance == "/USFT")
                    {
                        unit = PdfPreferredDisplayUnit.USFoot;
                    }
                    else if (distance == "/MI")
                    {
                        unit = PdfPreferredDisplayUnit.Mile;
                    }
                    else if (distance == "/NM")
                    {
                        unit = PdfPreferredDisplayUnit.NauticalMile;
                    }
                }

                return unit;
            }
            set
            {
                // The check compares numeric enum values, so it accepts every value that lies
                // numerically between Metre and NauticalMile.
                if (value < PdfPreferredDisplayUnit.Metre
                    || value > PdfPreferredDisplayUnit.NauticalMile)
                {
                    throw new ArgumentOutOfRangeException("PreferredDistanceDisplayUnit");
                }

                PdfCosArray units = cosMeasure[PdfNames.PDU] as PdfCosArray;

                // A missing PDU array is created with defaults for all three slots, so setting one
                // unit does not leave the other two empty.
                if (units == null)
                {
                    units = new PdfCosArray();
                    units.Add(PdfNames.M);
                    units.Add(PdfNames.SQM);
                    units.Add(PdfNames.DEG);
                    cosMeasure[PdfNames.PDU] = units;
                }

                // Pads a shorter existing array with nulls so that writing slot 0 here, or slots 1
                // and 2 in the other setters, stays in range.
                while (units.Length < 3)
                {
                    units.Add(PdfCosNull.Instance);
                }

                // An in-range value that matches none of the branches below writes a null into the
                // slot.
                PdfCosObject unitName = PdfCosNull.Instance;

                if (value == PdfPreferredDisplayUnit.Metre)
                {
                    unitName = PdfNames.M;
                }
                else if (value == PdfPreferredDisplayUnit.Kilometre)
                {
                    unitName = PdfNames.KM;
                }
                else if (value == PdfPreferredDisplayUnit.Foot)
                {
                    unitName = PdfNames.FT;
                }
                else if (value == PdfPreferredDisplayUnit.USFoot)
                {
                    unitName = PdfNames.USFT;
                }
                else if (value == PdfPreferredDisplayUnit.Mile)
                {
                    unitName = PdfNames.MI;
                }
                else if (value == PdfPreferredDisplayUnit.NauticalMile)
                {
                    unitName = PdfNames.NM;
                }

                units[0] = unitName;
            }
        }
        
        /// <summary>
        /// Gets or sets a flag specifying the preferred unit for displaying areas.
        /// </summary>
        public PdfPreferredDisplayUnit PreferredAreaDisplayUnit
        {
            get
            {
                // Defaults to SquareMetre when there is no PDU array or the name is not
                // recognised.
                PdfPreferredDisplayUnit unit = PdfPreferredDisplayUnit.SquareMetre;
                PdfCosArray units = cosMeasure[PdfNames.PDU] as PdfCosArray;

                if (units != null && units.Length > 0)
                {
                    // The area name lives in slot 1 of the shared PDU array.
                    string area = units.GetElementAsString(1);

                    if (area == "/SQM")
                    {
                        unit = PdfPreferredDisplayUnit.SquareMetre;
                    }
                    else if (area == "/HA")
                    {
                        unit = PdfPreferredDisplayUnit.Hectare;
                    }
                    else if (area == "/SQKM")
                    {
                        unit = PdfPreferredDisplayUnit.SquareKilometre;
                    }
                    else if (area == "/SQFT")
                    {
                        unit = PdfPreferredDisplayUnit.SquareUSFoot;
                    }
                    else if (area == "/A")
                    {
                        unit = PdfPreferredDisplayUnit.Acre;
                    }
                    else if (area == "/SQMI")
                    {
                        unit = PdfPreferredDisplayUnit.SquareMile;
                    }
                }

                return unit;
            }
            set
            {
                // Compares numeric enum values, the same way as the distance setter.
                if (value < PdfPreferredDisplayUnit.SquareMetre
                    || value > PdfPreferredDisplayUnit.SquareMile)
                {
                    throw new ArgumentOutOfRangeException("PreferredAreaDisplayUnit");
                }

                PdfCosArray units = cosMeasure[PdfNames.PDU] as PdfCosArray;

                if (units == null)
                {
                    units = new PdfCosArray();
                    units.Add(PdfNames.M);
                    units.Add(PdfNames.SQM);
                    units.Add(PdfNames.DEG);
                    cosMeasure[PdfNames.PDU] = units;
                }

                // Padding to three slots also keeps the angular slot present when only an area
                // unit is set.
                while (units.Length < 3)
                {
                    units.Add(PdfCosNull.Instance);
                }

                PdfCosObject unitName = PdfCosNull.Instance;

                if (value == PdfPreferredDisplayUnit.SquareMetre)
                {
                    unitName = PdfNames.SQM;
                }
                else if (value == PdfPreferredDisplayUnit.Hectare)
                {
                    unitName = PdfNames.HA;
                }
                else if (value == PdfPreferredDisplayUnit.SquareKilometre)
                {
                    unitName = PdfNames.SQKM;
                }
                else if (value == PdfPreferredDisplayUnit.SquareUSFoot)
                {
                    unitName = PdfNames.SQFT;
                }
                else if (value == PdfPreferredDisplayUnit.Acre)
                {
                    unitName = PdfNames.A;
                }
                else if (value == PdfPreferredDisplayUnit.SquareMile)
                {
                    unitName = PdfNames.SQMI;
                }

                // Only slot 1 changes; the distance and angle names already in the array stay as
                // they are.
                units[1] = unitName;
            }
        }
        
        /// <summary>
        /// Gets or sets a flag specifying the preferred unit for displaying angles.
        /// </summary>
        public PdfPreferredDisplayUnit PreferredAngularDisplayUnit
        {
            get
            {
                // Defaults to Degree when there is no PDU array or the name is neither DEG nor
                // GRD.
                PdfPreferredDisplayUnit unit = PdfPreferredDisplayUnit.Degree;
                PdfCosArray units = cosMeasure[PdfNames.PDU] as PdfCosArray;

                if (units != null && units.Length > 0)
                {
                    // The angle name is taken from slot 2.
                    string angle = units.GetElementAsString(2);

                    if (angle == "/DEG")
                    {
                        unit = PdfPreferredDisplayUnit.Degree;
                    }
                    else if (angle == "/GRD")
                    {
                        unit = PdfPreferredDisplayUnit.Grad;
                    }
                }

                return unit;
            }
            set
            {
                // Compares numeric enum values from Degree to Grad.
                if (value < PdfPreferredDisplayUnit.Degree
                    || value > PdfPreferredDisplayUnit.Grad)
                {
                    throw new ArgumentOutOfRangeException("PreferredAngularDisplayUnit");
                }

                PdfCosArray units = cosMeasure[PdfNames.PDU] as PdfCosArray;

                if (units == null)
                {
                    units = new PdfCosArray();
                    units.Add(PdfNames.M);
                    units.Add(PdfNames.SQM);
                    units.Add(PdfNames.DEG);
                    cosMeasure[PdfNames.PDU] = units;
                }

                while (units.Length < 3)
                {
                    units.Add(PdfCosNull.Instance);
                }

                PdfCosObject unitName = PdfCosNull.Instance;

                if (value == PdfPreferredDisplayUnit.Degree)
                {
                    unitName = PdfNames.DEG;
                }
                else if (value == PdfPreferredDisplayUnit.Grad)
                {
                    unitName = PdfNames.GRD;
                }

                // Slot 2 holds the angle unit; slots 0 and 1 are kept.
                units[2] = unitName;
            }
        }
        
        /// <summary>
        /// Gets or sets the geographic points.
        /// </summary>
        public PdfPoint[] GeographicPoints
        {
            get
            {
                // Returns null when there is no GPTS array.
                PdfPoint[] points = null;
                PdfCosArray array = cosMeasure[PdfNames.GPTS] as PdfCosArray;

                if (array != null)
                {
                    double[] doublePoints = array.ToDoubleArray();

                    points = new PdfPoint[doublePoints.Length / 2];

                    for (int i = 0; i < points.Length; i++)
                    {
                        // The stored order is Y then X, swapped back into a point: [50, 10]
                        // becomes X = 10, Y = 50.
                        points[i] = new PdfPoint(doublePoints[2 * i + 1], doublePoints[2 * i]);
                    }
                }

                return points;
            }
            set
            {
                // Unlike Bounds and LocalPoints, a null array throws here instead of clearing the
                // entry.
                if (value == null)
                {
                    throw new ArgumentNullException("GeographicPoints");
                }

                // Holds two numbers for each point; an odd count is not possible on this path.
                double[] array = new double[2 * value.Length];

                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != null)
                    {
                        // Written in Y, X order, the reverse of the getter's reading, so the point
                        // (10, 50) is stored as [50, 10] and reads back as (10, 50).
                        array[2 * i] = value[i].Y;
                        array[2 * i + 1] = value[i].X;
                    }
                }

                cosMeasure[PdfNames.GPTS] = new PdfCosArray(array);
            }
        }
        
        /// <summary>
        /// Gets or sets the local points.
        /// </summary>
        public PdfPoint[] LocalPoints
        {
            get
            {
                PdfPoint[] points = null;
                // Returns null when there is no LPTS array.
                PdfCosArray array = cosMeasure[PdfNames.LPTS] as PdfCosArray;

                if (array != null)
                {
                    double[] doublePoints = array.ToDoubleArray();

                    points = new PdfPoint[doublePoints.Length / 2];

                    for (int i = 0; i < points.Length; i++)
                    {
                        // Read in X, Y order like Bounds, unlike GeographicPoints.
                        points[i] = new PdfPoint(doublePoints[2 * i], doublePoints[2 * i + 1]);
                    }
                }

                return points;
            }
            set
            {
                // A null value assigns null to LPTS; null elements become a pair of zeros.
                if (value != null)
                {
                    double[] array = new double[2 * value.Length];

                    for (int i = 0; i < value.Length; i++)
                    {
                        if (value[i] != null)
                        {
                            array[2 * i] = value[i].X;
                            array[2 * i + 1] = value[i].Y;
                        }
                    }

                    cosMeasure[PdfNames.LPTS] = new PdfCosArray(array);
                }
                else
                {
                    cosMeasure[PdfNames.LPTS] = null;
                }
            }
        }
    }
}
