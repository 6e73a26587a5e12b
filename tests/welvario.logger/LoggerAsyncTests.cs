using System;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;
using log4net.Appender;
using log4net.Config;
using welvario.logger;
using Xunit;

namespace Enterprise.Tests
{
    public class LoggerAsyncTests
    {
        [Fact]
        public void EntriesReachTheAppenderThatTheSettingsName()
        {
            string dir = Programs.TempFolder();
            string log = Path.Combine(dir, "tcs.log");
            string config = Path.Combine(dir, "log4net.config");
            File.WriteAllText(config,
                "<log4net><appender name='file' type='log4net.Appender.FileAppender'><file value='" + log + "'/>" +
                "<layout type='log4net.Layout.PatternLayout'><conversionPattern value='%level %message %exception%newline'/></layout></appender>" +
                "<appender name='db' type='log4net.Appender.AdoNetAppender'><connectionType value='System.Data.SqlClient.SqlConnection, System.Data'/>" +
                "<commandText value='INSERT INTO LOG (MESSAGE) VALUES (@message)'/></appender>" +
                "<root><level value='ALL'/><appender-ref ref='file'/><appender-ref ref='db'/></root></log4net>");
            // Both a file appender and an ADO.NET appender are configured at the root. The
            // settings decide which one gets the connection string.
            XmlConfigurator.Configure(new FileInfo(config));

            // With ActiveAppenderType AdoNet, the connection string goes to the ADO.NET appender,
            // and the file appender still receives every entry.
            LoggerAsync.Init(new LoggerSettings { ActiveAppenderType = AppenderType.AdoNet, ConnectionString = "Data Source=127.0.0.1" });
            LoggerAsync.Current.LogInfo("patient saved");
            LoggerAsync.Current.LogError("scan failed", new InvalidOperationException("plate gone"));

            string text = "";
            // Logging is asynchronous, so the file is polled for up to 100 x 50 ms = 5 s until the
            // error entry shows.
            for (int i = 0; i < 100 && !text.Contains("plate gone"); i++)
            {
                Thread.Sleep(50);
                // FileShare.ReadWrite lets the read go ahead while the appender holds the file
                // open for writing.
                using (var s = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    text = new StreamReader(s).ReadToEnd();
            }
            Assert.Contains("INFO patient saved", text);
            Assert.Contains("ERROR scan failed System.InvalidOperationException: plate gone", text);
            var db = LogManager.GetRepository().GetAppenders().OfType<AdoNetAppender>().Single();
            Assert.Equal("Data Source=127.0.0.1", db.ConnectionString);
            // log4net configuration is process-wide, so it is reset for the tests that follow.
            LogManager.ResetConfiguration();
        }
    }
}
