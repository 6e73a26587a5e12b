/*
 * Describes a version record as a serializable base class: identifiers, version and file name,
 * computer name and user, severity, security code, dates and a file count. Its constructors and
 * Clone are protected, so only derived types can create or copy instances. Several properties have
 * protected getters, so code outside the class and its derived types can set those values but
 * cannot read them back.
 */
using System;

namespace Model
{
    [Serializable()]
    public class VersionInfo
    {

        #region Variables

        private string _versionId;
        private string _version;
        private string _fileName;
        private string _type;
        private string _computerName;
        private string _computerUser;
        private string _severity;
        private string _securityCode;
        /// <summary>
        /// Both dates are DateTime.MinValue and _filesCount is 0 until set.
        /// </summary>
        private DateTime _createdDate;
        private DateTime _activedOn;
        private int _filesCount;
        #endregion

        #region Inherited Interface functions

        /// <summary>
        /// Protected, so this type cannot be constructed directly; a derived type must call this or
        /// the copy constructor.
        /// </summary>
        protected VersionInfo() { }

        protected VersionInfo(VersionInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Walks the public properties of the runtime type, which is the derived type, so its own
        /// public properties are copied as well; info should therefore be that same derived type.
        /// Protected getters are still read here through reflection.
        /// </summary>
        protected void Clone(VersionInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getting/Setting VersionId
        /// </summary>
        public string VersionId
        {
            get { return _versionId; }
            set { _versionId = value; }
        }
        /// <summary>
        /// Getting/Setting Version
        /// </summary>
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
        /// <summary>
        /// Getting/Setting FileName
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        /// <summary>
        /// Getting/Setting ActivedOn
        /// </summary>
        public DateTime ActivedOn
        {
            // The protected getter limits reading to this class and derived types, while any
            // caller can still assign the value.
            protected get { return _activedOn; }
            set { _activedOn = value; }
        }
        /// <summary>
        /// Getting/Setting CreatedDate
        /// </summary>
        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }
        /// <summary>
        /// Getting/Setting Type
        /// </summary>
        public string Type
        {
            protected get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Getting/Setting ComputerName
        /// </summary>
        public string ComputerName
        {
            protected get { return _computerName; }
            set { _computerName = value; }
        }

        /// <summary>
        /// Getting/Setting ComputerUser
        /// </summary>
        public string ComputerUser
        {
            protected get { return _computerUser; }
            set { _computerUser = value; }
        }
        /// <summary>
        /// Getting/Setting Severity
        /// </summary>
        public string Severity
        {
            // Like Type, ComputerName and ComputerUser, Severity can be read only inside this
            // class hierarchy.
            protected get
            {
                return _severity;
            }
            set
            {
                _severity = value;
            }
        }
        /// <summary>
        /// Getting/Setting SecurityCode
        /// </summary>
        public string SecurityCode
        {
            get { return _securityCode; }
            set { _securityCode = value; }
        }
        /// <summary>
        /// Getting/Setting FilesCount
        /// </summary>
        public int FilesCount
        {
            // An int stored as given; it is not counted from FileName or any other field.
            get { return _filesCount; }
            set { _filesCount = value; }
        }
        #endregion
    }
}
