/*
 * Holds a serializable set of image byte arrays for one scan, mostly as matching left and right
 * pairs, keyed by a single ScanId string. Each property only stores and returns its array
 * reference, and nothing here checks that a left image has a right partner or that any array holds
 * valid image data. The copy constructor and Clone copy every public property through reflection,
 * so a copy shares its arrays with the source.
 */
using System;

namespace Model
{
    [Serializable()]
    public class ScanImageInfo
    {

        #region Variables

        private string _ScanId;
        /// <summary>
        /// Every image field starts as null, so a new or partly filled record can hold any mix of
        /// present and missing images.
        /// </summary>
        private byte[] _LeftImage;
        private byte[] _RightImage;
        private byte[] _LeftImageWGL;
        private byte[] _RightImageWGL;
        private byte[] _LeftImageWPC;
        private byte[] _RightImageWPC;
        private byte[] _LeftZoneImage;
        private byte[] _RightZoneImage;
        private byte[] _LeftChartImage;
        private byte[] _RightChartImage;
        private byte[] _LeftActualImage;
        private byte[] _RightActualImage;
        private byte[] _LeftActualImageWPC;
        private byte[] _RightActualImageWPC;
        private byte[] _StaticImage;
        private byte[] _LeftImageWGA;
        private byte[] _RightImageWGA;
        private byte[] _LeftImageAll;
        private byte[] _RightImageAll;
        #endregion

        #region Interface functions


        public ScanImageInfo() { }

        /// <summary>
        /// Delegates to Clone, so the new object shares every image array with info rather than
        /// owning separate buffers.
        /// </summary>
        public ScanImageInfo(ScanImageInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Assigns each public property of this object's runtime type from info, so info should be
        /// that same type. Because only array references are assigned, editing an image buffer in
        /// the copy also edits the source.
        /// </summary>
        public void Clone(ScanImageInfo info)
        {
            // The order in which properties are returned does not matter, since each one is read
            // and written independently of the rest.
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getting/Setting ScanId
        /// </summary>
        public string ScanId
        {
            get { return _ScanId; }
            set { _ScanId = value; }
        }
        /// <summary>
        /// Each Left and Right property in a pair has its own field; setting one side never updates
        /// the other.
        /// </summary>
        public byte[] LeftImageWGL
        {
            get { return _LeftImageWGL; }
            set { _LeftImageWGL = value; }
        }
        public byte[] RightImageWGL
        {
            get { return _RightImageWGL; }
            set { _RightImageWGL = value; }
        }
        /// <summary>
        /// Getting/Setting LeftImage
        /// </summary>
        public byte[] LeftImage
        {
            // Returns the stored array reference; the caller gets the same buffer this object
            // holds, not a snapshot.
            get { return (_LeftImage); }
            set { _LeftImage = value; }
        }
        /// <summary>
        /// Getting/Setting RightImage
        /// </summary>
        public byte[] RightImage
        {
            get { return (_RightImage); }
            set { _RightImage = value; }
        }
        /// <summary>
        /// Getting/Setting RightImageWPC
        /// </summary>
        public byte[] RightImageWPC
        {
            get { return (_RightImageWPC); }
            set { _RightImageWPC = value; }
        }
        /// <summary>
        /// Getting/Setting LeftImageWPC
        /// </summary>
        public byte[] LeftImageWPC
        {
            get { return (_LeftImageWPC); }
            set { _LeftImageWPC = value; }
        }
        /// <summary>
        /// Getting/Setting LeftZoneImage
        /// </summary>
        public byte[] LeftZoneImage
        {
            get { return (_LeftZoneImage); }
            set { _LeftZoneImage = value; }
        }
        /// <summary>
        /// Getting/Setting RightZoneImage
        /// </summary>
        public byte[] RightZoneImage
        {
            get { return (_RightZoneImage); }
            set { _RightZoneImage = value; }
        }
        /// <summary>
        /// Getting/Setting LeftChartImage
        /// </summary>
        public byte[] LeftChartImage
        {
            get { return (_LeftChartImage); }
            set { _LeftChartImage = value; }
        }
        /// <summary>
        /// Getting/Setting RightChartImage
        /// </summary>
        public byte[] RightChartImage
        {
            get { return (_RightChartImage); }
            set { _RightChartImage = value; }
        }
        /// <summary>
        /// LeftActualImage
        /// </summary>
        public byte[] LeftActualImage
        {
            get { return (_LeftActualImage); }
            set { _LeftActualImage = value; }
        }

        /// <summary>
        /// RightActualImage
        /// </summary>
        public byte[] RightActualImage
        {
            get { return (_RightActualImage); }
            set { _RightActualImage = value; }
        }
        public byte[] RightActualImageWPC
        {
            get { return _RightActualImageWPC; }
            set { _RightActualImageWPC = value; }
        }
        public byte[] LeftActualImageWPC
        {
            get { return _LeftActualImageWPC; }
            set { _LeftActualImageWPC = value; }
        }
        /// <summary>
        /// StaticImage is the only image kept as a single array rather than a left and right pair.
        /// </summary>
        public byte[] StaticImage
        {
            get { return _StaticImage; }
            set { _StaticImage = value; }
        }

        public byte[] RightImageWGA
        {
            get { return _RightImageWGA; }
            set { _RightImageWGA = value; }
        }
        public byte[] LeftImageWGA
        {
            get { return _LeftImageWGA; }
            set { _LeftImageWGA = value; }
        }
        public byte[] RightImageAll
        {
            get { return _RightImageAll; }
            set { _RightImageAll = value; }
        }
        public byte[] LeftImageAll
        {
            get { return _LeftImageAll; }
            set { _LeftImageAll = value; }
        }


        #endregion
    }
}
