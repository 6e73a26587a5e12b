/*
 * Keeps a local Firebird database under the public Documents folder whose TCSPACKAGES table
 * records update packages, each row tagged with installed and active flags that are written and
 * compared as quoted true/false literals. UpdateDownloadDetail creates the file and table on first
 * use and inserts rows. UpdateInstalledInDB and RemoveInstalledPackageFromDB change or delete
 * installed rows. GetInstalledVersion and GetPackageDetails read them back, and
 * GetTCSPackageDetails combines both to choose a package to install. Each database method assigns
 * a new connection to the shared static field and closes it on normal return, so calls share that
 * state and are meant to run one at a time.
 */
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BelleRo
{
    /// <summary>
    /// One TCSPACKAGES row as GetPackageDetails reads it; GetTCSPackageDetails fills only
    /// BuildVersion, MinimumVersion and DownloadPath, leaving the flags false and CreatedDate at
    /// its default.
    /// </summary>
    internal class DownloadedPackageDetails
    {
        public string BuildVersion { get; set; }
        public string MinimumVersion { get; set; }
        public string DownloadPath { get; set; }
        public bool IsInstalled { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// GetPackageDetails sorts on this, newest first.
        /// </summary>
        public DateTime CreatedDate { get; set; }
    }
    internal class BelleRoDBAccess
    {
        /// <summary>
        /// The "public" variable is the shared profile folder on Windows, so every user of the
        /// machine sees one database; if it is unset, Path.Combine throws inside this static
        /// initializer and the first use of the class fails with a TypeInitializationException.
        /// </summary>
        private static readonly string documentsPath = Path.Combine(Environment.GetEnvironmentVariable("public"), "Documents");
        /// <summary>
        /// Whether this file exists decides whether most methods here do any database work at all;
        /// only CreateDB creates it.
        /// </summary>
        private static string firebirdDBPath = Path.Combine(documentsPath, @"TCS\BelleRo.FDB");
        /// <summary>
        /// Reassigned by nearly every method; when UpdateDownloadDetail calls IsPackageExist, or
        /// UpdateInstalledInDB calls IsAnyPackageExist, the field afterwards holds the callee's
        /// closed connection, which the caller then reopens and uses.
        /// </summary>
        private static FbConnection fbConnection;
        private static FbCommand fbCommand;
        private static FbDataReader fbDataReader;

        /// <summary>
        /// Connection settings from app.config (BelleRoDatabase) that override the ones below, e.g.
        /// a Firebird server in place of the embedded engine.
        /// </summary>
        private static string databaseSetting = System.Configuration.ConfigurationManager.AppSettings["BelleRoDatabase"];

        /// <summary>
        /// ServerType=1 selects the embedded Firebird engine loaded from fbclient.dll, so no server
        /// process or port is contacted despite DataSource and Port, unless the setting above says
        /// otherwise; pooling is off so each Close releases the file.
        /// </summary>
        private static string FBConnectionString => "User=SYSDBA;Password=masterkey;Database=" + firebirdDBPath + ";DataSource=localhost;Port = 3050; Dialect = 3; Charset = NONE;ServerType=1;client library=fbclient.dll;Pooling=false;" + databaseSetting;

        /// <summary>
        /// Disposes only the connection the shared field holds at this moment and clears the field;
        /// connections that were replaced in the field earlier are not reached.
        /// </summary>
        public static void FBDisconnect()
        {
            if (fbConnection != null)
            {
                fbConnection.Dispose();
            }
            fbConnection = null;
        }
        
        internal static DownloadedPackageDetails GetTCSPackageDetails(ref string installedMinVersion, ref string installedBuildVersion)
        {
            Logger.Applog.Write("Get TCS Package Details From Local FDB..");
            DownloadedPackageDetails packageDetails = new DownloadedPackageDetails();
            var pdList = GetPackageDetails();
            // The ref result is overwritten even when the lookup yields an empty string.
            installedBuildVersion = GetInstalledVersion();
            if (!string.IsNullOrEmpty(installedBuildVersion))
            {
                // Version needs at least two numeric components, so a stored value such as "5" or
                // "abc" throws here, and this method does not catch it.
                Version installedV = new Version(installedBuildVersion);
                installedMinVersion = installedV.Major + "." + installedV.Minor;
                foreach (var pdDetail in pdList)
                {
                    if (!string.IsNullOrEmpty(pdDetail.MinimumVersion))
                    {
                        // A two-part Version has build -1, so a minimum of "5.2.0" compares above
                        // an installed "5.2" and is skipped, while a minimum of "5.2" matches.
                        if ((new Version(pdDetail.MinimumVersion)).CompareTo(new Version(installedMinVersion)) <= 0)
                        {
                            packageDetails.DownloadPath = pdDetail.DownloadPath;
                            packageDetails.BuildVersion = pdDetail.BuildVersion;
                            packageDetails.MinimumVersion = pdDetail.MinimumVersion;
                            // Stops at the first match, which is the most recently created
                            // qualifying row.
                            break;
                        }
                    }
                }
            }
            // Never null; empty properties tell the caller nothing matched.
            return packageDetails;
        }

        /// <summary>
        /// Stores a package row with a new GUID key and the current local time, unless
        /// IsPackageExist finds a row equal in all five values. Null strings are bound as empty
        /// strings here and in IsPackageExist, so repeated calls with the same nulls are also
        /// de-duplicated. Errors are logged, not thrown.
        /// </summary>
        internal static void UpdateDownloadDetail(string buildVersion, string minimumVersion, string downloadedPath, bool isInstalled, bool isActive)
        {
            try
            {
                // Does nothing when the file exists; if creation fails it only logs, and the open
                // below then fails into this method's catch.
                CreateDB();
                fbConnection = new FbConnection(FBConnectionString);
                if (!(IsPackageExist(buildVersion, minimumVersion, downloadedPath, isInstalled, isActive)))
                {
                    fbConnection.Open();
                    // InvariantCulture keeps the day.month.year, 24-hour, millisecond layout fixed
                    // on any machine culture.
                    var now = DateTime.Now.ToString("dd'.'MM'.'yyyy, HH:mm:ss.fff", CultureInfo.InvariantCulture);
                    // The key, flags and timestamp are interpolated into the SQL text, with the
                    // flags rendered by bool.ToString as True or False; only the three caller
                    // strings travel as parameters.
                    using (fbCommand = new FbCommand($"INSERT INTO TCSPACKAGES (PACKAGEID, BUILDVERSION, MINIMUMVERSION, DOWNLOADPATH,ISINSTALLED, ISACTIVE, CREATEDON) VALUES('{Guid.NewGuid().ToString()}', @buildVersion, @minimumVersion, @downloadedPath,'{isInstalled}', '{isActive}', '{now}');", fbConnection))
                    {
                        fbCommand.Parameters.AddWithValue("@buildVersion", buildVersion ?? string.Empty);
                        fbCommand.Parameters.AddWithValue("@minimumVersion", minimumVersion ?? string.Empty);
                        fbCommand.Parameters.AddWithValue("@downloadedPath", downloadedPath ?? string.Empty);
                        fbCommand.ExecuteNonQuery();
                    }
                }
                fbConnection.Close();
            }
            catch (Exception ex)
            {
                Logger.Applog.Write("Exception: " + ex.Message);
                Logger.Applog.Write("ExceptionStackTrace: " + ex.StackTrace);
                if (ex.InnerException != null)
                {
                    Logger.Applog.Write("InnerException: " + ex.InnerException.Message);
                    Logger.Applog.Write("InnerExceptionStackTrace: " + ex.InnerException.StackTrace);
                }
            }
        }

        /// <summary>
        /// Returns active, not-installed rows whose BuildVersion is strictly above the installed
        /// build, or above "0.0" when none is installed, newest CreatedDate first. Example:
        /// installed "5.2.3" with pending rows "5.2.3" and "5.3.0" returns only "5.3.0". The list
        /// is empty when the file is missing. If an exception is raised, it is logged and the rows
        /// gathered so far are returned unsorted.
        /// </summary>
        internal static List<DownloadedPackageDetails> GetPackageDetails()
        {
            List<DownloadedPackageDetails> packages = new List<DownloadedPackageDetails>();
            try
            {
                if (File.Exists(firebirdDBPath))
                {
                    var installedBuildVersion = GetInstalledVersion();
                    // The "0.0" fallback keeps the Version parse below valid, so with nothing
                    // installed every parsable non-empty build qualifies.
                    installedBuildVersion = string.IsNullOrEmpty(installedBuildVersion) ? "0.0" : installedBuildVersion;
                    fbConnection = new FbConnection(FBConnectionString);
                    fbConnection.Open();
                    using (fbCommand = new FbCommand($"SELECT PACKAGEID, BUILDVERSION, MINIMUMVERSION, DOWNLOADPATH,ISINSTALLED, ISACTIVE, CREATEDON FROM TCSPACKAGES where ISINSTALLED = 'false' and ISACTIVE = 'true';", fbConnection))
                    {
                        fbCommand.ExecuteNonQuery();
                        using (fbDataReader = fbCommand.ExecuteReader())
                        {
                            while (fbDataReader.Read())
                            {
                                // Empty build versions are skipped before parsing; a non-empty
                                // value that Version cannot parse throws and ends the read through
                                // the catch.
                                if (!string.IsNullOrEmpty(fbDataReader["BUILDVERSION"].ToString()) && (new Version(installedBuildVersion)).CompareTo(new Version(fbDataReader["BUILDVERSION"].ToString())) < 0)
                                {
                                    // Convert.ToBoolean accepts "True" or "False" in any letter
                                    // case; the CREATEDON cast throws for a NULL timestamp, which
                                    // also ends the read through the catch.
                                    packages.Add(new DownloadedPackageDetails
                                    {
                                        BuildVersion = fbDataReader["BUILDVERSION"].ToString(),
                                        MinimumVersion = fbDataReader["MINIMUMVERSION"].ToString(),
                                        DownloadPath = fbDataReader["DOWNLOADPATH"].ToString(),
                                        IsInstalled = Convert.ToBoolean(fbDataReader["ISINSTALLED"].ToString()),
                                        IsActive = Convert.ToBoolean(fbDataReader["ISACTIVE"].ToString()),
                                        CreatedDate = (DateTime)fbDataReader["CREATEDON"]
                                    });
                                }
                            }
                        }
                    }
                    if(packages != null)
                    {
                        // OrderByDescending is stable, so rows with equal timestamps keep their
                        // read order.
                        packages = packages.OrderByDescending(x=> x.CreatedDate).ToList<DownloadedPackageDetails>();
                    }
                    fbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Applog.Write("Exception: " + ex.Message);
                Logger.Applog.Write("ExceptionStackTrace: " + ex.StackTrace);
                if (ex.InnerException != null)
                {
                    Logger.Applog.Write("InnerException: " + ex.InnerException.Message);
                    Logger.Applog.Write("InnerExceptionStackTrace: " + ex.InnerException.StackTrace);
                }
            }
            return packages;
        }

        /// <summary>
        /// Returns the BuildVersion of the first row flagged installed and not active; with no
        /// ORDER BY, the engine decides which row comes first when there are several. Returns an
        /// empty string when the file is missing, no row matches, or an error was logged.
        /// </summary>
        internal static string GetInstalledVersion()
        {
            string installedVersion = string.Empty;
            try
            {
                if (File.Exists(firebirdDBPath))
                {
                    Logger.Applog.Write("Get Installed Version..");
                    fbConnection = new FbConnection(FBConnectionString);
                    fbConnection.Open();
                    using (fbCommand = new FbCommand($"SELECT PACKAGEID, BUILDVERSION, MINIMUMVERSION, DOWNLOADPATH,ISINSTALLED, ISACTIVE, CREATEDON FROM TCSPACKAGES where ISINSTALLED = 'true' and ISACTIVE = 'false';", fbConnection))
                    {
                        fbCommand.ExecuteNonQuery();
                        using (fbDataReader = fbCommand.ExecuteReader())
                        {
                            while (fbDataReader.Read())
                            {
                                installedVersion = fbDataReader["BUILDVERSION"].ToString();
                                // Only the first row is read.
                                break;
                            }
                        }
                    }
                    fbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Applog.Write("Exception: " + ex.Message);
                Logger.Applog.Write("ExceptionStackTrace: " + ex.StackTrace);
                if (ex.InnerException != null)
                {
                    Logger.Applog.Write("InnerException: " + ex.InnerException.Message);
                    Logger.Applog.Write("InnerExceptionStackTrace: " + ex.InnerException.StackTrace);
                }
            }
            return installedVersion;
        }

        /// <summary>
        /// Deletes every installed row with this build version, whatever its active flag; a null or
        /// empty version or a missing file makes it do nothing.
        /// </summary>
        internal static void RemoveInstalledPackageFromDB(string version)
        {
            if (!string.IsNullOrEmpty(version))
            {
                if (File.Exists(firebirdDBPath))
                {
                    try
                    {
                        Logger.Applog.Write("Remove installed package details from local FDB..");
                        fbConnection = new FbConnection(FBConnectionString);
                        fbConnection.Open();
                        using (fbCommand = new FbCommand("DELETE FROM TCSPACKAGES WHERE ISINSTALLED = 'true' and BUILDVERSION = @version;", fbConnection))
                        {
                            fbCommand.Parameters.AddWithValue("@version", version);
                            fbCommand.ExecuteNonQuery();
                        }
                        fbConnection.Close();
                    }
                    catch (Exception ex)
                    {
                        Logger.Applog.Write("Exception: " + ex.Message);
                        Logger.Applog.Write("ExceptionStackTrace: " + ex.StackTrace);
                        if (ex.InnerException != null)
                        {
                            Logger.Applog.Write("InnerException: " + ex.InnerException.Message);
                            Logger.Applog.Write("InnerExceptionStackTrace: " + ex.InnerException.StackTrace);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// When the table has no rows at all, it inserts a new installed, inactive row through
        /// UpdateDownloadDetail. Otherwise it sets installed and inactive on every row with this
        /// BuildVersion; if no row has that version, nothing changes. Rows of other builds keep
        /// their flags.
        /// </summary>
        internal static void UpdateInstalledInDB(string buildVersion, string minVersion, string downloadPath)
        {
            if (!string.IsNullOrEmpty(buildVersion))
            {
                if (File.Exists(firebirdDBPath))
                {
                    try
                    {
                        Logger.Applog.Write("Update installed package details in FDB..");
                        fbConnection = new FbConnection(FBConnectionString);
                        if ((!IsAnyPackageExist()))
                        {
                            UpdateDownloadDetail(buildVersion, minVersion, downloadPath, true, false);
                        }
                        else
                        {
                            // Opens the connection that IsAnyPackageExist left in the shared
                            // field.
                            fbConnection.Open();
                            using (fbCommand = new FbCommand("UPDATE TCSPACKAGES SET ISINSTALLED='true', ISACTIVE = 'false' WHERE BUILDVERSION = @buildVersion;", fbConnection))
                            {
                                fbCommand.Parameters.AddWithValue("@buildVersion", buildVersion);
                                fbCommand.ExecuteNonQuery();
                            }
                        }
                        // In the insert branch the field holds the connection UpdateDownloadDetail
                        // last used, not the one created above.
                        fbConnection.Close();
                    }
                    catch (Exception ex)
                    {
                        Logger.Applog.Write("Exception: " + ex.Message);
                        Logger.Applog.Write("ExceptionStackTrace: " + ex.StackTrace);
                        if (ex.InnerException != null)
                        {
                            Logger.Applog.Write("InnerException: " + ex.InnerException.Message);
                            Logger.Applog.Write("InnerExceptionStackTrace: " + ex.InnerException.StackTrace);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the table yields at least one row. There is no file check or catch here, so a
        /// missing database or table throws to the caller; the shown caller checks the file and
        /// catches.
        /// </summary>
        internal static bool IsAnyPackageExist()
        {
            Logger.Applog.Write("Check any package exist in DB..");
            fbConnection = new FbConnection(FBConnectionString);
            fbConnection.Open();
            var selectquery = $"SELECT PACKAGEID FROM TCSPACKAGES;";
            bool isDataReaderActive = true;
            using (fbCommand = new FbCommand(selectquery, fbConnection))
            {
                fbCommand.ExecuteNonQuery();
                using (fbDataReader = fbCommand.ExecuteReader())
                {
                    isDataReaderActive = fbDataReader.Read();
                }
            }
            fbConnection.Close();
            return isDataReaderActive;
        }

        /// <summary>
        /// Checks for a row equal in all five values, with null strings compared as empty to match
        /// the insert. It throws to its caller like IsAnyPackageExist.
        /// </summary>
        internal static bool IsPackageExist(string buildVersion, string minVersion, string downloadedPath, bool isInstalled, bool isActive)
        {
            Logger.Applog.Write("Check any package exist in DB..");
            fbConnection = new FbConnection(FBConnectionString);
            fbConnection.Open();
            // The flags are interpolated the same way as in UpdateDownloadDetail's INSERT, so the
            // literals match what was written.
            var selectquery = $"SELECT PACKAGEID FROM TCSPACKAGES WHERE BUILDVERSION = @buildVersion AND MINIMUMVERSION = @minVersion AND DOWNLOADPATH = @downloadedPath AND ISINSTALLED = '{isInstalled}' AND ISACTIVE = '{isActive}';";
            bool isDataReaderActive = true;
            using (fbCommand = new FbCommand(selectquery, fbConnection))
            {
                fbCommand.Parameters.AddWithValue("@buildVersion", buildVersion ?? string.Empty);
                fbCommand.Parameters.AddWithValue("@minVersion", minVersion ?? string.Empty);
                fbCommand.Parameters.AddWithValue("@downloadedPath", downloadedPath ?? string.Empty);
                fbCommand.ExecuteNonQuery();
                using (fbDataReader = fbCommand.ExecuteReader())
                {
                    isDataReaderActive = fbDataReader.Read();
                }
            }
            fbConnection.Close();
            return isDataReaderActive;
        }

        /// <summary>
        /// Runs only when the file is absent: it creates the folder if needed, then the database
        /// with 4096-byte pages, then the table. If the table step fails after the file is written,
        /// the file exists and this body never runs again, so later queries fail and are logged.
        /// </summary>
        private static void CreateDB()
        {
            if (!File.Exists(firebirdDBPath))
            {
                try
                {
                    Logger.Applog.Write("Created FDB and Create 'TCSPackages' table..");
                    if(!Directory.Exists(Path.GetDirectoryName(firebirdDBPath).ToString()))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(firebirdDBPath).ToString());
                    } 
                    FbConnection.CreateDatabase(FBConnectionString, 4096, true, false);
                    fbConnection = new FbConnection(FBConnectionString);
                    fbConnection.Open();
                    // PackageId at 38 characters holds the 36-character GUID text the insert uses;
                    // BuildVersion is NOT NULL, but inserts bind empty strings in place of nulls.
                    using (fbCommand = new FbCommand("CREATE TABLE TCSPackages(PackageId varchar(38) primary key, BuildVersion varchar(20) not null, MinimumVersion varchar(20), DownloadPath varchar(32765), IsInstalled boolean, IsActive boolean, CreatedOn timestamp);", fbConnection))
                    {
                        fbCommand.ExecuteNonQuery();
                    }
                    fbConnection.Close();
                }
                catch (Exception ex)
                {
                    Logger.Applog.Write("Exception: " + ex.Message);
                    Logger.Applog.Write("ExceptionStackTrace: " + ex.StackTrace);
                    if (ex.InnerException != null)
                    {
                        Logger.Applog.Write("InnerException: " + ex.InnerException.Message);
                        Logger.Applog.Write("InnerExceptionStackTrace: " + ex.InnerException.StackTrace);
                    }
                }
            }
        }
    }
}
