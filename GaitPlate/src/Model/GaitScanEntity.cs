/*
 * Carries one stored gait scan. It holds owner ids, patient details, left, right and static
 * recording data with their protocol ids and frame counts, and shoe-size strings.
 * GaitScanFunctions.Retrieve reads from it the Base64 recording strings, the pain and callus mark
 * strings, StaticScanId and ScanTypeId. The protocol-id properties are not read there. Dispose
 * blanks the recording and mark strings, so a later Retrieve finds no data for any slot.
 */
namespace GaitPlate.Model
{
    using System;

    public class GaitScanEntity : IDisposable
    {
        private string mScanId;
        private string mDoctorId;
        private string mPatientId;
        private string mLeftScanId;
        private int mLeftProtocolId;
        /// <summary>
        /// Base64 text of the left dynamic recording. RetrieveGaitScanMetrics decodes it and throws
        /// FormatException if it is not valid Base64.
        /// </summary>
        private string mLeftScannedData;
        /// <summary>
        /// Pain and callus marks use the value,x,y;... format that ToPosition parses; null or empty
        /// means no marks.
        /// </summary>
        private string mLeftPain;
        private string mLeftCallus;
        private string mRightScanId;
        private int mRightProtocolId;
        private string mRightScannedData;
        private string mRightPain;
        private string mRightCallus;
        /// <summary>
        /// Retrieve copies this to the static metric's StaticId.
        /// </summary>
        private string mStaticScanId;
        private int mStaticProtocolId;
        private string mStaticScannedData;
        /// <summary>
        /// Cast to the ScanTypeId enum for all three metrics, with no range check.
        /// </summary>
        private int mScanTypeId;
        private string mFullName;
        private string mDoctor;
        private string mGender;
        private float mWeight;
        private string mDirection;
        private DateTime mCreatedDate;
        /// <summary>
        /// Whole-scan counterparts of the per-side fields; Retrieve does not read ScannedFrames,
        /// ScannedData or ProtocolId.
        /// </summary>
        private int mScannedFrames;
        private int mDeletionCode;
        private string mScannedData;
        private int mLeftScannedFrames;
        private int mRightScannedFrames;
        private int mStaticScannedFrames;
        private int mProtocolId;
        /// <summary>
        /// Size strings are stored as given; no format is imposed here.
        /// </summary>
        private string mUSSizes;
        private string mEURSizes;
        private string mUKSizes;
        private string mAUSSizes;
        private string mShoeSizeGender;

        /// <summary>
        /// Defaults match the dynamic (1) and static (0) protocol ids used by GaitScanFunctions.
        /// ProtocolId is left at 0.
        /// </summary>
        public GaitScanEntity()
        {
            LeftProtocolId = 1;
            RightProtocolId = 1;
            StaticProtocolId = 0;
        }

        public string ScanId
        {
            get { return mScanId; }
            set { mScanId = value; }
        }
        public string DoctorId
        {
            get { return mDoctorId; }
            set { mDoctorId = value; }
        }
        public string PatientId
        {
            get { return mPatientId; }
            set { mPatientId = value; }
        }
        public string LeftScanId
        {
            get { return mLeftScanId; }
            set { mLeftScanId = value; }
        }
        public int LeftProtocolId
        {
            get { return mLeftProtocolId; }
            set { mLeftProtocolId = value; }
        }
        public string LeftScannedData
        {
            get { return mLeftScannedData; }
            set { mLeftScannedData = value; }
        }
        public string LeftPain
        {
            get { return mLeftPain; }
            set { mLeftPain = value; }
        }
        public string LeftCallus
        {
            get { return mLeftCallus; }
            set { mLeftCallus = value; }
        }
        public string RightScanId
        {
            get { return mRightScanId; }
            set { mRightScanId = value; }
        }
        public int RightProtocolId
        {
            get { return mRightProtocolId; }
            set { mRightProtocolId = value; }
        }
        public string RightScannedData
        {
            get { return mRightScannedData; }
            set { mRightScannedData = value; }
        }
        public string RightPain
        {
            get { return mRightPain; }
            set { mRightPain = value; }
        }
        public string RightCallus
        {
            get { return mRightCallus; }
            set { mRightCallus = value; }
        }
        public string StaticScanId
        {
            get { return mStaticScanId; }
            set { mStaticScanId = value; }
        }
        public int StaticProtocolId
        {
            get { return mStaticProtocolId; }
            set { mStaticProtocolId = value; }
        }
        public string StaticScannedData
        {
            get { return mStaticScannedData; }
            set { mStaticScannedData = value; }
        }
        public int ScanTypeId
        {
            get { return mScanTypeId; }
            set { mScanTypeId = value; }
        }
        public string FullName
        {
            get { return mFullName; }
            set { mFullName = value; }
        }
        public string Doctor
        {
            get { return mDoctor; }
            set { mDoctor = value; }
        }
        public string Gender
        {
            get { return mGender; }
            set { mGender = value; }
        }
        public float Weight
        {
            get { return mWeight; }
            set { mWeight = value; }
        }
        public string Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }
        /// <summary>
        /// Holds DateTime.MinValue until set.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return mCreatedDate; }
            set { mCreatedDate = value; }
        }
        public int ScannedFrames
        {
            get { return mScannedFrames; }
            set { mScannedFrames = value; }
        }
        public int DeletionCode
        {
            get { return mDeletionCode; }
            set { mDeletionCode = value; }
        }
        public string ScannedData
        {
            get { return mScannedData; }
            set { mScannedData = value; }
        }
        public int LeftScannedFrames
        {
            get { return mLeftScannedFrames; }
            set { mLeftScannedFrames = value; }
        }
        public int RightScannedFrames
        {
            get { return mRightScannedFrames; }
            set { mRightScannedFrames = value; }
        }
        public int StaticScannedFrames
        {
            get { return mStaticScannedFrames; }
            set { mStaticScannedFrames = value; }
        }
        public int ProtocolId
        {
            get { return mProtocolId; }
            set { mProtocolId = value; }
        }
        public string USSizes
        {
            get { return mUSSizes; }
            set { mUSSizes = value; }
        }
        public string EURSizes
        {
            get { return mEURSizes; }
            set { mEURSizes = value; }
        }
        public string UKSizes
        {
            get { return mUKSizes; }
            set { mUKSizes = value; }
        }
        public string AUSSizes
        {
            get { return mAUSSizes; }
            set { mAUSSizes = value; }
        }
        public string ShoeSizeGender
        {
            get { return mShoeSizeGender; }
            set { mShoeSizeGender = value; }
        }

        /// <summary>
        /// Replaces the seven recording and mark strings with empty strings rather than null, so
        /// Retrieve then treats every slot as absent and returns three null slots. Ids, patient
        /// fields, frame counts and ScannedData are left untouched. The object stays usable
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            LeftScannedData = string.Empty;
            LeftCallus = string.Empty;
            LeftPain = string.Empty;
            RightScannedData = string.Empty;
            RightCallus = string.Empty;
            RightPain = string.Empty;
            StaticScannedData = string.Empty;
        }
    }
}
