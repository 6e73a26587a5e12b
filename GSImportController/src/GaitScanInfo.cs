/*
 * Holds one gait scan record as private fields, each behind a public property whose getter and
 * setter store any value unchecked, including null strings and negative numbers. Both constructors
 * are protected, so objects come only from subclasses. The copy constructor fills a new object
 * from an existing one by calling Clone. Clone walks the public properties by reflection, so a
 * property added later with a getter and a setter is copied automatically. A property lacking
 * either one makes the copy throw.
 */
using System;
using System.Reflection;

namespace GSImportController.Model
{
    public class GaitScanInfo
    {
        private string scanId;
        private string fullName;
        private string doctor;
        private string gender;
        /// <summary>
        /// Weight defaults to 0, and ScanDAC also stores 0 when the database value is null, so 0
        /// cannot tell a missing weight from an unset one.
        /// </summary>
        private float weight;

        /// <summary>
        /// Backs DoctorId, which ScanDAC uses as the filter when listing scans and as the user id
        /// on review comments.
        /// </summary>
        private string drId;
        private string patientId;

        // for QD
        private string direction;
        /// <summary>
        /// Backs CreatedDate; until it is set it holds DateTime.MinValue, the default for a
        /// DateTime field.
        /// </summary>
        private DateTime date;
        /// <summary>
        /// Shoe sizes are kept as strings, one per sizing system, holding whatever text they were
        /// given rather than parsed numbers.
        /// </summary>
        private string usSize;
        private string eurSize;
        private string ukSize;
        private string ausSize;
        private string shoeSizeGender;

        private string leftPain;
        private string rightPain;

        private string leftCallus;
        private string rightCallus;

        /// <summary>
        /// Stays 0 until set; nothing in this class gives meaning to its values.
        /// </summary>
        private int deletionCode;

        /// <summary>
        /// Left, right and static each have their own string, scanned data, frame count and
        /// protocol id, set independently; nothing here keeps the three groups consistent with each
        /// other or with ScannedRawData.
        /// </summary>
        private string left;
        private string right;
        private string stat;

        private string leftScannedData;
        private string rightScannedData;
        private string staticScannedData;
        private string scannedRawData;

        /// <summary>
        /// Frame counts default to 0 and accept any int, negative values included.
        /// </summary>
        private int leftScannedFrames;
        private int rightScannedFrames;
        private int staticScannedFrames;

        /// <summary>
        /// ProtocolId is a separate value beside the three per-side ids; no code here derives one
        /// from the others.
        /// </summary>
        private int protocolId;
        private int leftProtocolId;
        private int rightProtocolId;
        private int staticProtocolId;

        private bool IsUpgradeted;

        /// <summary>
        /// Until set, this holds the enum value whose underlying number is 0.
        /// </summary>
        private ScanBundleEnum savedSet;

        #region constructors

        protected GaitScanInfo() { }
        protected GaitScanInfo(GaitScanInfo info) { Clone(info); } // copy constructor
        #endregion

        /// <summary>
        /// Copies every public property of info onto this object and returns nothing; values are
        /// assigned as they are, so the copy is shallow.
        /// </summary>
        protected void Clone(GaitScanInfo info)
        {
            // GetType returns the runtime type, so a subclass's own properties are included. info
            // must be an instance of the type that declares each of them. For example, if this is
            // a subclass with one extra property and info is a plain GaitScanInfo, reading that
            // property from info throws TargetException.
            PropertyInfo[] infos = GetType().GetProperties(); // Get all the properties
            foreach (PropertyInfo info1 in infos)
                info1.SetValue(this, info1.GetValue(info, null), null);
        }

        #region Get Set Value Methods

        public string ScanId
        {
            get { return scanId; }
            set { scanId = value; }
        }

        public string FullName
        {
            set { fullName = value; }
            get { return fullName; }
        }

        public string Doctor
        {
            get { return doctor; }
            set { doctor = value; }
        }

        public string Gender
        {
            get { return gender; }
            set { gender = value; }
        }

        public float Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        public string DoctorId
        {
            get { return drId; }
            set { drId = value; }
        }

        public string PatientId
        {
            get { return patientId; }
            set { patientId = value; }
        }

        // for quick diagnosis scan
        public string Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public DateTime CreatedDate
        {
            get { return date; }
            set { date = value; }
        }

        public string USSizes
        {
            get { return usSize; }
            set { usSize = value; }
        }

        public string EURSizes
        {
            get { return eurSize; }
            set { eurSize = value; }
        }

        public string UKSizes
        {
            get { return ukSize; }
            set { ukSize = value; }
        }

        public string AUSSizes
        {
            get { return ausSize; }
            set { ausSize = value; }
        }

        public string ShoeSizeGender
        {
            get { return shoeSizeGender; }
            set { shoeSizeGender = value; }
        }

        public string LeftPain
        {
            get { return leftPain; }
            set { leftPain = value; }
        }

        public string RightPain
        {
            get { return rightPain; }
            set { rightPain = value; }
        }

        public string LeftCallus
        {
            get { return leftCallus; }
            set { leftCallus = value; }
        }

        public string RightCallus
        {
            get { return rightCallus; }
            set { rightCallus = value; }
        }
        
        public int DeletionCode
        {
            set { deletionCode = value; }
            get { return deletionCode; }
        }
        #endregion

        #region new

        public string Left
        {
            get { return left; }
            set { left = value; }
        }

        public string Right
        {
            get { return right; }
            set { right = value; }
        }

        public string Static
        {
            get { return stat; }
            set { stat = value; }
        }

        public string LeftScannedData
        {
            get { return leftScannedData; }
            set { leftScannedData = value; }
        }

        public string RightScannedData
        {
            get { return rightScannedData; }
            set { rightScannedData = value; }
        }

        public string StaticScannedData
        {
            get { return staticScannedData; }
            set { staticScannedData = value; }
        }

        public string ScannedRawData
        {
            get { return scannedRawData; }
            set { scannedRawData = value; }
        }

        public int LeftScannedFrames
        {
            get { return leftScannedFrames; }
            set { leftScannedFrames = value; }
        }

        public int RightScannedFrames
        {
            get { return rightScannedFrames; }
            set { rightScannedFrames = value; }
        }

        public int StaticScannedFrames
        {
            get { return staticScannedFrames; }
            set { staticScannedFrames = value; }
        }

        public int ProtocolId
        {
            get { return protocolId; }
            set { protocolId = value; }
        }

        public int LeftProtocolId
        {
            get { return leftProtocolId; }
            set { leftProtocolId = value; }
        }

        public int RightProtocolId
        {
            get { return rightProtocolId; }
            set { rightProtocolId = value; }
        }

        public int StaticProtocolId
        {
            get { return staticProtocolId; }
            set { staticProtocolId = value; }
        }

        public bool IsReportUpgraded
        {
            get { return IsUpgradeted; }
            set { IsUpgradeted = value; }
        }

        public ScanBundleEnum SavedScanSet
        {
            get { return savedSet; }
            set { savedSet = value; }
        }

        #endregion

    }
}
