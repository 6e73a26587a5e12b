/*
 * Holds one scan's rendered images as raw byte arrays: a left and a right array for each image
 * kind, a single static image, and the scan id string they belong to. The properties are plain
 * get/set wrappers with no copying or checks, so callers share whatever arrays they assign.
 * Dispose drops most of the array references and then forces a garbage collection to give back the
 * memory.
 */
namespace GaitPlate
{
    using System;

    /// <summary>
    /// There is no unmanaged resource here; calling Dispose more than once only assigns null again.
    /// </summary>
    public class GaitScanImageSet : IDisposable
    {
        /// <summary>
        /// Identifier of the scan these images belong to; Dispose leaves it set.
        /// </summary>
        private string mScanId;
        /// <summary>
        /// Backing fields, paired left and right per image kind; each stays null until assigned.
        /// </summary>
        private byte[] mLeftImageWGL;
        private byte[] mRightImageWGL;
        private byte[] mLeftImage;
        private byte[] mRightImage;
        private byte[] mRightImageWPC;
        private byte[] mLeftImageWPC;
        private byte[] mLeftZoneImage;
        private byte[] mRightZoneImage;
        private byte[] mLeftChartImage;
        private byte[] mRightChartImage;
        private byte[] mLeftActualImage;
        private byte[] mRightActualImage;
        private byte[] mRightActualImageWPC;
        private byte[] mLeftActualImageWPC;
        private byte[] mStaticImage;
        private byte[] mRightImageWGA;
        private byte[] mLeftImageWGA; 
        private byte[] mRightImageAll;
        private byte[] mLeftImageAll; 

        /// <summary>
        /// Each property returns or replaces the field reference directly, so changing a returned
        /// array also changes the stored image.
        /// </summary>
        public string ScanId
        {
            get { return mScanId; }
            set { mScanId = value; }
        }
        public byte[] LeftImageWGL
        {
            get { return mLeftImageWGL; }
            set { mLeftImageWGL = value; }
        }
        public byte[] RightImageWGL
        {
            get { return mRightImageWGL; }
            set { mRightImageWGL = value; }
        }
       
        public byte[] LeftImage
        {
            get { return mLeftImage; }
            set { mLeftImage = value; }
        }
        
        public byte[] RightImage
        {
            get { return mRightImage; }
            set { mRightImage = value; }
        }
        public byte[] RightImageWPC
        {
            get { return mRightImageWPC; }
            set { mRightImageWPC = value; }
        }

        public byte[] LeftImageWPC
        {
            get { return mLeftImageWPC; }
            set { mLeftImageWPC = value; }
        }

        public byte[] LeftZoneImage
        {
            get { return mLeftZoneImage; }
            set { mLeftZoneImage = value; }
        }
        
        public byte[] RightZoneImage
        {
            get { return mRightZoneImage; }
            set { mRightZoneImage = value; }
        }
        
        public byte[] LeftChartImage
        {
            get { return mLeftChartImage; }
            set { mLeftChartImage = value; }
        }
        
        public byte[] RightChartImage
        {
            get { return mRightChartImage; }
            set { mRightChartImage = value; }
        }
        
        public byte[] LeftActualImage
        {
            get { return mLeftActualImage; }
            set { mLeftActualImage = value; }
        }
        
        public byte[] RightActualImage
        {
            get { return mRightActualImage; }
            set { mRightActualImage = value; }
        }
        public byte[] RightActualImageWPC
        {
            get { return mRightActualImageWPC; }
            set { mRightActualImageWPC = value; }
        }

        public byte[] LeftActualImageWPC
        {
            get { return mLeftActualImageWPC; }
            set { mLeftActualImageWPC = value; }
        }

        public byte[] StaticImage
        {
            get { return mStaticImage; }
            set { mStaticImage = value; }
        }

        public byte[] RightImageWGA
        {
            get { return mRightImageWGA; }
            set { mRightImageWGA = value; }
        }
        
        public byte[] LeftImageWGA
        {
            get { return mLeftImageWGA; }
            set { mLeftImageWGA = value; }
        }

        public byte[] RightImageAll
        {
            get { return mRightImageAll; }
            set { mRightImageAll = value; }
        }

        public byte[] LeftImageAll
        {
            get { return mLeftImageAll; }
            set { mLeftImageAll = value; }
        }

        /// <summary>
        /// Clears fourteen image references. LeftActualImage, RightActualImage, both ActualImageWPC
        /// arrays and StaticImage are not cleared and keep their content after disposal, as does
        /// ScanId.
        /// </summary>
        public void Dispose()
        {
            LeftImageAll = null;
            RightImageAll = null;
            LeftImageWGL = null;
            RightImageWGL = null;
            LeftImage = null;
            RightImage = null;
            RightImageWPC = null;
            LeftImageWPC = null;
            LeftZoneImage = null;
            RightZoneImage = null;
            LeftChartImage = null;
            RightChartImage = null;
            RightImageWGA = null;
            LeftImageWGA = null;
            // The collection runs after the references are cleared, so the dropped arrays can be
            // reclaimed in this pass if no other object still refers to them. It blocks the
            // calling thread for a full collection.
            GC.Collect();
            GC.WaitForFullGCComplete();
        }
    }
}
