/*
 * Data-access layer for version records in a Firebird database. It reads field values inherited
 * from VersionInfo and passes them as typed parameters to stored procedures through HelperDAC.
 */
using System;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using ElveVan;

namespace BelleRoEx.Classes
{
    public class VersionDAC : VersionInfo
    {
        public VersionDAC(VersionInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// Always gives the row a new Guid as its Id, so any Id already on the object is ignored;
        /// the 36-character Guid string fits the 38-character column. Returns the affected row
        /// count HelperDAC reports.
        /// </summary>
        public int InsertOne()
        {
            FbParameter[] parms = new FbParameter[8];

            parms[0] = new FbParameter("@ID", FbDbType.Char, 38);
            parms[0].Value = Guid.NewGuid().ToString();
            parms[1] = new FbParameter("@VERSION", FbDbType.VarChar, 50);
            parms[1].Value = VersionString;
            parms[2] = new FbParameter("@FILENAME", FbDbType.VarChar, 50);
            parms[2].Value = FileName;
            parms[3] = new FbParameter("@ACTIVEDON", FbDbType.TimeStamp);
            parms[3].Value = ActivedOn;
            parms[4] = new FbParameter("@TYPE", FbDbType.VarChar, 32);
            parms[4].Value = Type;
            parms[5] = new FbParameter("@USERNAME", FbDbType.VarChar, 50);
            parms[5].Value = ComputerUser;
            parms[6] = new FbParameter("@COMPUTERNAME", FbDbType.VarChar, 50);
            parms[6].Value = ComputerName;
            // Severity is stored as a single-character column.
            parms[7] = new FbParameter("@SEVERITY", FbDbType.Char, 1);
            parms[7].Value = Severity;

            return HelperDAC.ExecSPNonQueryWithParameters("spVersionInsertOne", parms);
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
        /// <summary>
        /// The procedure takes no parameters, so a null array is passed.
        /// </summary>
        public DataSet SelectAll()
        {
            FbParameter[] parms = null;
            return HelperDAC.ExecSPWithParameters("spVersionSelectAll", parms);
        }
    }
}
