/*
 * Plain data holder for one gait report row tied to a scan: timing and impulse values kept as
 * strings, each with a matching colour string, plus a direction and category and zone ids.
 */
namespace GaitPlate.Model
{
    /// <summary>
    /// No validation or conversion happens here; numeric-looking values are stored as text exactly
    /// as given, so their formatting is up to whoever sets them.
    /// </summary>
    public class GaitReport
    {
        private string mId;
        private string mScanId;
        private string mDirection;
        private string mEndTime;
        private string mStartTime;
        private int mCategoryId;
        private int mZoneId;
        private string mTotalTime;
        private string mPeakTime;
        private string mImpulse;
        /// <summary>
        /// Colour strings pair one-to-one with StartTime, EndTime, TotalTime, PeakTime and Impulse.
        /// Nothing links each pair, so each colour must be set alongside its value.
        /// </summary>
        private string mStartTimeColor;
        private string mEndTimeColor;
        private string mTotalTimeColor;
        private string mPeakTimeColor;
        private string mImpulseColor;

        /// <summary>
        /// Leaves every string null and both ints at 0 until properties are set.
        /// </summary>
        public GaitReport()
        { 

        }

        public string Id
        {
            get { return mId; }
            set { mId = value; }
        }

        public string ScanId
        {
            get { return mScanId; }
            set { mScanId = value; }
        }

        public string Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        public string EndTime
        {
            get { return mEndTime; }
            set { mEndTime = value; }
        }

        public string StartTime
        {
            get { return mStartTime; }
            set { mStartTime = value; }
        }

        /// <summary>
        /// CategoryId and ZoneId default to 0, which cannot be told apart from an explicitly
        /// assigned 0.
        /// </summary>
        public int CategoryId
        {
            get { return mCategoryId; }
            set { mCategoryId = value; }
        }

        public int ZoneId
        {
            get { return mZoneId; }
            set { mZoneId = value; }
        }

        public string TotalTime
        {
            get { return mTotalTime; }
            set { mTotalTime = value; }
        }

        public string PeakTime
        {
            get { return mPeakTime; }
            set { mPeakTime = value; }
        }

        public string Impulse
        {
            get { return mImpulse; }
            set { mImpulse = value; }
        }

        public string StartTimeColor
        {
            get { return mStartTimeColor; }
            set { mStartTimeColor = value; }
        }

        public string EndTimeColor
        {
            get { return mEndTimeColor; }
            set { mEndTimeColor = value; }
        }

        public string TotalTimeColor
        {
            get { return mTotalTimeColor; }
            set { mTotalTimeColor = value; }
        }

        public string PeakTimeColor
        {
            get { return mPeakTimeColor; }
            set { mPeakTimeColor = value; }
        }

        public string ImpulseColor
        {
            get { return mImpulseColor; }
            set { mImpulseColor = value; }
        }
    }
}
