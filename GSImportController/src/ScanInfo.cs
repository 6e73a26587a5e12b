using System;
using System.Linq;
using System.Reflection;

namespace GSImportController.Model
{
    /// <summary>
    /// Plain data holder for one scan row and the patient values shown with it.
    /// </summary>
    public class ScanInfo
    {
        private string _scanId;
        private string _fullName;
        private string _doctor;
        private string _gender;
        private float _weight;
        private string _DoctorId;
        private string _patientId;
        private DateTime _createdOn;
        private string _typeDescription;
        private string _clinic;
        private int _typeId;
        private int _shoeSizeId;
        private DateTime _registeredOn;
        private string _USSizes;
        private string _EURSizes;
        private string _UKSizes;
        private string _AUSSizes;
        private string _ShoeSizeGender;
        private string _reviewComments;
        /// <summary>
        /// This and the two fields below are plain ints. What each value means is not defined in
        /// this class.
        /// </summary>
        private int _reviewCommentFlag;
        private int _isKeepReviewState;
        /// <summary>
        /// Named as a mask, so callers may treat it as bit flags, but this class does not read or
        /// check it.
        /// </summary>
        private int _existingScansMask;

        public ScanInfo() { }

        public ScanInfo(ScanInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Reflection copy of the public properties only. Doctor and Gender are protected, so
        /// GetProperties skips them and they are not copied.
        /// </summary>
        public void Clone(ScanInfo info)
        {
            // Properties come from the runtime type of this object. If this is a subclass with
            // extra public properties and info is a plain ScanInfo, GetValue throws.
            PropertyInfo[] infos = this.GetType().GetProperties();

            foreach (PropertyInfo p in infos)
            {
                p.SetValue(this, p.GetValue(info, null), null);
            }
        }

        public string ScanId
        {
            get { return _scanId; }
            set { _scanId = value; }
        }

        /// <summary>
        /// Get the patient name.
        /// </summary>
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        /// <summary>
        /// The scan's doctor. Derived from scan list in the upper level
        /// </summary>
        protected string Doctor
        {
            get { return _doctor; }
            set { _doctor = value; }
        }
        
        /// <summary>
        /// Protected like Doctor, so Clone does not copy it either.
        /// </summary>
        protected string Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }

        /// <summary>
        /// Get the weight of the patient that is scanned.
        /// </summary>
        public float Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        public string DoctorId
        {
            get { return _DoctorId; }
            set { _DoctorId = value; }
        }

        public string PatientId
        {
            get { return _patientId; }
            set { _patientId = value; }
        }

        public DateTime CreatedOn
        {
            get { return _createdOn; }
            set { _createdOn = value; }
        }

        public string TypeDescription
        {
            get { return _typeDescription; }
            set { _typeDescription = value; }
        }

        public string Clinic
        {
            get { return _clinic; }
            set { _clinic = value; }
        }


        public int TypeId
        {
            get { return _typeId; }
            set { _typeId = value; }
        }

        /// <summary>
        /// The ShoeSize for the current patient.
        /// </summary>
        public int ShoeSizeId
        {
            get { return _shoeSizeId; }
            set { _shoeSizeId = value; }
        }

        /// <summary>
        /// The date that the patient was registered on.
        /// </summary>
        public DateTime RegisteredOn
        {
            get { return _registeredOn; }
            set { _registeredOn = value; }
        }

        /// <summary>
        /// The ShoeSize for the current patient.
        /// </summary>
        public string USSizes
        {
            get { return _USSizes; }
            set { _USSizes = value; }
        }

        /// <summary>
        /// The ShoeSize for the current patient.
        /// </summary>
        public string EURSizes
        {
            get { return _EURSizes; }
            set { _EURSizes = value; }
        }

        /// <summary>
        /// The ShoeSize for the current patient.
        /// </summary>
        public string UKSizes
        {
            get { return _UKSizes; }
            set { _UKSizes = value; }
        }

        /// <summary>
        /// The ShoeSize for the current patient.
        /// </summary>
        public string AUSSizes
        {
            get { return _AUSSizes; }
            set { _AUSSizes = value; }
        }

        /// <summary>
        /// The ShoeSize for the current patient.
        /// </summary>
        public string ShoeSizeGender
        {
            get { return _ShoeSizeGender; }
            set { _ShoeSizeGender = value; }
        }

        /// <summary>
        /// The scan review comments.
        /// </summary>
        public string ReviewComments
        {
            get { return _reviewComments; }
            set { _reviewComments = value; }
        }

        /// <summary>
        /// The scan review comment flag.
        /// </summary>
        public int ReviewCommentFlag
        {
            get { return _reviewCommentFlag; }
            set { _reviewCommentFlag = value; }
        }

        /// <summary>
        /// IsKeepReviewState flag.
        /// </summary>
        public int IsKeepReviewState
        {
            get { return _isKeepReviewState; }
            set { _isKeepReviewState = value; }
        }
         /// <summary>
        /// Existing scans mask.
        /// </summary>
        public int ExistingScansMask
        {
            get { return _existingScansMask; }
            set { _existingScansMask = value; }
        }
    }
}
