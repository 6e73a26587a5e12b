/*
 * Holds one scan listing record. It carries scan, doctor, patient and record ids, patient name,
 * gender and weight, a type id and description, clinic, a shoe size id and size strings, and
 * creation and registration times. It also carries review state and flags for which scan kinds are
 * present. Most properties read and write a named private field, the review and presence members
 * are auto-properties, and neither kind checks anything. The copy constructor uses Clone, which
 * copies every public property by reflection, so the auto-properties are copied too.
 */
using System;
using System.Reflection;

namespace Model
{
    /// <summary>
    /// Serialization goes by field, so the auto-properties are stored through their backing fields
    /// alongside the named ones.
    /// </summary>
    [Serializable]
    public class ScanInfo
    {
        private string _ScanId = null;
        private string _DoctorId = null;
        private string _PatientId = null;
        private string _Direction = null;
        private string _FullName = null;
        private string _Doctor = null;
        private string _Gender = null;
        /// <summary>
        /// Id is a separate string from ScanId, and nothing here derives one from the other.
        /// </summary>
        private string _Id = null;
        private string _TypeDescription = null;
        private string _Clinic = null;
        private string _USSizes = null;
        private string _EURSizes = null;
        private string _UKSizes = null;
        private string _AUSSizes = null;
        private string _ShoeSizeGender = null;

        /// <summary>
        /// TypeId and ShoeSizeId start at 0 and are stored apart from TypeDescription and the size
        /// strings, so an id and its text can disagree.
        /// </summary>
        private int _TypeId = 0;
        private int _ShoeSizeId = 0;

        private float _Weight = 0.0f;
        /// <summary>
        /// Both dates hold DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _CreatedOn;
        private DateTime _RegisteredOn;

        #region constructors

        public ScanInfo()
        {

        }

        public ScanInfo(ScanInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Copies each public property of info onto this through its setter, auto-properties
        /// included, so ReviewComments and the Has flags come along with the field-backed values.
        /// info must not be null and must be this runtime type or derived from it, since the
        /// property list comes from this.GetType(). Only strings, ints, a float, bools and
        /// DateTimes are copied, so the two objects share nothing mutable.
        /// </summary>
        public void Clone(ScanInfo info)
        {
            PropertyInfo[] fields = this.GetType().GetProperties();
            foreach (PropertyInfo field in fields)
            {
                field.SetValue(this, field.GetValue(info, null), null);
            }
        }
        #endregion


        #region data initializers

        public string ScanId
        {
            get { return _ScanId; }
            set { _ScanId = value; }

        }
        public string FullName
        {
            get { return _FullName; }
            set { _FullName = value; }
        }
        public string Doctor
        {
            get { return _Doctor; }
            set { _Doctor = value; }
        }
        public string Gender
        {
            get { return _Gender; }
            set { _Gender = value; }
        }
        public float Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }

        public string DoctorId
        {
            get { return _DoctorId; }
            set { _DoctorId = value; }
        }
        public string PatientId
        {
            get { return _PatientId; }
            set { _PatientId = value; }
        }
        public string Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }
        public DateTime CreatedOn
        {
            get { return _CreatedOn; }
            set { _CreatedOn = value; }
        }
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }

        }
        public string TypeDescription
        {
            get { return _TypeDescription; }
            set { _TypeDescription = value; }
        }
        public string Clinic
        {
            get { return _Clinic; }
            set { _Clinic = value; }
        }
        public int TypeId
        {
            get { return _TypeId; }
            set { _TypeId = value; }
        }

        public int ShoeSizeId
        {
            get { return _ShoeSizeId; }
            set { _ShoeSizeId = value; }
        }
        public DateTime RegisteredOn
        {
            get { return _RegisteredOn; }
            set { _RegisteredOn = value; }
        }

        public string USSizes
        {
            get
            {
                return _USSizes;
            }

            set
            {
                _USSizes = value;
            }
        }

        public string EURSizes
        {
            get
            {
                return _EURSizes;
            }

            set
            {
                _EURSizes = value;
            }
        }

        public string UKSizes
        {
            get
            {
                return _UKSizes;
            }

            set
            {
                _UKSizes = value;
            }
        }

        public string AUSSizes
        {
            get
            {
                return _AUSSizes;
            }

            set
            {
                _AUSSizes = value;
            }
        }

        public string ShoeSizeGender
        {
            get
            {
                return _ShoeSizeGender;
            }

            set
            {
                _ShoeSizeGender = value;
            }
        }

        /// <summary>
        /// ReviewComments starts null; ReviewCommentFlag and IsKeepReviewState are ints starting at
        /// 0, not bools, so any integer is accepted.
        /// </summary>
        public string ReviewComments
        {
            get;
            set;
        }
        public int ReviewCommentFlag
        {
            get;
            set;
        }

        public int IsKeepReviewState
        {
            get;
            set;
        }

        /// <summary>
        /// The presence flags start false and change only through callers or Clone; none is
        /// computed from the other data here.
        /// </summary>
        public bool HasArchitech
        {
            get;
            set;
        }
        public bool HasOldDynamic
        {
            get;
            set;
        }

        public bool HasDynamic
        {
            get;
            set;
        }
        public bool HasStatic
        {
            get;
            set;
        }
        /// <summary>
        /// HasPostural, like the other flags, is set independently of them.
        /// </summary>
        public bool HasPostural
        {
            get;
            set;
        }

        #endregion

    }
}
