/*
 * Maps VersionInfo properties onto version stored procedures, using the inherited
 * ConnectionString. Each procedure name is prefixed with the SQLExpressInstall's InstanceName, for
 * example TCS.dbo.spVersionInsertOne, so the call reaches that database whatever the connection's
 * default database is. HelperDAC runs the call and supplies the result and message.
 */
using System.Data;
using System.Data.SqlClient;

namespace TCSInstaller
{
    public class VersionDAC : VersionInfo
    {
        #region Constructors
        public VersionDAC() { }

        public VersionDAC(VersionInfo info) : base(info) { }

        #endregion

        #region Public method

        public int InsertOne(SQLExpressInstall objInstall, out string message)
        {
            SqlParameter[] parameters = new SqlParameter[6];
            parameters[0] = new SqlParameter("@Version", SqlDbType.NVarChar, 10);
            parameters[0].Value = Version;

            parameters[1] = new SqlParameter("@FileName", SqlDbType.NVarChar, 50);
            parameters[1].Value = FileName;

            parameters[2] = new SqlParameter("@ActivedOn", SqlDbType.DateTime);
            parameters[2].Value = ActivedOn;

            parameters[3] = new SqlParameter("@Type", SqlDbType.NVarChar, 32);
            parameters[3].Value = Type;

            parameters[4] = new SqlParameter("@UserName", SqlDbType.NVarChar, 50);
            parameters[4].Value = ComputerUser;

            parameters[5] = new SqlParameter("@ComputerName", SqlDbType.NVarChar, 50);
            parameters[5].Value = ComputerName;

            return HelperDAC.ExecSPNonQueryWithParameters(objInstall.InstanceName + ".dbo.spVersionInsertOne", parameters, ConnectionString, out message);
        }

        public int UpdateOne(SQLExpressInstall objInstall)
        {
            return 0;
        }

        public int DeleteOne(SQLExpressInstall objInstall)
        {
            return 0;
        }

        public DataSet SelectOne(SQLExpressInstall objInstall)
        {
            return null;
        }

        /// <summary>
        /// Takes no parameters and returns the procedure's DataSet as HelperDAC produces it.
        /// </summary>
        public DataSet SelectAll(SQLExpressInstall objInstall, out string message)
        {
            return HelperDAC.ExecSPWithParameters(objInstall.InstanceName + ".dbo.spVersionSelectAll", null, ConnectionString, out message); ;
        }
        #endregion
    }
}
