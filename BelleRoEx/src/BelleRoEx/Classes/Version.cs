/*
 * Wraps a VersionInfo with persistence actions, each of which builds a new VersionDAC from this
 * object and forwards the call to it. It also converts a version table from the database into
 * VersionInfo objects. Add, Modify and Remove report success when the affected row count is above
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Security;
using FirebirdSql.Data.FirebirdClient;
using TCSServices.Contracts;
using ElveVan;

namespace BelleRoEx.Classes
{
    public class Version : VersionInfo
    {
        public Version(VersionInfo info)
            : base(info)
        {
        }

        public Version()
        {
        }

        /// <summary>
        /// Builds the data-access object from this object's state at call time, so field changes
        /// made before the call are the ones stored.
        /// </summary>
        public bool Add()
        {
            VersionDAC da = new VersionDAC(this);
            if (da.InsertOne() > 0)
            {
                return true;
            }
            return false;
        }

        public bool Modify()
        {
            VersionDAC da = new VersionDAC(this);
            if (da.UpdateOne() > 0)
            {
                return true;
            }
            return false;
        }

        public bool Remove()
        {
            VersionDAC da = new VersionDAC(this);
            if (da.DeleteOne() > 0)
            {
                return true;
            }
            return false;
        }

        public DataSet Load()
        {
            VersionDAC da = new VersionDAC(this);
            return da.SelectOne();
        }

        public DataSet LoadAll()
        {
            VersionDAC da = new VersionDAC(this);
            return da.SelectAll();
        }

        /// <summary>
        /// Maps columns by name: UserName goes to ComputerUser and Version to VersionString, while
        /// FileCount and SecurityCode are always set to 0 and empty. Null text columns become empty
        /// strings because DBNull.ToString returns an empty string. Nullable dates become null, but
        /// Id must hold a non-null Guid or Field throws.
        /// </summary>
        public List<VersionInfo> FromDataTable(DataTable versionTable)
        {
            var li = versionTable.Rows.Cast<DataRow>()
                .Select(r => new VersionInfo
                {
                    ActivedOn = r.Field<DateTime?>("ActivedOn"),
                    ComputerName = r["ComputerName"].ToString(),
                    ComputerUser = r["UserName"].ToString(),
                    CreatedOn = r.Field<DateTime?>("CreatedOn"),
                    FileName = r["FileName"].ToString(),
                    FileCount = 0,
                    Id = r.Field<System.Guid>("Id"),
                    SecurityCode = string.Empty,
                    Severity = r["Severity"].ToString(),
                    Type = r["Type"].ToString(),
                    VersionString = r["Version"].ToString()
                }).ToList();

            return li;
        }
    }
}
