/*
 * Fetches the 200 newest LOG rows, ordered by the DATE column descending, as a DataSet through
 * HelperDAC.ExecuteQuery.
 */
using FirebirdSql.Data.FirebirdClient;

using Model;
using System.Data;

namespace DataAccess
{
    public class SystemLogsDAC : Model.SystemLogInfo
    {
        public SystemLogsDAC()
        {

        }
        public SystemLogsDAC(SystemLogInfo info)
           : base(info)
        {
        }
        public DataSet SelectSystemLogs()
        {
            // DATE is quoted because it is a reserved word in Firebird SQL.
            DataSet systemlogs = HelperDAC.ExecuteQuery("SELECT first 200 * FROM LOG ORDER BY \"DATE\" DESC");
            return systemlogs;
        }
        
    }
}
