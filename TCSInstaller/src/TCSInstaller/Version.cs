/*
 * Wraps version records and version-string helpers. Each instance method copies this object into a
 * new VersionDAC and forwards the SQLExpressInstall that supplies the database name. The static
 * helpers parse strings with System.Version to compare versions, pick the highest one, or step the
 * last part by one.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace TCSInstaller
{
    public class Version : VersionInfo
    {
        #region Constructors

        public Version()
        {
        }

        public Version(VersionInfo info)
        {
            this.Clone(info);
        }

        #endregion

        #region Public Method
		public bool Add(SQLExpressInstall objInstall , out string message)
        {
            VersionDAC dac = new VersionDAC(this);
            if (dac.InsertOne(objInstall, out message) > 0)
                return true;

            return false;
        }

        public bool Modify(SQLExpressInstall objInstall)
        {
            VersionDAC dac = new VersionDAC(this);
            if (dac.UpdateOne(objInstall) > 0)
                return true;

            return false;
        }

        public bool Remove(SQLExpressInstall objInstall)
        {
            VersionDAC dac = new VersionDAC(this);
            if (dac.DeleteOne(objInstall) > 0)
                return true;

            return false;
        }

        public DataSet Load(SQLExpressInstall objInstall)
        {
            VersionDAC dac = new VersionDAC(this);
            return dac.SelectOne(objInstall);
        }

        public DataSet LoadAll(SQLExpressInstall objInstall,out string message)
        {
            VersionDAC dac = new VersionDAC(this);
            return dac.SelectAll( objInstall,out message);
        }

        public static int CompareVersions(string strA, string strB)
        {
            if (string.IsNullOrEmpty(strA) || string.IsNullOrEmpty(strB))
                return 0;

            var verA = new System.Version(strA.Replace(",", "."));
            var verB = new System.Version(strB.Replace(",", "."));

            return verA.CompareTo(verB);
        }

        public static string GetLatestVersion(DataTable dt, string version)
        {
            string maxVersion = dt.Rows[0][version].ToString();
            foreach (DataRow dr in dt.Rows)
            {
                if (CompareVersions(maxVersion, dr[version].ToString()) < 0)
                    maxVersion = dr[version].ToString();
            }

            return maxVersion;
        }

        public static string BuildNewVersion(string oldVersion)
        {
            var ver = new System.Version(oldVersion);
            var newVer = new System.Version(ver.Major, ver.Minor,ver.Build, ver.Revision + 1);
            return newVer.ToString();
        }

        public static string BuildStarterVersion(string newVersion)
        {
            var ver = new System.Version(newVersion);
            var starterVer = new System.Version(ver.Major, ver.Minor, ver.Build, ver.Revision - 1);
            return starterVer.ToString();
        }
        #endregion
    }
}
