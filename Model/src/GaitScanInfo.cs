/*
 * Holds one gait scan record. It carries patient and doctor identifiers and text for the left,
 * right, static and postural parts. It also carries the raw byte data of those parts with frame
 * counts and protocol ids, pain and callus text, shoe sizes, a deletion code and an upgrade flag.
 * Properties pass values straight to private fields without checks, so no rule links related
 * members such as a data array and its frame count. The copy constructor relies on Clone, which
 * copies every public property by reflection. The type is serializable so its fields can move as
 * one snapshot.
 */
using System;
using System.Reflection;

namespace Model
{
    /// <summary>
    /// Serialization goes by private field names, so renaming a field changes the serialized shape
    /// even when its property keeps its name.
    /// </summary>
    [Serializable]
    public class GaitScanInfo
    {
        private string _scanId = null;
        private string _doctorId = null;
        private string _patientId = null;
        private string _direction = null;
        private string _fullName = null;
        private string _doctor = null;
        private string _gender = null;
        private string _left = null;
        private string _right = null;
        private string _static = null;
        private string _portural = null;
        private string _porturalCops = null;
        /// <summary>
        /// The five byte arrays start null; each property returns and stores the array reference,
        /// so writing into a returned array changes this object too.
        /// </summary>
        byte[] _scannedData = null;
        private byte[] _leftScannedData = null;
        private byte[] _rightScannedData = null;
        private byte[] _staticScannedData = null;
        private byte[] _posturalScannedData = null;

        private string _leftPain = null;
        private string _rightPain = null;
        private string _leftCallus = null;
        private string _rightCallus = null;

        private string _usSizes = null;
        private string _eurSizes = null;
        private string _ukSizes = null;
        private string _ausSizes = null;
        private string _shoeSizeGender;

        /// <summary>
        /// Numeric fields start at 0, so a zero count or protocol id cannot be told apart from one
        /// never set.
        /// </summary>
        private int _deletionCode = 0;
        private int _scannedFrames = 0;

        private int _leftScannedFrames = 0;
        private int _rightScannedFrames = 0;
        private int _staticScannedFrames = 0;
        private int _protocolId = 0;
        private int _leftProtocolId = 0;
        private int _rightProtocolId = 0;
        private int _staticProtocolId = 0;
        private int _posturalProtocolId = 0;
        /// <summary>
        /// The flag starts false and the weight at 0, and the date holds DateTime.MinValue until
        /// assigned.
        /// </summary>
        private bool _isReportUpgraded;
        private float _weight;
        private DateTime _createdDate;

        #region constructors
        public GaitScanInfo()
        {

        }
        /// <summary>
        /// Copy constructor; info must be non-null because Clone reads every property from it.
        /// </summary>
        public GaitScanInfo(GaitScanInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Reads every public property from info and writes it to this, so all the values below are
        /// carried over, IsReportUpgraded and the protocol ids included. Byte arrays end up shared
        /// between the two objects rather than duplicated. Because the property list comes from
        /// this.GetType(), info must be this runtime type or derived from it. Any public property
        /// added later must have a setter, or the loop fails on it.
        /// </summary>
        public void Clone(GaitScanInfo info)
        {
            PropertyInfo[] fields = this.GetType().GetProperties();
            foreach (PropertyInfo field in fields)
            {
                field.SetValue(this, field.GetValue(info, null), null);
            }
        }
        #endregion
        #region field initializatizer
        public string ScanId
        {
            get { return _scanId; }
            set { _scanId = value; }

        }
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }
        public string Doctor
        {
            get { return _doctor; }
            set { _doctor = value; }
        }
        public string Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
        public float Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        public string DoctorId
        {
            get { return _doctorId; }
            set { _doctorId = value; }
        }
        public string PatientId
        {
            get { return _patientId; }
            set { _patientId = value; }
        }
        public string Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }
        /// <summary>
        /// ScannedFrames is stored apart from ScannedRawData; no frame count here is derived from
        /// the length of any byte array.
        /// </summary>
        public int ScannedFrames
        {
            get { return _scannedFrames; }
            set { _scannedFrames = value; }
        }
        public int DeletionCode
        {
            get { return _deletionCode; }
            set { _deletionCode = value; }
        }
        public string Left
        {
            get { return _left; }
            set { _left = value; }
        }
        public string Right
        {
            get { return _right; }
            set { _right = value; }
        }
        public string Static
        {
            get { return _static; }
            set { _static = value; }
        }
        /// <summary>
        /// Postural reads and writes _portural, and PosturalCops reads and writes _porturalCops;
        /// those field names are what serialized data carries.
        /// </summary>
        public string Postural
        {
            get { return _portural; }
            set { _portural = value; }
        }
        public string PosturalCops
        {
            get { return _porturalCops; }
            set { _porturalCops = value; }
        }

        // Left - right - static/Postural
        public byte[] LeftScannedData
        {
            get { return _leftScannedData; }
            set { _leftScannedData = value; }
        }
        public byte[] RightScannedData
        {
            get { return _rightScannedData; }
            set { _rightScannedData = value; }
        }
        public byte[] StaticScannedData
        {
            get { return _staticScannedData; }
            set { _staticScannedData = value; }
        }
        public byte[] PosturalScannedData
        {
            get { return _posturalScannedData; }
            set { _posturalScannedData = value; }
        }
        /// <summary>
        /// ScannedRawData is backed by _scannedData, separate from the four per-part arrays;
        /// setting it never fills or clears them.
        /// </summary>
        public byte[] ScannedRawData
        {
            get { return _scannedData; }
            set { _scannedData = value; }
        }

        public int LeftScannedFrames
        {
            get { return _leftScannedFrames; }
            set { _leftScannedFrames = value; }
        }
        public int RightScannedFrames
        {
            get { return _rightScannedFrames; }
            set { _rightScannedFrames = value; }
        }
        public int StaticScannedFrames
        {
            get { return _staticScannedFrames; }
            set { _staticScannedFrames = value; }
        }

        /// <summary>
        /// ProtocolId is a single value beside the per-part protocol ids below, and the two kinds
        /// are stored independently.
        /// </summary>
        public int ProtocolId
        {
            get { return _protocolId; }
            set { _protocolId = value; }

        }

        /// <summary>
        /// Pain and callus text is kept per foot and may be null on one side only.
        /// </summary>
        public string LeftPain
        {
            get
            {
                return _leftPain;
            }

            set
            {
                _leftPain = value;
            }
        }

        public string RightPain
        {
            get
            {
                return _rightPain;
            }

            set
            {
                _rightPain = value;
            }
        }

        public string LeftCallus
        {
            get
            {
                return _leftCallus;
            }

            set
            {
                _leftCallus = value;
            }
        }

        public string RightCallus
        {
            get
            {
                return _rightCallus;
            }

            set
            {
                _rightCallus = value;
            }
        }

        /// <summary>
        /// Each part keeps its own protocol id, starting at 0 until set.
        /// </summary>
        public int LeftProtocolId
        {
            get { return _leftProtocolId; }
            set { _leftProtocolId = value; }
        }

        public int RightProtocolId
        {
            get
            {
                return _rightProtocolId;
            }

            set
            {
                _rightProtocolId = value;
            }
        }

        public int StaticProtocolId
        {
            get
            {
                return _staticProtocolId;
            }

            set
            {
                _staticProtocolId = value;
            }
        }

        public int PosturalProtocolId
        {
            get
            {
                return _posturalProtocolId;
            }

            set
            {
                _posturalProtocolId = value;
            }
        }

        /// <summary>
        /// Size strings per system are independent of each other and of ShoeSizeGender.
        /// </summary>
        public string USSizes
        {
            get
            {
                return _usSizes;
            }

            set
            {
                _usSizes = value;
            }
        }

        public string EURSizes
        {
            get
            {
                return _eurSizes;
            }

            set
            {
                _eurSizes = value;
            }
        }

        public string UKSizes
        {
            get
            {
                return _ukSizes;
            }

            set
            {
                _ukSizes = value;
            }
        }

        public string AUSSizes
        {
            get
            {
                return _ausSizes;
            }

            set
            {
                _ausSizes = value;
            }
        }

        public string ShoeSizeGender
        {
            get
            {
                return _shoeSizeGender;
            }

            set
            {
                _shoeSizeGender = value;
            }
        }
        /// <summary>
        /// Starts false; nothing in this class sets it, so it reflects only what a caller assigned
        /// or Clone copied.
        /// </summary>
        public bool IsReportUpgraded
        {
            get { return _isReportUpgraded; }
            set { _isReportUpgraded = value; }
        }

        #endregion
    }
}
