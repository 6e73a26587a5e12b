using System;
using Model;
using welvario.logger;

namespace Enterprise.Tests
{
    /// <summary>
    /// The program's settings pointed at the test database that tests/run.sh creates from db/TCS.sql on the
    /// Firebird server at 127.0.0.1: the %PUBLIC% folder (which holds Documents\TCS\TCS.FDB) carries the host.
    /// </summary>
    public static class Database
    {
        public static void Use()
        {
            if (Environment.GetEnvironmentVariable("public") == null)
                Environment.SetEnvironmentVariable("public", "127.0.0.1:/tmp/tcs-firebird");
            AppSettings.ActiveLanguage = "en";
            if (LoggerAsync.Current == null)
                LoggerAsync.Init();
        }
    }
}
