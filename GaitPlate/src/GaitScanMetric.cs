/*
 * Holds the buffers and results of one scan on a 324 by 324 cell grid and turns parts of them into
 * drawing geometry. Data is filled in from outside through plain properties. The methods read
 * FootLocation to place centre-of-pressure traces and a foot box in pixels (grid units times 5
 * plus 4), and read ZoneBuffer to outline a zone or pick its corner cells. Setting PaletteMode or
 * ScanTypeId recomputes Divider from both. Dispose empties most buffers and restores the
 * constructor's scalar defaults, but leaves many lists null rather than empty, so they must be
 * reassigned before the methods are used again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using tcs.enums;

namespace GaitPlate
{
    /// <summary>
    /// Grid buffers are flat and row by row, so cell (row r, column c) is at index r * 324 + c.
    /// Index ± 1 are the horizontal neighbours and index ± 324 the vertical ones.
    /// </summary>
    public class GaitScanMetric : IDisposable
    {
        private int _plateSerialNumber;
        public int PlateSerialNumber
        {
            get { return _plateSerialNumber; }
            set { _plateSerialNumber = value; }
        }
        /// <summary>
        /// COPBuffer, COPPoints, FramesBuffer, PressureBuffer, LocalPressure and MELRORELPressure
        /// are left null here. PaletteMode and ScanTypeId are not set either, so Divider stays 0
        /// until one of their setters runs.
        /// </summary>
        public GaitScanMetric()
        {
            // One float per grid cell, 104,976 in all.
            MainBuffer = new float[324 * 324];
            MaxBuffer = new List<float>();
            Callus = new Dictionary<Point, int>();
            Pain = new Dictionary<Point, int>();
            ProtocolId = 0;
            StoreId = -1;
            IsScanned = false;
            NumberOfFrames = 300;
            RelativeMELRORELImpulse = new List<float>();
            TimingVars = new List<float>();
            RelativeImpulse = new List<float>();
            QuadrantsLoadDistribution = new List<float>();
            // Starts empty, but ZoneRegionBuffer and FindExtremePoints need it filled to at least
            // 324 * 324 values.
            ZoneBuffer = new List<float>();
            // Starts empty, but GetDynamicCOPPoints needs at least two entries, and SetNewRect
            // uses it only when it holds exactly four.
            FootLocation = new List<float>();
        }

        /// <summary>
        /// Forwards exceptions caught by FindExtremePoints to the stored handler; if none is set,
        /// the exception is dropped.
        /// </summary>
        private void OnException(Exception ex)
        {
            if (_onException != null)
                _onException(ex);
        }
        private float _maximumPressure;
        public float MaximumPressure
        {
            get { return _maximumPressure; }
            set { _maximumPressure = value; }
        }

        private float[] _mainBuffer;
        public float[] MainBuffer
        {
            get { return _mainBuffer; }
            set { _mainBuffer = value; }
        }

        private List<float> _maxBuffer;
        public List<float> MaxBuffer
        {
            get { return _maxBuffer; }
            set { _maxBuffer = value; }
        }


        private List<float> _copBuffer;
        public List<float> COPBuffer
        {
            get { return _copBuffer; }
            set { _copBuffer = value; }
        }




        private List<Point> _copPoints;
        public List<Point> COPPoints
        {
            get { return _copPoints; }
            set { _copPoints = value; }
        }


        /// <summary>
        /// Holds the value computed by RefreshDivider and is exposed read-only through Divider.
        /// </summary>
        private float _divider;
        private PaletteMode _paletteMode;
        private Action<Exception> _onException;
        public float Divider { get { return _divider; } }

        public PaletteMode PaletteMode { get { return _paletteMode; }
            set { _paletteMode = value; RefreshDivider(); }
        }

        private ScanTypeId _scanTypeId;
        public ScanTypeId ScanTypeId
        {
            get { return _scanTypeId; }
            set { _scanTypeId = value;RefreshDivider(); }
        }

        /// <summary>
        /// ScanTypeId.Elite gives 0.9 whatever the palette. Otherwise NormalPalette gives 0.9,
        /// while NeonPalette, HighResPalette and any other palette give 0.6. For example, Elite
        /// with NeonPalette yields 0.9.
        /// </summary>
        private void RefreshDivider()
        {
            _divider = 0.6f;
            if (_scanTypeId == ScanTypeId.Elite)
            {
                _divider = 0.9f;
            }
            else
            {
                switch (_paletteMode)
                {
                    case PaletteMode.NormalPalette:
                        _divider = 0.9f;
                        break;
                    case PaletteMode.NeonPalette:
                        _divider = 0.6f;
                        break;
                    case PaletteMode.HighResPalette:
                        _divider = 0.6f;
                        break;
                    default:
                        break;
                }
            }
        }

        private Point _m2Point;
        public Point M2Point
        {
            get { return _m2Point; }
            set { _m2Point = value; }
        }

        private Point _h4Point;
        public Point H4Point
        {
            get { return _h4Point; }
            set { _h4Point = value; }
        }

        private List<float>[] _framesBuffer;
        public List<float>[] FramesBuffer
        {
            get { return _framesBuffer; }
            set { _framesBuffer = value; }
        }

        private List<float> _footLocation;
        public List<float> FootLocation
        {
            get { return _footLocation; }
            set { _footLocation = value; }
        }

        private List<float> _zoneBuffer;
        public List<float> ZoneBuffer
        {
            get { return _zoneBuffer; }
            set { _zoneBuffer = value; }
        }

        private List<float> _pressureBuffer;
        public List<float> PressureBuffer
        {
            get { return _pressureBuffer; }
            set { _pressureBuffer = value; }
        }

        private List<float>[] _localPressure;
        public List<float>[] LocalPressure
        {
            get { return _localPressure; }
            set { _localPressure = value; }
        }

        private float _acquisitionTime;
        public float AcquisitionTime
        {
            get { return _acquisitionTime; }
            set { _acquisitionTime = value; }
        }

        private List<float> _quadrantsLoadDistribution;
        public List<float> QuadrantsLoadDistribution
        {
            get { return _quadrantsLoadDistribution; }
            set { _quadrantsLoadDistribution = value; }
        }

        private List<float> _timingVars;
        public List<float> TimingVars
        {
            get { return _timingVars; }
            set { _timingVars = value; }
        }

        private List<float> _relativeImpulse;
        public List<float> RelativeImpulse
        {
            get { return _relativeImpulse; }
            set { _relativeImpulse = value; }
        }


        private List<float> _relativeMELRORELImpulse;
        public List<float> RelativeMELRORELImpulse
        {
            get { return _relativeMELRORELImpulse; }
            set { _relativeMELRORELImpulse = value; }
        }

        private int _numberOfFrames;
        public int NumberOfFrames
        {
            get { return _numberOfFrames; }
            set { _numberOfFrames = value; }
        }

        private AcquisitionType _currentAcquisitionType;
        public AcquisitionType CurrentAcquisitionType
        {
            get { return _currentAcquisitionType; }
            set { _currentAcquisitionType = value; }
        }

        private int _currentFrame;
        public int CurrentFrame
        {
            get { return _currentFrame; }
            set { _currentFrame = value; }
        }


        private bool _isScanned;
        public bool IsScanned
        {
            get { return _isScanned; }
            set { _isScanned = value; }
        }

        private int _storeId;
        public int StoreId
        {
            get { return _storeId; }
            set { _storeId = value; }
        }

        private int _protocolId;
        public int ProtocolId
        {
            get { return _protocolId; }
            set { _protocolId = value; }
        }

        private bool _isMeasurementCompleted;
        public bool IsMeasurementCompleted
        {
            get { return _isMeasurementCompleted; }
            set { _isMeasurementCompleted = value; }
        }

        private LeftOrRight _currentLeftOrRight;
        public LeftOrRight CurrentLeftOrRight
        {
            get { return _currentLeftOrRight; }
            set { _currentLeftOrRight = value; }
        }

        private ScanType _currentScanType;
        public ScanType CurrentScanType
        {
            get { return _currentScanType; }
            set { _currentScanType = value; }
        }

        private string _scannedData;
        public string ScannedData
        {
            get { return _scannedData; }
            set { _scannedData = value; }
        }

        private string _staticId;
        public string StaticId
        {
            get { return _staticId; }
            set { _staticId = value; }
        }

        private Dictionary<Point, int> _pain;
        public Dictionary<Point, int> Pain
        {
            get { return _pain; }
            set { _pain = value; }
        }

        private Dictionary<Point, int> _callus;
        public Dictionary<Point, int> Callus
        {
            get { return _callus; }
            set { _callus = value; }
        }

        private int _startIndex;
        public int StartIndex
        {
            get { return _startIndex; }
            set { _startIndex = value; }
        }

        private int _endIndex;
        public int EndIndex
        {
            get { return _endIndex; }
            set { _endIndex = value; }
        }

        private  List<float>[] _melrorelPressure;
        public List<float>[] MELRORELPressure
        {
            get { return _melrorelPressure; }
            set { _melrorelPressure = value; }
        }
        /// <summary>
        /// Lists are cleared and then set to null, so other holders of the same list also see it
        /// emptied. Arrays of lists keep their length, but each slot is cleared and nulled.
        /// MainBuffer is dropped without clearing.
        /// </summary>
        public void Dispose()
        {
            if (COPPoints != null)
            {
                COPPoints.Clear();
                COPPoints = null;
            }
            if (FramesBuffer != null)
            {
                // FramesBuffer itself stays assigned, so code reading FramesBuffer.Length still
                // works but finds only null entries.
                for (var i = 0; i < FramesBuffer.Length; i++)
                {
                    if (FramesBuffer[i] != null)
                    {
                        FramesBuffer[i].Clear();
                    }
                    FramesBuffer[i] = null;
                }
            }
            if (LocalPressure != null)
            {
                for (var i = 0; i < LocalPressure.Length; i++)
                {
                    if (LocalPressure[i] != null)
                    {
                        LocalPressure[i].Clear();
                    }
                    LocalPressure[i] = null;
                }
            }
            if (MELRORELPressure != null)
            {
                for (var i = 0; i < MELRORELPressure.Length; i++)
                {
                    if (MELRORELPressure[i] != null)
                    {
                        MELRORELPressure[i].Clear();
                    }
                    MELRORELPressure[i] = null;
                }
            }
            if (COPBuffer != null)
            {
                COPBuffer.Clear();
                COPBuffer = null;
            }
            MainBuffer = null;
            if (MaxBuffer != null)
            {
                MaxBuffer.Clear();
                MaxBuffer = null;
            }
            if (ZoneBuffer != null)
            {
                ZoneBuffer.Clear();
                ZoneBuffer = null;
            }
            if (PressureBuffer != null)
            {
                PressureBuffer.Clear();
                PressureBuffer = null;
            }
            if (QuadrantsLoadDistribution != null)
            {
                QuadrantsLoadDistribution.Clear();
                QuadrantsLoadDistribution = null;
            }
            if (RelativeImpulse != null)
            {
                RelativeImpulse.Clear();
                RelativeImpulse = null;
            }
            if (RelativeMELRORELImpulse != null)
            {
                RelativeMELRORELImpulse.Clear();
                RelativeMELRORELImpulse = null;
            }
            if (FootLocation != null)
            {
                FootLocation.Clear();
                FootLocation = null;
            }
            if (TimingVars != null)
            {
                TimingVars.Clear();
                TimingVars = null;
            }
            // Pain and Callus are emptied but not nulled, unlike the other collections, so they
            // can still be read and filled after disposal.
            if (Pain != null)
            {
                Pain.Clear();
            }
            if (Callus != null)
            {
                Callus.Clear();
            }

            // Scalars return to the constructor's values, and the strings become empty rather than
            // null. The constructor's empty lists are not recreated, so ZoneBuffer, FootLocation
            // and the others must be reassigned before reuse.
            IsScanned = false;
            IsMeasurementCompleted = false;
            StoreId = -1;
            CurrentFrame = ProtocolId = 0;
            NumberOfFrames = 300;
            MaximumPressure = AcquisitionTime = 0;
            ScannedData = StaticId = "";
        }

        /// <summary>
        /// Reads copBuffer as consecutive pairs and ignores an odd trailing value. The first value
        /// of a pair plus FootLocation[1] becomes X. The second value plus FootLocation[0] becomes
        /// Y, counted up from the bottom edge.
        /// </summary>
        public List<Point> GetDynamicCOPPoints(List<float> copBuffer)
        {
            var points = new List<Point>();
            for (int i = 0; i < copBuffer.Count / 2; i++)
            {
                // Example: the pair (10, 20) with FootLocation[0] = 30 and FootLocation[1] = 5
                // gives X = 15 * 5 + 4 = 79 and Y = 324 - 50 * 5 - 4 = 70.
                var x = (copBuffer[2 * i] + FootLocation[1]) * 5 + 4;
                var y= 324 - (copBuffer[2 * i + 1] + FootLocation[0]) * 5 - 4;
                // Only points with a negative coordinate are dropped, so the result can be shorter
                // than half the buffer. Points past the right or bottom edge are kept.
                if (x >= 0 && y >= 0)
                {
                    points.Add(new Point(x, y));
                }
            }

            return points; 
        }
        /// <summary>
        /// Adds no foot offset and swaps the axes: the second value of each pair drives X, the
        /// first drives Y, and both are mirrored from 324. Example: the pair (10, 20) gives X = 324
        /// - 100 + 4 = 228 and Y = 324 - 50 + 4 = 278. No pair is filtered out.
        /// </summary>
        public List<Point> GetStaticCOPPoints(List<float> copBuffer)
        {
            var points = new List<Point>();
            for (int i = 0; i < copBuffer.Count / 2; i++)
            {
                var x = 324 - copBuffer[2 * i + 1] * 5 + 4;
                var y = 324 - copBuffer[2 * i] * 5 + 4;
                points.Add(new Point(x, y));
            }

            return points;
 
        }
        /// <summary>
        /// FootLocation[1] gives the box's horizontal start, [0] its vertical start, [2] its width
        /// and [3] its height. Each value is truncated to an integer before being multiplied by 5
        /// and offset by 4. A null list, or one without exactly four entries, gives the whole grid
        /// (0, 0, 323, 323).
        /// </summary>
        public Int32Rect SetNewRect()
        {
            if (FootLocation != null)
            {
                if (FootLocation.Count == 4)
                {
                    var newWidth = (int)FootLocation[2] * 5 + 4;
                    var newHeight = (int)FootLocation[3] * 5 + 4;
                    var x = (int)FootLocation[0] * 5 + 4;
                    var y = (int) FootLocation[1]*5+4;

                    // Clips the width and height so the box ends inside the 324-pixel grid; the
                    // vertical start is then flipped to count from the bottom.
                    if ((y + newWidth) >= 324)
                        newWidth = 324 - y - 1;
                    if (324 < x + newHeight + 1)
                        newHeight = 324 - x - 1;
                    // Example: [10, 20, 30, 40] gives x = 54, y = 104, width 154 and height 204.
                    // Neither clip applies, and the top is 324 - 54 - 204 - 1 = 65, so the result
                    // is (104, 65, 154, 204). A top below 2 is raised to 2.
                    return 324 - x - newHeight - 1 < 2 ? 
                        new Int32Rect(y, 2, newWidth, newHeight) :
                        new Int32Rect(y, 324 - x - newHeight - 1, newWidth, newHeight);
                }
                return new Int32Rect(0, 0, 323, 323);
            }
            return new Int32Rect(0, 0, 323, 323);
        }
        /// <summary>
        /// Keeps only the cells of one zone and marks its edge cells with 11 - zoneIndex so the
        /// outline can be drawn. A zone cell on row 0 or row 323, or in the first or last cell,
        /// counts as an edge cell.
        /// </summary>
        public List<float> ZoneRegionBuffer(int zoneIndex)
        {
            // Works on a copy, so ZoneBuffer itself is unchanged; cells of other zones become 0.
            var zoneRegionbuffer = new List<float>(ZoneBuffer);
            for (var i = 0; i < zoneRegionbuffer.Count; i++)
                if ((int)zoneRegionbuffer[i] != zoneIndex)
                    zoneRegionbuffer[i] = 0;

            // Walks from the last cell to the first, with index = (323 - j) * 324 + (323 - k).
            // Tests compare neighbours with 0, so an already marked cell still counts as inside
            // the zone unless zoneIndex is 11.
            for (int j = 0; j < 324; j++)
            {
                var s = j * 324; 
                for (int k = 0; k < 324; k++)
                {
                    var index = 324 * 324 - k - s - 1;
                    if ((int)zoneRegionbuffer[index] == zoneIndex)
                    {
                        // Example: with zoneIndex 3, edge cells become 8 and interior cells keep
                        // 3.
                        if (index == 0 || index == zoneRegionbuffer.Count - 1 ||
                            zoneRegionbuffer[index - 1] == 0 || zoneRegionbuffer[index + 1] == 0)
                            zoneRegionbuffer[index] =  11-zoneIndex;
                        if (index < 324 || index >= zoneRegionbuffer.Count - 324 ||
                            zoneRegionbuffer[index - 324] == 0 || zoneRegionbuffer[index + 324] == 0)
                            zoneRegionbuffer[index] = 11 - zoneIndex;
                    }
                }
            }

            return zoneRegionbuffer;
        }
        /// <summary>
        /// Returns corner cells as (column, row counted from the bottom). For example, index 325
        /// (row 1, column 1) gives (1, 322). Any exception, such as a neighbour read past either
        /// end of the buffer, goes to OnException, and the method then returns null.
        /// </summary>
        public List<Point> FindExtremePoints(int zoneIndex)
        {
            try
            {
                var extremePoints = new List<Point>();
                var zoneRegionbuffer = new List<float>(ZoneBuffer);
                for (var i = 0; i < zoneRegionbuffer.Count; i++)
                    if ((int)zoneRegionbuffer[i] != zoneIndex)
                        zoneRegionbuffer[i] = 0;

                for (int j = 0; j < 324; j++)
                {
                    var s = j * 324;
                    for (int k = 0; k < 324; k++)
                    {
                        var index = 324 * 324 - k - s - 1;
                        if ((int)zoneRegionbuffer[index] == zoneIndex)
                        {
                            // Outer corner: the cell has an empty neighbour on at least one
                            // horizontal side and on at least one vertical side.
                            if ((zoneRegionbuffer[index - 1] == 0 || zoneRegionbuffer[index + 1] == 0) &&
                                (zoneRegionbuffer[index - 324] == 0 || zoneRegionbuffer[index + 324] == 0))
                                extremePoints.Add(new Point(324 - k - 1, j));
                            // Inner corner: all four direct neighbours are in the zone, but the
                            // up-left (index - 325) or down-right (index + 325) diagonal is empty.
                            if (zoneRegionbuffer[index - 1] != 0 && zoneRegionbuffer[index + 1] != 0 &&
                                zoneRegionbuffer[index - 324] != 0 && zoneRegionbuffer[index + 324] != 0 &&
                                
                                (zoneRegionbuffer[index - 324 - 1] == 0 || zoneRegionbuffer[index + 324 + 1] == 0))

                                extremePoints.Add(new Point(324 - k - 1, j));
                            // Same test on the other diagonal (index + 323 and index - 323). A
                            // cell that passes both diagonal tests is added twice.
                            if (zoneRegionbuffer[index - 1] != 0 && zoneRegionbuffer[index + 1] != 0 &&
                                zoneRegionbuffer[index - 324] != 0 && zoneRegionbuffer[index + 324] != 0 &&
                             
                                (zoneRegionbuffer[index + 324 - 1] == 0 || zoneRegionbuffer[index - 324 + 1] == 0))

                                extremePoints.Add(new Point(324 - k - 1, j));



                        }
                    }
                }
                zoneRegionbuffer.Clear();
                return extremePoints;
            }
            catch (Exception ex)
            {
                OnException(ex);
                return null;
            }
        }

        /// <summary>
        /// Finds edge cells on one side of a zone and maps them with X = (column - startP.X) *
        /// ratio.Width + offset.X and Y = (row from bottom - startP.Y) * ratio.Height + offset.Y.
        /// On an exception it returns the points found so far, unlike the other overload, which
        /// returns null.
        /// </summary>
        public List<Point> FindExtremePoints(int zoneIndex,DirectionMode mode,Point startP,Size ratio,Point offset)
        {
            var extremePoints = new List<Point>();
            try
            {
                var zoneRegionbuffer = new List<float>(ZoneBuffer);
                for (var i = 0; i < zoneRegionbuffer.Count; i++)
                    if ((int)zoneRegionbuffer[i] != zoneIndex)
                        zoneRegionbuffer[i] = 0;

                for (int j = 0; j < 324; j++)
                {
                    var s = j * 324;
                    for (int k = 0; k < 324; k++)
                    {
                        var index = 324 * 324 - k - s - 1;
                        if ((int)zoneRegionbuffer[index] == zoneIndex)
                        {
                            // TopDown keeps cells whose left neighbour is empty; any other mode
                            // keeps cells whose right neighbour is empty. Both also need an empty
                            // cell above or below. Example: column 23 (k = 300) with startP.X =
                            // 20, ratio.Width = 2 and offset.X = 10 gives X = 3 * 2 + 10 = 16.
                            if (mode == DirectionMode.TopDown)
                            {
                                if (zoneRegionbuffer[index - 1] == 0 &&
                                    (zoneRegionbuffer[index - 324] == 0 || zoneRegionbuffer[index + 324] == 0))
                                    extremePoints.Add(new Point((324 - k - 1 - startP.X) * ratio.Width + offset.X,
                                        (j - startP.Y) * ratio.Height + offset.Y));
                            }
                            else
                            {
                                if (zoneRegionbuffer[index + 1] == 0 &&
                                    (zoneRegionbuffer[index - 324] == 0 || zoneRegionbuffer[index + 324] == 0))
                                    extremePoints.Add(new Point((324 - k - 1 - startP.X) * ratio.Width + offset.X,
                                        (j - startP.Y) * ratio.Height + offset.Y));
                            }
                        }
                    }
                }
                zoneRegionbuffer.Clear();
            }
            catch (Exception ex)
            {
                OnException(ex);
                return extremePoints;
            }
            return extremePoints;
        }
    }
}
