/*
 * Holds one patient's record as get/set properties over private fields, with no checks or
 * conversions in any accessor. Patient and PatientDAC both derive from it and pass data to each
 * other through Clone, which copies every public property by reflection. PatientDAC's constructor
 * takes a snapshot of a Patient, and Patient.Load copies the loaded values back. Until a caller or
 * SelectOne sets them, strings are null, numbers zero and dates DateTime.MinValue.
 */
using System;

namespace GSImportController.Model
{
    public class PatientInfo
    {
        private string _patientId;
        private string _doctorId;
        private string _salutation;
        private string _firstname;
        private string _fullName;
        private string _lastName;
        private string _note;
        private string _title;
        private string _gender;
        private string _line1;
        private string _line3;
        private string _line2;
        private string _email;
        private string _phone;
        private string _cell;
        private string _occupation;
        /// <summary>
        /// Kept as float; SelectOne narrows the database double into it.
        /// </summary>
        private float _weight;
        /// <summary>
        /// Held as int, but written as a SmallInt parameter and read with Convert.ToInt16, so
        /// stored values fit in -32768 to 32767.
        /// </summary>
        private int _shoeSizeId;
        /// <summary>
        /// DateTime is a value type that defaults to DateTime.MinValue. Callers should set DOB
        /// before InsertOne or UpdateOne, since both send it.
        /// </summary>
        private DateTime _dob;
        private DateTime _createdDate;
        private string _city;
        private string _StateOrProvince;
        private string _country;
        private string _postalCode;
        private string _fax;
        private string _USSizes;
        private string _EURSizes;
        private string _UKSizes;
        private string _AUSSizes;
        private string _ShoeSizeGender;
        /// <summary>
        /// Written to the database only by UpdateLastScannedDate, and read back by SelectOne only
        /// when the column is not NULL.
        /// </summary>
        private DateTime _lastScannedDate;
        private string _insurance;

        /// <summary>
        /// Leaves every field at its default: null strings, zero numbers, DateTime.MinValue dates.
        /// </summary>
        public PatientInfo() { }

        /// <summary>
        /// Delegates to Clone. info must not be null, because GetValue on a null target throws
        /// TargetException for these instance properties.
        /// </summary>
        public PatientInfo(PatientInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// The copy is shallow but independent in effect. Strings are immutable and the other
        /// fields are value types, so later changes to either object never show in the other.
        /// </summary>
        public void Clone(PatientInfo info)
        {
            // Properties come from the runtime type of this, not of info. info must therefore have
            // every public property of that type, and every such property needs a public setter or
            // SetValue fails.
            System.Reflection.PropertyInfo[] infos = this.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo p in infos)
            {
                // Each target property is overwritten, nulls included. For example, info with
                // Weight 70 and City null leaves this with Weight 70 and City null, whatever this
                // held before.
                p.SetValue(this, p.GetValue(info, null), null);
            }
        }

        /// <summary>
        /// Key for UpdateOne, UpdateLastScannedDate, DeleteOne and SelectOne. InsertOne returns the
        /// new id without storing it here, so a caller must set it before those calls.
        /// </summary>
        public string PatientId
        {
            get { return _patientId; }
            set { _patientId = value; }
        }

        /// <summary>
        /// Sent by InsertOne and used as the sole parameter of SelectAll; UpdateOne does not send
        /// it.
        /// </summary>
        public string DoctorId
        {
            get { return _doctorId; }
            set { _doctorId = value; }
        }

        public string Salutation
        {
            get { return _salutation; }
            set { _salutation = value; }
        }

        public string FirstName
        {
            get { return _firstname; }
            set { _firstname = value; }
        }

        /// <summary>
        /// Filled only from SelectOne's result column; no insert or update sends it.
        /// </summary>
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }


        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        
        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        
        public string Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
        
        public string Line1
        {
            get { return _line1; }
            set { _line1 = value; }
        }
        
        public string Line3
        {
            get { return _line3; }
            set { _line3 = value; }
        }
        
        public string Line2
        {
            get { return _line2; }
            set { _line2 = value; }
        }
        
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }
        
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        
        public string Cell
        {
            get { return _cell; }
            set { _cell = value; }
        }
        
        public string Occupation
        {
            get { return _occupation; }
            set { _occupation = value; }
        }
        
        public float Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        /// <summary>
        /// Stays unchanged by SelectOne when the database column is NULL.
        /// </summary>
        public int ShoeSizeId
        {
            get { return _shoeSizeId; }
            set { _shoeSizeId = value; }
        }
        
        public DateTime DOB
        {
            get { return _dob; }
            set { _dob = value; }
        }
        
        /// <summary>
        /// Sent only by InsertOne; SelectOne leaves it unchanged when the column is NULL.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }
        
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }
        
        public string StateOrProvince
        {
            get { return _StateOrProvince; }
            set { _StateOrProvince = value; }
        }
        
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }
        
        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }
        
        public string Fax
        {
            get { return _fax; }
            set { _fax = value; }
        }

        public string USSizes
        {
            get { return _USSizes; }
            set { _USSizes = value; }
        }

        public string EURSizes
        {
            get { return _EURSizes; }
            set { _EURSizes = value; }
        }

        public string UKSizes
        {
            get { return _UKSizes; }
            set { _UKSizes = value; }
        }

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

        /// <summary>
        /// return the last scanned date.
        /// </summary>
        public DateTime LastScannedDate
        {
            get { return _lastScannedDate; }
            set { _lastScannedDate = value; }
        }
         
        public string Insurance
        {
            get { return _insurance; }
            set { _insurance = value; }
        }
    }

}
