/*
 * Holds one flatbed scan record as plain state. It carries patient and doctor identifiers and an
 * overall image, plus left and right images with their format and id strings. It also carries
 * landmark text, pain and callus text, shoe-size lists in several systems and detected sizes. Each
 * public property reads and writes one private field with no validation or side effect, so the
 * object holds exactly what its callers last assigned. The copy constructor hands off to Clone,
 * which copies every public property by reflection, and the type is serializable so its fields can
 * travel as one snapshot.
 */
using System;
using System.Reflection;

namespace Model
{
    /// <summary>
    /// Serialization under this attribute works on the private fields, not the properties, so
    /// renaming or retyping a field changes the serialized shape even when its public property
    /// stays the same.
    /// </summary>
    [Serializable]
    public class FlatbedInfo
    {
        /// <summary>
        /// Every string field starts as null rather than empty, so code reading an unset property
        /// gets null and must allow for it.
        /// </summary>
        private string _ScanId = null;
        private string _DoctorId = null;
        private string _PatientId = null;
        private string _Direction = null;
        private string _FullName = null;
        private string _Doctor = null;
        private string _Gender = null;
        private string _Format = null;
        private string _LeftImageFormat = null;
        private string _RightImageFormat = null;
        private string _ImageId = null;
        private string _LeftImageId = null;
        private string _RightImageId = null;
        private string _LeftLandMarks = null;
        private string _RightLandMarks = null;
        private string _LeftModifiedLandMarks = null;
        private string _RightModifiedLandMarks = null;
        private string _LeftPain = null;
        private string _RightPain = null;
        private string _LeftCallus = null;
        private string _RightCallus = null;
        private string _USSizes = null;
        private string _EURSizes = null;
        private string _UKSizes = null;
        private string _AUSSizes = null;
        private string _ShoeSizeGender = null;
        private string _DetectedUSSize = null;
        private string _DetectedUKSize = null;
        private string _DetectedEuroSize = null;
        private string _DetectedAusSize = null;
        private string _DetectedFootWidthType = null;
        /// <summary>
        /// The three image buffers also start null; their properties hand out and accept the array
        /// reference itself, so bytes changed through one holder show up in every object sharing
        /// that array.
        /// </summary>
        byte[] _Image = null;
        byte[] _LeftImage = null;
        byte[] _RightImage = null;
        /// <summary>
        /// Weight defaults to 0 and is never checked, so 0 cannot be told apart from a weight that
        /// was never set.
        /// </summary>
        float _Weight = 0;
        /// <summary>
        /// Both dates are left unassigned and so hold DateTime.MinValue until a caller sets them.
        /// </summary>
        private DateTime _CreatedDate;
        private DateTime _LastLandMarksModifiedDate;

        #region constructors

        public FlatbedInfo()
        {

        }
        /// <summary>
        /// Copy constructor: the new object starts at default values and then takes every public
        /// property of info through Clone, so info must not be null.
        /// </summary>
        public FlatbedInfo(FlatbedInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Reads each public property of info and writes it to this through the setter, so every
        /// field exposed by a public property is carried over, while a field without one would stay
        /// at its default. Strings, dates and Weight end up equal, but the byte arrays are shared,
        /// not duplicated. As a result, Image, LeftImage and RightImage of both objects point to
        /// the same buffers. The property list comes from this.GetType(), so info must be that
        /// runtime type or derived from it, and every public property needs a setter.
        /// </summary>
        public void Clone(FlatbedInfo info)
        {
            PropertyInfo[] fields = this.GetType().GetProperties();
            foreach (PropertyInfo field in fields)
            {
                // Passing null as the index only suits non-indexed properties; an indexer added to
                // this class would make this call throw.
                field.SetValue(this, field.GetValue(info, null), null);
            }
        }
        #endregion

        #region data initializatizer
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
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }
        public string Format
        {
            get { return _Format; }
            set { _Format = value; }
        }
        public string LeftImageFormat
        {
            get { return _LeftImageFormat; }
            set { _LeftImageFormat = value; }
        }
        public string RightImageFormat
        {
            get { return _RightImageFormat; }
            set { _RightImageFormat = value; }
        }
        /// <summary>
        /// Image, Format and ImageId sit beside the left and right sets; nothing here ties a format
        /// or id string to the bytes next to it, so callers keep them consistent.
        /// </summary>
        public byte[] Image
        {
            get { return _Image; }
            set { _Image = value; }

        }
        public byte[] LeftImage
        {
            get { return _LeftImage; }
            set { _LeftImage = value; }

        }
        public byte[] RightImage
        {
            get { return _RightImage; }
            set { _RightImage = value; }
        }

        public string ImageId
        {
            get { return _ImageId; }
            set { _ImageId = value; }

        }
        public string LeftImageId
        {
            get { return _LeftImageId; }
            set { _LeftImageId = value; }

        }
        public string RightImageId
        {
            get { return _RightImageId; }
            set { _RightImageId = value; }
        }

        /// <summary>
        /// Landmark strings are stored as given; the class does not parse them or impose any
        /// format.
        /// </summary>
        public string LeftLandMarks
        {
            get
            {
                return _LeftLandMarks;
            }

            set
            {
                _LeftLandMarks = value;
            }
        }

        public string RightLandMarks
        {
            get
            {
                return _RightLandMarks;
            }

            set
            {
                _RightLandMarks = value;
            }
        }

        /// <summary>
        /// Modified landmarks are held beside the originals rather than replacing them, and these
        /// setters do not touch LastLandMarksModifiedDate, which the caller must set.
        /// </summary>
        public string LeftModifiedLandMarks
        {
            get
            {
                return _LeftModifiedLandMarks;
            }

            set
            {
                _LeftModifiedLandMarks = value;
            }
        }

        public string RightModifiedLandMarks
        {
            get
            {
                return _RightModifiedLandMarks;
            }

            set
            {
                _RightModifiedLandMarks = value;
            }
        }

        public DateTime LastLandMarksModifiedDate
        {
            get
            {
                return _LastLandMarksModifiedDate;
            }

            set
            {
                _LastLandMarksModifiedDate = value;
            }
        }

        /// <summary>
        /// Pain and callus text per foot are separate fields, so one side can be set while the
        /// other stays null.
        /// </summary>
        public string LeftPain
        {
            get
            {
                return _LeftPain;
            }

            set
            {
                _LeftPain = value;
            }
        }

        public string RightPain
        {
            get
            {
                return _RightPain;
            }

            set
            {
                _RightPain = value;
            }
        }

        public string LeftCallus
        {
            get
            {
                return _LeftCallus;
            }

            set
            {
                _LeftCallus = value;
            }
        }

        public string RightCallus
        {
            get
            {
                return _RightCallus;
            }

            set
            {
                _RightCallus = value;
            }
        }

        /// <summary>
        /// The size-list string for each system is independent; setting one neither fills nor
        /// checks the others.
        /// </summary>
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

        /// <summary>
        /// ShoeSizeGender is its own value and is not derived from Gender.
        /// </summary>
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
        /// Detected sizes are stored apart from the size lists above, and nothing here checks that
        /// a detected size appears in its list.
        /// </summary>
        public string DetectedUSSize
        {
            get
            {
                return _DetectedUSSize;
            }

            set
            {
                _DetectedUSSize = value;
            }
        }

        public string DetectedUKSize
        {
            get
            {
                return _DetectedUKSize;
            }

            set
            {
                _DetectedUKSize = value;
            }
        }

        public string DetectedEuroSize
        {
            get
            {
                return _DetectedEuroSize;
            }

            set
            {
                _DetectedEuroSize = value;
            }
        }

        public string DetectedAusSize
        {
            get
            {
                return _DetectedAusSize;
            }

            set
            {
                _DetectedAusSize = value;
            }
        }

        public string DetectedFootWidthType
        {
            get
            {
                return _DetectedFootWidthType;
            }

            set
            {
                _DetectedFootWidthType = value;
            }
        }

        #endregion

    }
}
