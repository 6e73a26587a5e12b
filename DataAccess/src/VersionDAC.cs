/*
 * Records version entries through stored procedures, using the inherited VersionInfo properties as
 * parameter values. InsertOne builds a typed FbParameter array and hands it to HelperDAC.
 * SelectAll returns all rows as a DataSet.
 */
using FirebirdSql.Data.FirebirdClient;
using System.Data;
using System.Runtime;

namespace DataAccess
{
    public class VersionDAC : Model.VersionInfo
    {
        public VersionDAC() : base()
        {
        }

        public VersionDAC(Model.VersionInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// Each call inserts a new row under a fresh GUID string of 36 characters, sent in a
        /// Char(38) parameter, so repeated calls never reuse an id; returns HelperDAC's integer
        /// result.
        /// </summary>
        public int InsertOne()
        {
            FbParameter[] commandParameters = new FbParameter[8];

            commandParameters[0] = new FbParameter("@ID", FbDbType.Char, 38);
            commandParameters[0].Value = System.Guid.NewGuid().ToString();

            commandParameters[1] = new FbParameter("@VERSION", FbDbType.VarChar, 50);
            commandParameters[1].Value = this.Version;

            commandParameters[2] = new FbParameter("@FILENAME", FbDbType.VarChar, 50);
            commandParameters[2].Value = this.FileName;

            commandParameters[3] = new FbParameter("@ACTIVEDON", FbDbType.TimeStamp);
            // ActivedOn is sent as a Firebird timestamp.
            commandParameters[3].Value = this.ActivedOn;

            commandParameters[4] = new FbParameter("@TYPE", FbDbType.VarChar, 32);
            commandParameters[4].Value = this.Type;

            commandParameters[5] = new FbParameter("@USERNAME", FbDbType.VarChar, 50);
            commandParameters[5].Value = this.ComputerUser;

            commandParameters[6] = new FbParameter("@COMPUTERNAME", FbDbType.VarChar, 50);
            commandParameters[6].Value = this.ComputerName;

            commandParameters[7] = new FbParameter("@SEVERITY", FbDbType.Char, 1);
            // Severity is sent as a single character.
            commandParameters[7].Value = this.Severity;

            return HelperDAC.ExecSPNonQueryWithParameters("spVersionInsertOne", commandParameters, true);
        }

        public int UpdateOne()
        {
            return 0;
        }

        public int DeleteOne()
        {
            return 0;
        }

        public DataSet SelectOne()
        {
            return null;
        }

        public DataSet SelectAll()
        {
            // Passes null instead of a parameter array because this procedure takes no arguments.
            return HelperDAC.ExecSPWithParameters("spVersionSelectAll", null, true);
        }
    }
}
