/*
 * Holds a serializable user account record: login names, password strings, contact and address
 * details, and account values such as AccessType, DeletionCode and CreatedDate. Every field sits
 * behind a plain public property, and no property checks, compares or derives another, so UserName
 * and NewUserName, or Password, RetypedPassword and NewPassword, are kept only as the caller sets
 * them. Objects are built empty, from a user name and password, or as a copy through
 * reflection-based Clone.
 */
using System;
using System.Drawing.Imaging;

namespace Model
{
    [Serializable()]
    public class UserInfo
    {

        #region Variables

        /// <summary>
        /// All string fields start as null; nothing in this class fills in defaults or checks
        /// formats.
        /// </summary>
        private string _UserId;
        private string _FullName;
        private string _UserName;
        private string _NewUserName;
        private string _Password;
        private string _RetypedPassword;
        private string _NewPassword;
        private string _Profession;
        private string _Gender;
        private string _StateOrProvince;
        private string _EmailAddress1;
        private string _EmailAddress2;
        private string _Cell;
        private string _Fax;
        private string _Salutation;
        private string _FirstName;
        private string _LastName;
        private string _Line1;
        private string _Line2;
        private string _Line3;
        private string _Country;
        private string _City;
        private string _PostalCode;
        private string _Phone1;
        private string _Phone2;
        private string _AccountNumber;
        private string _AccessType;
        private string _Clinic;
        private string _SerialNumber;
        private string _ActiveLanguage;
        /// <summary>
        /// A short defaulting to 0; the class gives no meaning to particular values and accepts any
        /// short.
        /// </summary>
        private short _DeletionCode;
        /// <summary>
        /// DateTime.MinValue until set, since the constructors do not assign it.
        /// </summary>
        private DateTime _CreatedDate;
        #endregion

        #region Interface functions
        /// <summary>
        /// Leaves all strings null, DeletionCode 0 and CreatedDate DateTime.MinValue.
        /// </summary>
        public UserInfo() { }

        /// <summary>
        /// Sets only the user name and password; every other field stays at its default. For
        /// example, new UserInfo("a", "b") has UserName "a", Password "b", UserId null and
        /// DeletionCode 0.
        /// </summary>
        public UserInfo(string username, string password)
        {
            _UserName = username;
            _Password = password;
        }

        /// <summary>
        /// Delegates to Clone, so the new object holds every public property value of info,
        /// password strings included.
        /// </summary>
        public UserInfo(UserInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Overwrites each public property with the value from info, using this object's runtime
        /// type, so info should be that same type. A public property added without a setter would
        /// make SetValue throw, and any new public property is copied without further changes here.
        /// </summary>
        public void Clone(UserInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                // Strings are immutable and the value types are copied by assignment, so later
                // changes to either user object do not show in the other.
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getting/Setting UserId
        /// </summary>
        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        /// <summary>
        /// Getting/Setting DeletionCode
        /// </summary>
        public short DeletionCode
        {
            // Stored as given; no setter logic ties DeletionCode to whether the record is active.
            get { return _DeletionCode; }
            set { _DeletionCode = value; }
        }
        /// <summary>
        /// Getting/Setting AccessType
        /// </summary>
        public string AccessType
        {
            get { return _AccessType; }
            set { _AccessType = value; }
        }
        /// <summary>
        /// Getting/Setting LastName
        /// </summary>
        public string LastName
        {
            get { return _LastName;}
            set { _LastName = value; }
        }
        /// <summary>
        /// Getting/Setting FullName
        /// </summary>
        public string FullName
        {
            // Stored separately; setting FirstName, LastName or Salutation does not rebuild
            // FullName.
            get { return _FullName; }
            set { _FullName = value; }
        }
        /// <summary>
        /// Getting/Setting AccountNumber
        /// </summary>
        public string AccountNumber
        {
            get { return _AccountNumber; }
            set { _AccountNumber = value; }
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
        /// Getting/Setting Salutation
        /// </summary>
        public string Salutation
        {
            get { return _Salutation; }
            set { _Salutation = value; }
        }
        /// <summary>
        /// Getting/Setting UserName
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// Getting/Setting NewUserName
        /// </summary>
        public string NewUserName
        {
            // Separate from UserName; setting it does not rename the user in this object, so a
            // caller must copy it across itself.
            get { return _NewUserName; }
            set { _NewUserName = value; }
        }
        /// <summary>
        /// Getting/Setting Password
        /// </summary>
        public string Password
        {
            get { return _Password; }
            // Stored as given; this class neither checks nor transforms it.
            set { _Password = value; }
        }
        /// <summary>
        /// Getting/Setting RetypedPassword
        /// </summary>
        public string RetypedPassword
        {
            get { return _RetypedPassword; }
            // Nothing in this class compares RetypedPassword with Password or NewPassword; any
            // match check must happen in the caller.
            set { _RetypedPassword = value; }
        }
        /// <summary>
        /// Getting/Setting NewPassword
        /// </summary>
        public string NewPassword
        {
            get { return _NewPassword; }
            set { _NewPassword = value; }
        }
        /// <summary>
        /// Getting/Setting Profession
        /// </summary>
        public string Profession
        {
            get { return _Profession; }
            set { _Profession = value; }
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
        /// Getting/Setting StateOrProvince
        /// </summary>
        public string StateOrProvince
        {
            get { return _StateOrProvince; }
            set { _StateOrProvince = value; }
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
        /// Getting/Setting Line2
        /// </summary>
        public string Line2
        {
            get { return _Line2; }
            set { _Line2 = value; }
        }
        /// <summary>
        /// Getting/Setting EmailAddress1
        /// </summary>
        public string EmailAddress1
        {
            // The two e-mail strings are independent and both optional as far as this class goes.
            get { return _EmailAddress1; }
            set { _EmailAddress1 = value; }
        }
        /// <summary>
        /// Getting/Setting EmailAddress2
        /// </summary>
        public string EmailAddress2
        {
            get { return _EmailAddress2; }
            set { _EmailAddress2 = value; }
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
        /// Getting/Setting City
        /// </summary>
        public string City
        {
            get { return _City; }
            set { _City = value; }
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
        /// Getting/Setting Line3
        /// </summary>
        public string Line3
        {
            get { return _Line3; }
            set { _Line3 = value; }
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
        /// Getting/Setting Country
        /// </summary>
        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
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
        /// Getting/Setting Phone1
        /// </summary>
        public string Phone1
        {
            get { return _Phone1; }
            set { _Phone1 = value; }
        }
        /// <summary>
        /// Getting/Setting Phone2
        /// </summary>
        public string Phone2
        {
            get { return _Phone2; }
            set { _Phone2 = value; }
        }
        /// <summary>
        /// Getting/Setting Clinic
        /// </summary>
        public string Clinic
        {
            get { return _Clinic; }
            set { _Clinic = value; }
        }
        /// <summary>
        /// Getting/Setting SerialNumber
        /// </summary>
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }
        /// <summary>
        /// Getting/Setting ActiveLanguage
        /// </summary>
        public string ActiveLanguage
        {
            get { return _ActiveLanguage; }
            set { _ActiveLanguage = value; }
        }


        #endregion
    }
}
