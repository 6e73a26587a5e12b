/*
 * Fetches system log rows by passing this SystemLogInfo to a new SystemLogsDAC and returning the
 * resulting DataSet.
 */
using Model;
using DataAccess;
using System.Data;

namespace Facade
{
    public class SystemLogs : SystemLogInfo
    {
        public SystemLogs() { }
        public SystemLogs(SystemLogInfo info)
        {
            Clone(info);
        }

        public DataSet SelectSystemLogs()
        {
            SystemLogsDAC logs = new SystemLogsDAC(this);
            return logs.SelectSystemLogs();
        }
    }

}
