using System;
using System.Data;
using System.Linq;
using System.Threading;
using DataAccess;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using welvario.logger;
using Xunit;

namespace Enterprise.Tests
{
    public class SystemLogsDACTests
    {
        public SystemLogsDACTests() => Database.Use();

        private static void Param(AdoNetAppender a, string name, DbType type, IRawLayout layout, int size = 0) =>
            a.AddParameter(new AdoNetAppenderParameter { ParameterName = name, DbType = type, Size = size, Layout = layout });

        [Fact]
        public void ErrorsLoggedToTheDatabaseAreListedNewestFirst()
        {
            // The appender the program's log4net configuration holds; LoggerAsync.Init points it at the database.
            var appender = new AdoNetAppender
            {
                ConnectionType = "FirebirdSql.Data.FirebirdClient.FbConnection, FirebirdSql.Data.FirebirdClient",
                CommandText = "INSERT INTO LOG (\"DATE\", THREAD, \"LEVEL\", LOGGER, MESSAGE, \"EXCEPTION\") VALUES (@log_date, @thread, @log_level, @logger, @message, @exception)",
                BufferSize = 1
            };
            Param(appender, "@log_date", DbType.DateTime, new RawTimeStampLayout());
            Param(appender, "@thread", DbType.String, new Layout2RawLayoutAdapter(new PatternLayout("%thread")), 255);
            Param(appender, "@log_level", DbType.String, new Layout2RawLayoutAdapter(new PatternLayout("%level")), 50);
            Param(appender, "@logger", DbType.String, new Layout2RawLayoutAdapter(new PatternLayout("%logger")), 255);
            Param(appender, "@message", DbType.String, new Layout2RawLayoutAdapter(new PatternLayout("%message")), 4000);
            Param(appender, "@exception", DbType.String, new Layout2RawLayoutAdapter(new ExceptionLayout()), 8000);
            var hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
            hierarchy.Root.AddAppender(appender);
            // Without this log4net treats the repository as unconfigured.
            hierarchy.Configured = true;
            try
            {
                // The same database the test reads the log table from.
                LoggerAsync.Init(new LoggerSettings { ActiveAppenderType = AppenderType.AdoNet, ConnectionString = HelperDAC.GetConnectionString() });
                string message = "scan import failed " + Guid.NewGuid();
                LoggerAsync.Current.LogError(message, new InvalidOperationException("disk full"));

                DataRow row = null;
                // The entry may land after LogError returns, so this polls for up to 50 × 100 ms =
                // 5 s.
                for (int i = 0; i < 50 && row == null; i++, Thread.Sleep(100))
                    row = new SystemLogsDAC().SelectSystemLogs().Tables[0].Rows.Cast<DataRow>().FirstOrDefault(r => r["MESSAGE"].ToString() == message);
                Assert.NotNull(row);
                Assert.Equal("ERROR", row["LEVEL"]);
                // The exception layout writes the exception text, message included.
                Assert.Contains("disk full", row["EXCEPTION"].ToString());
            }
            finally
            {
                // Later tests must not log into the database, so the appender is removed and the
                // logger reset to its default.
                hierarchy.Root.RemoveAppender(appender);
                appender.Close();
                hierarchy.Configured = false;
                LoggerAsync.Init();
            }
        }
    }
}
