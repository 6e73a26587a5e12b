/*
 * Carries one version record's fields, plus the connection string used to reach it, as read-write
 * properties that Version and VersionDAC inherit. Copying goes through Clone, which reflects over
 * the public properties of this object's runtime type and sets each one from info. That is how a
 * Version passed to VersionDAC arrives with every value, ConnectionString included.
 */
using System;
namespace TCSInstaller
{
    [Serializable]
    public class VersionInfo
    {
        #region Instance Variables
        private string _VersionId;
        private string _Version;
        private string _FileName;
        private string _Type;
        private string _SecurityCode;
        private string _ConnectionString;
        private string _ComputerName;
        private string _ComputerUser;
        private DateTime _CreatedDate;
        /// <summary>
        /// Both DateTime fields hold DateTime.MinValue until set.
        /// </summary>
        private DateTime _ActivedOn;
        #endregion

        #region Constructors

        public VersionInfo()
        {
        }

        public VersionInfo(VersionInfo info)
        {
            this.Clone(info);
        }

        #endregion

        #region Method
        public void Clone(VersionInfo info)
        {
            // Each value is assigned as is; strings are immutable and DateTime is a value type, so
            // later changes to info do not show up here.
            foreach (var prop in GetType().GetProperties())
                prop.SetValue(this, prop.GetValue(info, null), null);
        }
        #endregion

        #region Public Field

        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }


        public string VersionId
        {
            get { return this._VersionId; }
            set { this._VersionId = value; }
        }

        public string Version
        {
            get { return this._Version; }
            set { this._Version = value; }
        }

        public string FileName
        {
            get { return this._FileName; }
            set { this._FileName = value; }
        }

        public string SecurityCode
        {
            get { return this._SecurityCode; }
            set { this._SecurityCode = value; }
        }
  
        public DateTime ActivedOn
        {
            get { return this._ActivedOn; }
            set { this._ActivedOn = value; }
        }

        public DateTime CreatedDate
        {
            get { return this._CreatedDate; }
            set { this._CreatedDate = value; }
        }
        public string Type
        {
            get { return this._Type; }
            set { this._Type = value; }
        }

        public string ComputerName
        {
            get { return this._ComputerName; }
            set { this._ComputerName = value; }
        }

        public string ComputerUser
        {
            get { return this._ComputerUser; }
            set { this._ComputerUser = value; }
        }

        #endregion

    }
}
