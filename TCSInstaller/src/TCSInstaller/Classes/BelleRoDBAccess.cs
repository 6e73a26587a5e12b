/*
 * Records downloaded package details in a local Firebird database file under the public Documents
 * folder. UpdateDownloadDetail first calls CreateDB, which deletes any existing file, creates a
 * fresh database with a TCSPackages table, and closes its connection. The insert then opens a new
 * connection to the same file. Because the file is rebuilt on every call, the table holds only the
 * row from the latest call.
 */
using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;

namespace TCSInstaller.Classes
{
    public class BelleRoDBAccess
    {
        /// <summary>
        /// Resolves the public profile folder from the environment, so C:\Users\Public becomes
        /// C:\Users\Public\Documents; the database lives in its TCS subfolder.
        /// </summary>
        static string documentsPath = Path.Combine(System.Environment.GetEnvironmentVariable("public"), "Documents");
        static string firebirdDBPath = Path.Combine(documentsPath, @"TCS\BelleRo.FDB");

        private static string FBConnectionString
        {
            // Uses the embedded server type with pooling off, so Close releases the file instead
            // of keeping a pooled attachment open before the next delete.
            get { return "User=SYSDBA;Password=masterkey;Database="
                    + firebirdDBPath
                    + ";DataSource=localhost;Port = 3050; Dialect = 3; Charset = NONE;ServerType=1;client library=fbclient.dll;Pooling=false;"; }
        }

        private static FbConnection fbConnection;
        private static FbCommand fbCommand;

        static log4net.ILog log = log4net.LogManager.GetLogger(typeof(BelleRoDBAccess));


        #region UpdateDownloadDetail


        /// <summary>
        /// Update Download Details 
        /// </summary>
        internal static void UpdateDownloadDetail(string buildVersion, string minimumVersion, string downloadedPath, bool isInstalled, bool isActive)
        {
            try
            {
                // Runs first so that the table exists. If CreateDB's File.Delete throws, this
                // catch logs the error and no row is inserted.
                CreateDB();
                fbConnection = new FbConnection(FBConnectionString);
                fbConnection.Open();
                var actualDate = System.DateTime.Now;

                using (fbCommand = new FbCommand(@"INSERT INTO TCSPACKAGES (PACKAGEID, BUILDVERSION, MINIMUMVERSION, DOWNLOADPATH,ISINSTALLED, ISACTIVE, CREATEDON)" +
                                                 @" VALUES(@packageId, @buildVersion, @minimumVersion, @downloadedPath, @isInstalled, @isActive, @createdOn);", fbConnection))
                {
                    // A new GUID string is 36 characters, which fits the varchar(38) primary key.
                    fbCommand.Parameters.AddWithValue("@packageId", Guid.NewGuid().ToString());
                    // Null inputs become empty strings, which also satisfies the not null
                    // BuildVersion column.
                    fbCommand.Parameters.AddWithValue("@buildVersion", buildVersion ?? string.Empty);
                    fbCommand.Parameters.AddWithValue("@minimumVersion", minimumVersion ?? string.Empty);
                    fbCommand.Parameters.AddWithValue("@downloadedPath", downloadedPath ?? string.Empty);
                    fbCommand.Parameters.AddWithValue("@isInstalled", isInstalled);
                    fbCommand.Parameters.AddWithValue("@isActive", isActive);
                    fbCommand.Parameters.AddWithValue("@createdOn", actualDate);
                    fbCommand.ExecuteNonQuery();
                }

                fbConnection.Close();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller gets no signal that the insert failed.
                log.Error("Exception: " + ex.Message);
                log.Error("InnerException: " + ex.InnerException?.Message);
            }
        }

        #endregion

        private static void CreateDB()
        {
            if(File.Exists(firebirdDBPath))
            {
                log.Info("Delete existing FDB file..");
                // This deletion is needed because CreateDatabase below is called with overwrite
                // set to false.
                File.Delete(firebirdDBPath);
            }
            
            try
            {

                log.Info("Created FDB and Create 'TCSPackages' table..");

                if (!Directory.Exists(Path.GetDirectoryName(firebirdDBPath).ToString()))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(firebirdDBPath).ToString());
                }

                FbConnection.CreateDatabase(FBConnectionString, 4096, true, false);

                fbConnection = new FbConnection(FBConnectionString);
                fbConnection.Open();

                using (fbCommand = new FbCommand($@"CREATE TABLE TCSPackages(PackageId varchar(38) primary key, BuildVersion varchar(20) not null, MinimumVersion varchar(20), DownloadPath varchar(32765), IsInstalled boolean, IsActive boolean, CreatedOn timestamp);", fbConnection))
                {
                    fbCommand.ExecuteNonQuery();
                }

                fbConnection.Close();
            }
            catch (Exception ex)
            {
                log.Error("Exception: " + ex.Message);
                log.Error("InnerException: " + ex.InnerException?.Message);
            }
        }
    }
}
