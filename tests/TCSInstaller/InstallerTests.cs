using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace Enterprise.Tests
{
    public class InstallerTests
    {
        [Fact]
        public void InstallingBelleRoWritesItsPackageRowIntoANewBelleRoDatabase()
        {
            string publicDir = Programs.TempFolder(), previous = Environment.GetEnvironmentVariable("public");
            // Redirected so the database is created under this temp folder; the old value is
            // restored in finally.
            Environment.SetEnvironmentVariable("public", publicDir);
            try
            {
                // The type and method are not public, so they are reached by name. The two flags
                // come back as ISINSTALLED true and ISACTIVE false.
                Type access = typeof(TCSInstaller.Helper).Assembly.GetType("TCSInstaller.Classes.BelleRoDBAccess");
                access.GetMethod("UpdateDownloadDetail", BindingFlags.Static | BindingFlags.NonPublic)
                    .Invoke(null, new object[] { "3.0.1.0", "3.0", "/setup", true, false });
            }
            finally { Environment.SetEnvironmentVariable("public", previous); }

            string db = Path.Combine(publicDir, "Documents", @"TCS\BelleRo.FDB");
            // ServerType=1 opens the file with the embedded server. No pooling, so the file is
            // released when the connection is disposed.
            using (var connection = new FbConnection("User=SYSDBA;Password=masterkey;Database=" + db + ";ServerType=1;client library=fbclient.dll;Pooling=false;"))
            {
                connection.Open();
                using (var command = new FbCommand("SELECT BUILDVERSION, MINIMUMVERSION, DOWNLOADPATH, ISINSTALLED, ISACTIVE FROM TCSPACKAGES", connection))
                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("3.0.1.0", reader.GetString(0));
                    Assert.Equal("3.0", reader.GetString(1));
                    Assert.Equal("/setup", reader.GetString(2));
                    Assert.True(reader.GetBoolean(3));
                    Assert.False(reader.GetBoolean(4));
                    // Exactly one package row is written.
                    Assert.False(reader.Read());
                }
            }
        }

        [Fact]
        public void TheRuntimeSetupRunsSilentlyAndAMissingSetupIsReported()
        {
            string dir = Programs.TempFolder();
            string setup = Path.Combine(dir, "vcredist_x86.exe");
            // This setup is a script that writes its arguments next to itself, so the switches
            // passed can be checked.
            File.WriteAllText(setup, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args.txt\"\nsleep 1\n");
            // Process start needs the file to be executable.
            Process.Start("chmod", "+x \"" + setup + "\"").WaitForExit();

            Assert.True(TCSInstaller.InstallerHelper.Install(dir, "vcredist_x86.exe", out string message), message);
            Assert.Equal("/Q /S /A /SH", File.ReadAllText(Path.Combine(dir, "args.txt")).Trim());

            // A folder without the setup: false, with a message that is not empty.
            Assert.False(TCSInstaller.InstallerHelper.Install(Programs.TempFolder(), "vcredist_x86.exe", out message));
            Assert.NotEqual("", message);
        }

        [Fact]
        public void TheChosenLanguageIsWrittenIntoTheShippedDatabase()
        {
            welvario.logger.LoggerAsync.Init();
            string db = Path.Combine(Programs.TempFolder(), "TCS.FDB");
            string connection = "ServerType=1;User=sysdba;Password=masterkey;Dialect=3;Database=" + db + ";client library=fbclient.dll;Pooling=false;Charset=UTF8;";
            FbConnection.CreateDatabase(connection, 4096, true, false);
            using (var c = new FbConnection(connection))
            {
                c.Open();
                // USER is a reserved word in SQL, so the table name is quoted.
                new FbCommand("CREATE TABLE \"USER\" (USERID INTEGER, ACTIVELANGUAGE VARCHAR(10))", c).ExecuteNonQuery();
                new FbCommand("INSERT INTO \"USER\" VALUES (1, 'en')", c).ExecuteNonQuery();
            }

            var install = new TCSInstaller.SQLExpressInstall { ConnectionString = connection };
            Assert.True(install.UpdateActiveLanguage("zh-CN", out string message), message);

            using (var c = new FbConnection(connection))
            {
                c.Open();
                // There is only one row, so ExecuteScalar reads the updated one.
                Assert.Equal("zh-CN", new FbCommand("SELECT ACTIVELANGUAGE FROM \"USER\"", c).ExecuteScalar());
            }
        }
    }
}
