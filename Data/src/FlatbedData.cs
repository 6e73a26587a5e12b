/*
 * Holds a flatbed scan record: raw image bytes, original and colored bitmaps, a 3D point grid,
 * named 2D and 3D landmarks, point-keyed pain and callus values, and scalar measurements. Every
 * member is a plain get/set property over a private field, with no validation or change
 * notification. The copy constructor and Clone copy the public properties by reflection. Dispose
 * drops the large buffers and resets the values. Because Dispose clears the dictionaries instead
 * of dropping them, the instance stays usable after it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace Data
{
    [Serializable]
    public class FlatbedData
    {
        #region Variables
        private Point3D[,] _PointClouds;        
        private BitmapSource _OriginalBitmapSource;
        private BitmapSource _ColoredBitmapSource;
        private byte[] _ScannedImage;
        private double _MaximumValue;
        private double _MinimumValue;
        private double _FootLength;
        private double _FootWidth;
        private double _FirstMetToHeelHeight;
        private double _FirstMetToHeelWidth;       
        private bool _IsScanned;
        private bool _IsLandMarksCalculated;
        private string _Format;
        private int _xPointsNumber;
        private int _yPointsNumber;
        private LeftOrRight _currentLeftOrRight;
        /// <summary>
        /// The four dictionaries start empty, so a new instance returns no null from their getters
        /// until a caller assigns null.
        /// </summary>
        private Dictionary<string, Point3D> _LandMarks3D = new Dictionary<string, Point3D>();
        private Dictionary<string, Point> _LandMarks = new Dictionary<string, Point>();
        /// <summary>
        /// Pain and Callus map a Point to an integer. Adding a second entry for an equal Point
        /// throws through Add, while the indexer overwrites the old value.
        /// </summary>
        private Dictionary<Point, int> _Pain = new Dictionary<Point, int>();
        private Dictionary<Point, int> _Callus = new Dictionary<Point, int>();
        #endregion

        #region Constructor
        public FlatbedData()
        {
        }

        /// <summary>
        /// Copy constructor; it delegates to Clone, so the new object shares its reference-typed
        /// values with info.
        /// </summary>
        public FlatbedData(FlatbedData info)
        {            
            this.Clone(info);
        }

        /// <summary>
        /// Copies each public instance property from info onto this object through reflection.
        /// Nothing is deep-copied, so the point grid, byte array, bitmaps and all four dictionaries
        /// end up as the same instances in both objects. A later Dispose on either one therefore
        /// empties the other's dictionaries too. A null info makes GetValue throw.
        /// </summary>
        public void Clone(FlatbedData info)
        {
            // GetType() returns the runtime type, so in a derived class its extra public
            // properties are included, and info must then be of that derived type for GetValue to
            // succeed.
            System.Reflection.PropertyInfo[] pis = this.GetType().GetProperties();            
            foreach (PropertyInfo pi in pis)
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }
        #endregion

        #region Properties

        #region Maximum Value
        public double MaximumValue
        {
            get { return _MaximumValue; }
            set { _MaximumValue = value; }
        }
        #endregion

        #region Minimum Value
        public double MinimumValue
        {
            get { return _MinimumValue; }
            set { _MinimumValue = value; }
        }
        #endregion

        #region Original Bitmap Source
        public BitmapSource OriginalBitmapSource
        {
            get { return _OriginalBitmapSource; }
            set { _OriginalBitmapSource = value; }
        }
        #endregion

        #region Colored Bitmap Source
        public BitmapSource ColoredBitmapSource
        {
            get { return _ColoredBitmapSource; }
            set { _ColoredBitmapSource = value; }
        }
        #endregion

        #region Scanned Image
        public byte[] ScannedImage
        {
            get { return _ScannedImage; }
            set { _ScannedImage = value; }
        }
        #endregion

        #region Point Clouds
        public Point3D[,] PointClouds
        {
            get { return _PointClouds; }
            set { _PointClouds = value; }
        }
        #endregion

        #region Land Marks

        #region Land Marks 3D
        public Dictionary<string, Point3D> LandMarks3D
        {
            get { return _LandMarks3D; }
            set { _LandMarks3D = value; }
        }
        #endregion

        #region Land Marks
        public Dictionary<string, Point> LandMarks
        {
            get { return _LandMarks; }
            set { _LandMarks = value; }
        }
        #endregion

        #endregion

        #region Pain
        public Dictionary<Point, int> Pain
        {
            get { return _Pain; }
            set { _Pain = value; }
        }
        #endregion

        #region Callus
        public Dictionary<Point, int> Callus
        {
            get { return _Callus; }
            set { _Callus = value; }
        }
        #endregion

        #region Format
        public string Format
        {
            get { return this._Format; }
            set { this._Format = value; }
        }
        #endregion

        #region CurrentLeftOrRight
        public LeftOrRight currentLeftOrRight
        {
            get { return _currentLeftOrRight; }
            set { _currentLeftOrRight = value; }
        }
        #endregion

        #region Is Scanned
        public bool IsScanned
        {
            get { return this._IsScanned; }
            set { this._IsScanned = value; }
        }
        #endregion

        #region Is Land Marks Calculated
        public bool IsLandMarksCalculated
        {
            get { return this._IsLandMarksCalculated; }
            set { this._IsLandMarksCalculated = value; }
        }
        #endregion

        #region X Point Numbers
        public int xPointsNumber
        {
            get { return this._xPointsNumber; }
            set { this._xPointsNumber = value; }
        }
        #endregion

        #region Y Point Numbers
        public int yPointsNumber
        {
            get { return this._yPointsNumber; }
            set { this._yPointsNumber = value; }
        }
        #endregion

        #region Foot Length
        public double FootLength
        {
            get { return this._FootLength; }
            set { this._FootLength = value; }
        }
        #endregion

        #region Foot Width
        public double FootWidth
        {
            get { return this._FootWidth; }
            set { this._FootWidth = value; }
        }
        #endregion

        #endregion

        #region Dispose
        /// <summary>
        /// Releases the references to the point grid, image bytes and both bitmaps, and empties the
        /// four dictionaries in place. It also sets both flags, both counts, FootLength, FootWidth,
        /// MaximumValue and the two FirstMetToHeel values to zero. MinimumValue and
        /// currentLeftOrRight keep their values. It is a plain method, not IDisposable, and
        /// repeated calls leave the same state.
        /// </summary>
        public void Dispose()
        {
            if (PointClouds != null)
            {
                PointClouds = null;
            }
            if (ScannedImage != null)
            {
                ScannedImage = null;
            }
            if (OriginalBitmapSource != null)
            {
                OriginalBitmapSource = null;
            }
            if (ColoredBitmapSource != null)
            {
                ColoredBitmapSource = null;
            }
            // Clear rather than null keeps the dictionaries usable after Dispose. Any other holder
            // of the same dictionary, such as a clone, sees it emptied.
            if (LandMarks3D != null)
            {
                LandMarks3D.Clear();
            }
            if (LandMarks != null)
            {
                LandMarks.Clear();
            }
            if (Pain != null)
            {
                Pain.Clear();
            }
            if (Callus != null)
            {
                Callus.Clear();
            }            
            IsScanned = IsLandMarksCalculated = false;
            xPointsNumber = yPointsNumber = 0;
            // Format goes back to an empty string rather than null, so it can be read without a
            // null check after Dispose.
            Format = "";
            FootLength = FootWidth = MaximumValue = FirstMetToHeelHeight = FirstMetToHeelWidth = 0;
        }
        #endregion

        #region First Met To Heel Height
        public double FirstMetToHeelHeight
        {
            get { return this._FirstMetToHeelHeight; }
            set { this._FirstMetToHeelHeight = value; }
        }
        #endregion

        #region First Met To Heel Width
        public double FirstMetToHeelWidth
        {
            get { return this._FirstMetToHeelWidth; }
            set { this._FirstMetToHeelWidth = value; }
        }
        #endregion
    }
}
