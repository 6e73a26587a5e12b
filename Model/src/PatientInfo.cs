/*
 * Declares the option enums shared across the model and a serializable patient record made only of
 * stored values with no logic between them. Every field is read and written through a matching
 * public property, and no property is computed from another, so name, address, size and date
 * values can disagree unless callers keep them in step. The copy constructor and Clone copy a
 * patient by walking the public properties of the runtime type. A new record starts with null
 * strings, zero numbers and DateTime.MinValue dates.
 */
using System;

namespace Model
{
    /// <summary>
    /// Enums with no explicit values number their members from 0 in declaration order, so
    /// reordering or inserting a member changes the number behind every later member, including any
    /// numbers already stored or compared elsewhere.
    /// </summary>
    public enum WeightUnit { Kg, Lbs }
    public enum ShoeSizeUnit { Aus, Euro, UK, US }
    public enum LengthUnit { Cm, Inch }
    /// <summary>
    /// NONE is declared last, so it is 6, not 0; default(ActiveScanType) and an unset field of this
    /// type hold GaitScan, not NONE.
    /// </summary>
    public enum ActiveScanType { GaitScan, Flatbed, Laser3D, Connect, Medico, Chad, NONE }
    /// <summary>
    /// The values are set explicitly and 1 has no name, so casting the integer 1 to StaticRotation
    /// gives a value that equals neither member; default(StaticRotation) is Rotate0.
    /// </summary>
    public enum StaticRotation { Rotate0 = 0, Rotate180 = 2 }
    /// <summary>
    /// The leading underscores are needed because a C# identifier cannot begin with a digit; the
    /// implicit values run 0 to 3 with Actual as the default.
    /// </summary>
    public enum ArchitechDefaultView { Actual, _2DTopgraphical, _3DTopgraphical, _3DPointCloud }
    public enum MarksLocation { Up, Down }
    public enum PatientSortMode { LastName, FirstName, CreatedDate }
    public enum PatientInfoOption { LastNameInitials, LastNameFistName, LastNameDot, FirstNameLastName }
    public enum ScanMode { One, Three, Five }
    /// <summary>
    /// Unknown is the last member (7), and the default value is Disconnected (0), so an unset
    /// ScannerState reads as Disconnected rather than Unknown.
    /// </summary>
    public enum ScannerState { Disconnected, Connecting, Initializing, Scanning, Ready, PingRequired, JustPinged, Unknown }

    /// <summary>
    /// Serialization through this attribute records the private fields, so renaming or retyping a
    /// field changes the serialized form even when the property it backs stays the same.
    /// </summary>
    [Serializable()]
    public class PatientInfo
    {

        #region Variables

        /// <summary>
        /// Each string field starts as null until its property is set, and nothing here trims,
        /// validates or fills in a default.
        /// </summary>
        private string _PatientId;
        private string _DoctorId;
        private string _FullName;
        private string _FirstName;
        private string _LastName;
        private string _Note;
        private string _Title;
        private string _Gender;
        private string _Line1;
        private string _Line2;
        private string _Line3;
        private string _City;
        private string _PostalCode;
        private string _StateOrProvince;
        private string _Country;
        private string _Occupation;
        private string _Phone;
        private string _Cell;
        private string _Fax;
        private string _Email;
        private string _Salutation;
        /// <summary>
        /// The four regional size strings and ShoeSizeGender are stored separately from ShoeSizeId;
        /// setting one does not update the others.
        /// </summary>
        private string _USSizes;
        private string _EURSizes;
        private string _UKSizes;
        private string _AUSSizes;
        private string _ShoeSizeGender;
        private string _Insurance;
        private int _ShoeSizeId;
        /// <summary>
        /// Weight is stored as a bare float with no unit attached; WeightUnit above is a separate
        /// value that this class does not hold.
        /// </summary>
        private float _Weight;
        /// <summary>
        /// These DateTime fields are DateTime.MinValue until set, so an unset date of birth or scan
        /// date cannot be told apart from that value by this class alone.
        /// </summary>
        private DateTime _DOB;
        private DateTime _CreatedDate;
        private DateTime _LastScannedDate;

        #endregion

        #region Interface functions

        /// <summary>
        /// Leaves every field at its default: strings null, ShoeSizeId and Weight 0, and all three
        /// dates DateTime.MinValue.
        /// </summary>
        public PatientInfo() { }

        /// <summary>
        /// Builds an independent record by delegating to Clone, so it copies exactly what Clone
        /// copies.
        /// </summary>
        public PatientInfo(PatientInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Overwrites every public property of this object with the value read from info, replacing
        /// any value already set. Properties are taken from this object's runtime type, so info
        /// should be that same type. Adding a public property with no setter would make SetValue
        /// throw here, and every new public property is copied automatically.
        /// </summary>
        public void Clone(PatientInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                // Strings and DateTime values are assigned directly; the strings are immutable, so
                // the two records do not affect each other after copying.
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        } 

        #endregion

        #region Properties

        /// <summary>
        /// Getting/Setting PatientId
        /// </summary>
        public string PatientId
        {
            get { return _PatientId; }
            set { _PatientId = value; }
        }
        /// <summary>
        /// Getting/Setting DoctorId
        /// </summary>
        public string DoctorId
        {
            get { return _DoctorId; }
            set { _DoctorId = value; }
        }
        /// <summary>
        /// Getting/Setting Salutation
        /// </summary>
        public string Salutation
        {
            get { return _Salutation; }
            set { _Salutation = value; }
        }
        /// <summary>
        /// Getting/Setting FirstName
        /// </summary>
        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }
        /// <summary>
        /// Getting/Setting FullName
        /// </summary>
        public string FullName
        {
            // FullName is stored on its own and is not built from FirstName and LastName, so
            // changing either name leaves FullName unchanged.
            get { return _FullName; }
            set { _FullName = value; }
        }
        
        /// <summary>
        /// Getting/Setting LastName
        /// </summary>
        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }
        /// <summary>
        /// Getting/Setting Note
        /// </summary>
        public string Note
        {
            get { return _Note; }
            set { _Note = value; }
        }
        /// <summary>
        /// Getting/Setting Title
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        /// <summary>
        /// Getting/Setting Gender
        /// </summary>
        public string Gender
        {
            get { return _Gender; }
            set { _Gender = value; }
        }
        /// <summary>
        /// Getting/Setting Line1
        /// </summary>
        public string Line1
        {
            get { return _Line1; }
            set { _Line1 = value; }
        }
        /// <summary>
        /// Getting/Setting Line3
        /// </summary>
        public string Line3
        {
            get { return _Line3; }
            set { _Line3 = value; }
        }
        /// <summary>
        /// Getting/Setting Line2
        /// </summary>
        public string Line2
        {
            get { return _Line2; }
            set { _Line2 = value; }
        }
        /// <summary>
        /// Getting/Setting Email
        /// </summary>
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        /// <summary>
        /// Getting/Setting Phone
        /// </summary>
        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; }
        }
        /// <summary>
        /// Getting/Setting Cell
        /// </summary>
        public string Cell
        {
            get { return _Cell; }
            set { _Cell = value; }
        }
        /// <summary>
        /// Getting/Setting Occupation
        /// </summary>
        public string Occupation
        {
            get { return _Occupation; }
            set { _Occupation = value; }
        }
        /// <summary>
        /// Getting/Setting Weight
        /// </summary>
        public float Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }
        /// <summary>
        /// Getting/Setting ShoeSizeId
        /// </summary>
        public int ShoeSizeId
        {
            get { return _ShoeSizeId; }
            set { _ShoeSizeId = value; }
        }
        /// <summary>
        /// Getting/Setting DOB
        /// </summary>
        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }
        /// <summary>
        /// Getting/Setting CreatedDate
        /// </summary>
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }
        /// <summary>
        /// Getting/Setting City
        /// </summary>
        public string City
        {
            get { return _City; }
            set { _City = value; }
        }
        /// <summary>
        /// Getting/Setting StateOrProvince
        /// </summary>
        public string StateOrProvince
        {
            get { return _StateOrProvince; }
            set { _StateOrProvince = value; }
        }
        /// <summary>
        /// Getting/Setting Country
        /// </summary>
        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }
        /// <summary>
        /// Getting/Setting PostalCode
        /// </summary>
        public string PostalCode
        {
            get { return _PostalCode; }
            set { _PostalCode = value; }
        }
        /// <summary>
        /// Getting/Setting Fax
        /// </summary>
        public string Fax
        {
            get { return _Fax; }
            set { _Fax = value; }
        }
        /// <summary>
        /// Getting/Setting USSizes
        /// </summary>
        public string USSizes
        {
            get { return _USSizes; }
            set { _USSizes = value; }
        }
        /// <summary>
        /// Getting/Setting EURSizes
        /// </summary>
        public string EURSizes
        {
            get { return _EURSizes; }
            set { _EURSizes = value; }
        }
        /// <summary>
        /// Getting/Setting UKSizes
        /// </summary>
        public string UKSizes
        {
            get { return _UKSizes; }
            set { _UKSizes = value; }
        }
        /// <summary>
        /// Getting/Setting AUSSizes
        /// </summary>
        public string AUSSizes
        {
            get { return _AUSSizes; }
            set { _AUSSizes = value; }
        }
        public string ShoeSizeGender
        {
            get { return _ShoeSizeGender; }
            set { _ShoeSizeGender = value; }
        }
        public DateTime LastScannedDate
        {
            get { return _LastScannedDate; }
            set { _LastScannedDate = value; }
        }
        public string Insurance
        {
            get { return _Insurance; }
            set { _Insurance = value; }
        }

        #endregion
    }
}
