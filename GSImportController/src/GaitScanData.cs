/*
 * Holds the pressure-plate results of gait scans and maps them onto a 324 by 324 cell grid.
 * GaitScanBundle groups GaitScanData objects by scan type, keeping at most one dynamic scan per
 * foot side and a single static or postural scan. GaitScanData carries the raw and derived
 * buffers, derives a display divider from its scan type id and palette mode, and turns foot
 * location, zone and centre of pressure values into grid or screen coordinates. ZoneBuffer and
 * FootLocation must be filled before the zone and point methods run; Dispose empties the buffers
 * and resets the counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GSImportController.Model
{
    public class GaitScanBundle
    {
        /// <summary>
        /// Keys appear only through Add, so a missing key means no scan of that type was ever
        /// offered.
        /// </summary>
        public Dictionary<GaitScanType, IList<GaitScanData>> GaitScanList { get; private set; }

        public GaitScanBundle()
        {
            GaitScanList = new Dictionary<GaitScanType, IList<GaitScanData>>();
        }

        /// <summary>
        /// Returns true only when the scan was stored; a duplicate side or a second static or
        /// postural scan is refused with false, and the existing entry is kept.
        /// </summary>
        public bool Add(GaitScanType scanType, GaitScanData data)
        {
            // The list is created before the type is checked, so a refused or unknown scan type
            // still leaves an empty list under its key.
            if (!GaitScanList.ContainsKey(scanType))
            {
                GaitScanList.Add(scanType, new List<GaitScanData>());
            }

            IList<GaitScanData> scanList = GaitScanList[scanType];

            switch (scanType)
            {
                case GaitScanType.Dynamic:
                    // All is true on an empty list, so the first dynamic scan is always accepted;
                    // a second one is accepted only if its side differs from every stored scan.
                    if (scanList.All(l => l.CurrentLeftOrRight != data.CurrentLeftOrRight)) // left or right don't exist then add this dyna
                    {
                        scanList.Add(data);
                        return true;
                    }
                    return false;
                case GaitScanType.Static:
                case GaitScanType.Postural:
                    // Static and postural scans each keep only their first accepted entry.
                    if (scanList.Count == 0)
                    {
                        scanList.Add(data);
                        return true;
                    }
                    return false;

                // Scan types other than the three above are never stored.
                default:
                    return false;
            }
        }

        public GaitScanData DynaLeft
        {
            // Null when no dynamic list exists or no stored scan is on the left side.
            get { return GaitScanList.ContainsKey(GaitScanType.Dynamic) ? GaitScanList[GaitScanType.Dynamic].FirstOrDefault(s => s.CurrentLeftOrRight == LeftOrRight.Left) : null; }
        }

        public GaitScanData DynaRight
        {
            get { return GaitScanList.ContainsKey(GaitScanType.Dynamic) ? GaitScanList[GaitScanType.Dynamic].FirstOrDefault(s => s.CurrentLeftOrRight == LeftOrRight.Right) : null; }
        }

        public GaitScanData Static
        {
            // Reads only the Static key, so a postural scan is never returned here.
            get { return GaitScanList.ContainsKey(GaitScanType.Static) ? GaitScanList[GaitScanType.Static].FirstOrDefault() : null; }
        }
    }

    public class GaitScanData
    {
        public List<Point> COPPoints { get; set; } // list of center of pressure points
        public float[] MainBuffer { get; set; } // buffer of scan data values
        public float MaximumPressure { get; set; } // maximum recorded pressure
        public List<float> MaxBuffer { get; set; } // buffer of scan max data values
        public List<float> COPBuffer { get; set; }
        public int PlateSerialNumber { get; set; }

        private ScanTypeId _scanTypeId;
        /// <summary>
        /// Stays 0 until ScanTypeId or PaletteMode is first assigned, because only RefreshDivider
        /// writes it.
        /// </summary>
        private float _divider;
        private PaletteMode _paletteMode;

        public float Divider
        {
            get { return _divider; }
        }

        public PaletteMode PaletteMode
        {
            get
            {
                return _paletteMode;
            }

            set
            {
                _paletteMode = value;
                RefreshDivider();
            }
        }

        public ScanTypeId ScanTypeId
        {
            get
            {
                return _scanTypeId;
            }

            set
            {
                
                _scanTypeId = value;
                RefreshDivider();
            }
        }

        /// <summary>
        /// Both setters call this, so Divider always reflects the latest pair whichever is set
        /// last. An OldGaitScan id gives 0.9 whatever the palette; otherwise the Old palette gives
        /// 0.9 and the rest give 0.6.
        /// </summary>
        void RefreshDivider()
        {
            // Palette values not listed in the switch keep this 0.6.
            _divider = 0.6f;

            if (_scanTypeId == ScanTypeId.OldGaitScan)
            {
                _divider = 0.9f;
            }
            else
            {
                switch (_paletteMode)
                {
                    case PaletteMode.Old:
                        _divider = 0.9f;
                        break;
                    case PaletteMode.OldUSB11:
                        _divider = 0.6f;
                        break;
                    case PaletteMode.Modern:
                        _divider = 0.6f;
                        break;
                }
            }
        }

        public Point M2Point { get; set; } // point of intersection between middle foot axis  and centre of pressure path
        public Point H4Point { get; set; } // point of intersection between line between 5'th and 2'nd toes and centre of pressure path

        public List<float>[] FramesBuffer { get; set; }

       
  
        public List<float> FootLocation { get; set; } // foot location in plate coordinates
      
        public List<float> ZoneBuffer { get; set; } // buffer of scan zone data values

        public List<float> PressureBuffer { get; set; }
       
        public List<float>[] LocalPressure { get; set; }

        public float AcquisitionTime { get; set; } // total examination duration

        public List<float> QuadrantsLoadDistribution { get; set; } // buffer of data distribution
        public List<float> TimingVars { get; set; } // buffer of timing data
        public List<float> RelativeImpulse { get; set; } // array of normalized impulse data to examination time 
        public List<float> RelativeMELRORELImpulse { get; set; }

        public int NumberOfFrames { get; set; } // max number of samples
        public AcquisitionType CurrentAcquisitionType { get; set; }

        public int CurrentFrame { get; set; } // current frame in either dyna / static
        public bool IsScanned { get; set; } // did we scan already for this position
        public int StoreId { get; set; } // store id of red data base. 0 = not saved
        public int ProtocolId { get; set; }
        public bool IsMeasurementCompleted { get; set; } // final results available
        public LeftOrRight CurrentLeftOrRight { get; set; } // current foot position
        public GaitScanType CurrentScanType { get; set; } // current scan type

        public string ScannedData { get; set; } // scan settings and time
        public string StaticId { get; set; } // id of static related to a dynamic scan

        public Dictionary<Point, int> Pain { get; set; }
        public Dictionary<Point, int> Callus { get; set; }

        public int StartIndex { get; set; }
        public int EndIndex { get; set; }


        public List<float>[] MELRORELPressure { get; set; }

        /// <summary>
        /// MainBuffer gets 104976 slots, one per cell of the 324 x 324 grid. COPPoints, COPBuffer,
        /// FramesBuffer, LocalPressure, MELRORELPressure and PressureBuffer stay null until
        /// assigned, which is why Dispose checks each for null.
        /// </summary>
        public GaitScanData()
        {
            Callus = new Dictionary<Point, int>();
            Pain = new Dictionary<Point, int>();

            ProtocolId = 0;
            StoreId = -1;
            IsScanned = false;
            NumberOfFrames = 300;

            RelativeMELRORELImpulse = new List<float>();

            RelativeImpulse = new List<float>();
            TimingVars = new List<float>();
            QuadrantsLoadDistribution = new List<float>();

            ZoneBuffer = new List<float>();
            FootLocation = new List<float>();

            MaxBuffer = new List<float>();

            MainBuffer = new float[104976];
        }

        /// <summary>
        /// Empties every list and drops it, and resets the counters to the same values the
        /// constructor uses. Afterwards ZoneBuffer and FootLocation are null, so the zone and COP
        /// methods below throw until they are assigned again.
        /// </summary>
        public void Dispose()
        {
            if (COPPoints != null) { COPPoints.Clear(); COPPoints = null; }

            // The arrays themselves are kept; each list is cleared and its slot set to null.
            if (FramesBuffer != null)
            {
                for (int k = 0; k < FramesBuffer.Length; k++)
                {
                    if (FramesBuffer[k] != null) FramesBuffer[k].Clear();
                    FramesBuffer[k] = null;
                }
            }

            if (LocalPressure != null)
            {
                for (int k = 0; k < LocalPressure.Length; k++)
                {
                    if (LocalPressure[k] != null) LocalPressure[k].Clear();
                    LocalPressure[k] = null;
                }
            }

            if (MELRORELPressure != null)
            {
                for (int k = 0; k < MELRORELPressure.Length; k++)
                {
                    if (MELRORELPressure[k] != null) MELRORELPressure[k].Clear();
                    MELRORELPressure[k] = null;
                }
            }

            if (COPBuffer != null) { COPBuffer.Clear(); COPBuffer = null; }
            MainBuffer = null;
            if (MaxBuffer != null) { MaxBuffer.Clear(); MaxBuffer = null; }
            if (ZoneBuffer != null) { ZoneBuffer.Clear(); ZoneBuffer = null; }
            if (PressureBuffer != null) { PressureBuffer.Clear(); PressureBuffer = null; }
            if (QuadrantsLoadDistribution != null) { QuadrantsLoadDistribution.Clear();QuadrantsLoadDistribution = null; }
            if (RelativeImpulse != null) { RelativeImpulse.Clear(); RelativeImpulse = null; }
            if (RelativeMELRORELImpulse != null) { RelativeMELRORELImpulse.Clear(); RelativeMELRORELImpulse = null; }
            if (FootLocation != null) { FootLocation.Clear(); FootLocation = null; }
            if (TimingVars != null) { TimingVars.Clear(); TimingVars = null; }
            // Pain and Callus are only emptied, not set to null, so callers can keep adding to
            // them.
            if (Pain != null) { Pain.Clear(); }
            if (Callus != null) { Callus.Clear(); }

            IsScanned = false;
            IsMeasurementCompleted = false;
            StoreId = -1;
            CurrentFrame = ProtocolId = 0;
            NumberOfFrames = 300;
            MaximumPressure = AcquisitionTime = 0;
            ScannedData = StaticId = "";

        }

        /// <summary>
        /// Scales FootLocation to grid cells as value * 5 + 4, with the axes swapped and the
        /// vertical flipped. Each float is truncated before the multiply. Example: {10, 20, 30, 40}
        /// gives startX 54, startY 104, width 154, height 204, and the result is (104, 324 - 54 -
        /// 204 - 1 = 65, 154, 204). Without exactly four values the full grid rectangle is
        /// returned.
        /// </summary>
        public Int32Rect SetNewRect()
        {
            if (FootLocation == null) return new Int32Rect(0, 0, 323, 323);

            if (FootLocation.Count != 4) return new Int32Rect(0, 0, 323, 323);

            int width =  (int)FootLocation[2] * 5 + 4;
            int height = (int)FootLocation[3] * 5 + 4;

            int startX = (int)FootLocation[0] * 5 + 4;
            int startY = (int)FootLocation[1] * 5 + 4;

            // Keeps the right edge inside the grid: startY + width ends at 323 at most.
            if (startY + width >= 324) width = 324 - startY - 1;

            if (324 < startX + height + 1) height = 324 - startX - 1;

            // A computed top below 2 is pinned to 2.
            if ((324 - startX - height - 1) < 2) return new Int32Rect(startY,2, width, height);

            return new Int32Rect(startY, 324 - startX - height - 1, width, height);
        }

        /// <summary>
        /// Returns a copy of ZoneBuffer in which only the chosen zone survives. Its outline cells
        /// are rewritten to 11 - zoneIndex, so with zoneIndex 3 the outline becomes 8 and the
        /// inside stays 3. ZoneBuffer must hold at least 104976 values.
        /// </summary>
        public List<float> ZoneRegionBuffer(int zoneIndex)
        {
            // duplicate zone data and clear it
            List<float> myDuplicateZone = new List<float>(ZoneBuffer);

            for (int i = 0; i < myDuplicateZone.Count; i++)
            {
                // Masks the copy: values are truncated to int, and any cell of another zone
                // becomes 0.
                if ((int)myDuplicateZone[i] != zoneIndex) myDuplicateZone[i] = 0;
            }

            for (int i = 0; i < 324; i++)
            {
                int Index = i * 324;
                for (int j = 0; j < 324; j++)
                {

                    // Cells are visited from the last index backwards, so i counts rows from the
                    // end of the 324 x 324 grid. Example: i = 0, j = 0 gives 104975, the last
                    // cell. Outline tests read Msb ± 1 and Msb ± 324; a zone cell on the first or
                    // last row, or in the first or last cell, counts as an edge cell.
                    int Msb = 104976 - j - Index - 1;

                    if ((int)myDuplicateZone[Msb] == zoneIndex)
                    {
                        // A cell counts as an edge if it is the first or last cell, or if its left
                        // or right neighbour is 0. The short-circuit order keeps Msb - 1 and Msb +
                        // 1 inside the list. The neighbour tests look for 0, so a cell already
                        // marked still counts as inside for its neighbours unless 11 - zoneIndex
                        // is 0.
                        if (Msb == 0 || Msb == myDuplicateZone.Count - 1 || myDuplicateZone[Msb - 1] == 0 || myDuplicateZone[Msb + 1] == 0) myDuplicateZone[Msb] = 11 - zoneIndex;
                        // The same test for the rows above and below: a zone cell in the first or
                        // last row is always an edge.
                        if (Msb < 324 || Msb >= myDuplicateZone.Count - 324 || myDuplicateZone[Msb - 324] == 0 || myDuplicateZone[Msb + 324] == 0) myDuplicateZone[Msb] = 11 - zoneIndex;
                    }
                }
            }
            return myDuplicateZone;
        }

        /// <summary>
        /// Collects corner cells of one zone as (column, rows counted from the grid's end), in the
        /// orientation used by FindExtremePoints' overload. There are no border guards here, so a
        /// zone cell in the first or last row reads outside the list and throws.
        /// </summary>
        public List<Point> FindExtremePoints(int zoneIndex)
        {
            List<Point> myPointList = new List<Point>();

            // duplicate zone data and clear it
            List<float> myDuplicateZone = new List<float>(ZoneBuffer);

            for (int i = 0; i < myDuplicateZone.Count; i++)
            {
                if ((int)myDuplicateZone[i] != zoneIndex) myDuplicateZone[i] = 0;
            }


            for (int i = 0; i < 324; i++)
            {
                int Index = i * 324;
                for (int j = 0; j < 324; j++)
                {

                    int Msb = 104976 - j - Index - 1;

                    if ((int)myDuplicateZone[Msb] == zoneIndex)
                    {
                        // Outer corner: a horizontal neighbour and a vertical neighbour are both
                        // outside the zone.
                        if ((myDuplicateZone[Msb - 1] == 0 || myDuplicateZone[Msb + 1] == 0) && (myDuplicateZone[Msb - 324] == 0 || myDuplicateZone[Msb + 324] == 0))
                            myPointList.Add(new Point(324 - j - 1, i));

                        // Inner corner: all four direct neighbours are inside, but a cell on the
                        // main diagonal is outside.
                        if ((myDuplicateZone[Msb - 1] != 0 && myDuplicateZone[Msb + 1] != 0 && myDuplicateZone[Msb - 324] != 0 && myDuplicateZone[Msb + 324] != 0) &&
                                (myDuplicateZone[Msb - 324 - 1] == 0 || myDuplicateZone[Msb + 324 + 1] == 0))
                            myPointList.Add(new Point(324 - j - 1, i));

                        // The same test on the other diagonal. A cell that meets both diagonal
                        // tests is added twice.
                        if ((myDuplicateZone[Msb - 1] != 0 && myDuplicateZone[Msb + 1] != 0 && myDuplicateZone[Msb - 324] != 0 && myDuplicateZone[Msb + 324] != 0) &&
                                (myDuplicateZone[Msb + 324 - 1] == 0 || myDuplicateZone[Msb - 324 + 1] == 0))
                            myPointList.Add(new Point(324 - j - 1, i));
                    }
                }
            }
            myDuplicateZone.Clear();
            return myPointList;
        }

        /// <summary>
        /// Like the single-argument overload, but keeps only the edge facing the chosen side and
        /// maps each cell to display space. Any mode other than Left is treated as the right side.
        /// </summary>
        public List<Point> FindExtremePoints(int zoneIndex, DirectionMode mode, Point startP, Size ratio, Point offset)
        {
            List<Point> myPointList = new List<Point>();

            // duplicate zone data and clear it
            List<float> myDuplicateZone = new List<float>(ZoneBuffer);

            for (int i = 0; i < myDuplicateZone.Count; i++)
            {
                if ((int)myDuplicateZone[i] != zoneIndex) myDuplicateZone[i] = 0;
            }


            for (int i = 0; i < 324; i++)
            {
                int Index = i * 324;
                for (int j = 0; j < 324; j++)
                {

                    int Msb = 104976 - j - Index - 1;

                    if ((int)myDuplicateZone[Msb] == zoneIndex)
                    {
                        if (mode == DirectionMode.Left)
                        {
                            // Left edge: the cell to the left is outside, and so is the cell above
                            // or below.
                            if ((myDuplicateZone[Msb - 1] == 0 && (myDuplicateZone[Msb - 324] == 0 || myDuplicateZone[Msb + 324] == 0)))

                                myPointList.Add(new Point((324 - j - 1 - startP.X) * ratio.Width + offset.X, (i - startP.Y) * ratio.Height + offset.Y));
                        }
                        else
                        {
                            if (myDuplicateZone[Msb + 1] == 0 && (myDuplicateZone[Msb - 324] == 0 || myDuplicateZone[Msb + 324] == 0))

                                myPointList.Add(new Point((324 - j - 1 - startP.X) * ratio.Width + offset.X, (i - startP.Y) * ratio.Height + offset.Y));
                        }
                    }
                }
            }
            myDuplicateZone.Clear();
            return myPointList;
        }

        /// <summary>
        /// Reads copBuffer as (a, b) pairs relative to the foot and maps them to grid space with
        /// the same axis swap as SetNewRect. Example: pair (2, 3) with FootLocation[0] 10 and [1]
        /// 20 gives x (2 + 20) * 5 + 4 = 114 and y 324 - (3 + 10) * 5 - 4 = 255. An odd trailing
        /// value is ignored, and FootLocation needs at least two entries.
        /// </summary>
        public List<Point> GetDynamicCOPPoints(List<float> copBuffer)
        {
            /// eliminate the points outside the foot for the COP
            List<Point> points = new List<Point>();
            for (int i = 0; i < copBuffer.Count / 2; i++)
            {
                double x = (copBuffer[2 * i + 0] + FootLocation[1]) * 5 + 4;  // adapt COP to raw data
                double y = 324 - (copBuffer[2 * i + 1] + FootLocation[0]) * 5 - 4; // adapt COP to raw data

                // Points with a negative coordinate fall outside the grid and are dropped.
                if (x >= 0 && y >= 0) points.Add(new Point(x, y));
            }
            return points;
        }

        /// <summary>
        /// Maps absolute (a, b) pairs with no foot offset and no filtering: x comes from the second
        /// value, y from the first, and both are flipped. Example: pair (10, 20) gives x 324 - 100
        /// + 4 = 228 and y 324 - 50 + 4 = 278.
        /// </summary>
        public List<Point> GetStaticCOPPoints(List<float> copBuffer)
        {
            List<Point> points = new List<Point>();

            for (int i = 0; i < copBuffer.Count / 2; i++)
            {

                double x = 324 - copBuffer[2 * i + 1] * 5 + 4;
                double y = 324 - copBuffer[2 * i + 0] * 5 + 4;

                points.Add(new Point(x, y));
            }

            return points;
        }
    }
}
