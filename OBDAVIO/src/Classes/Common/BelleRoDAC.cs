/*
 * Reads a local Firebird database at TCS\BelleRo.FDB under the public Documents folder to find
 * package builds newer than the installed one. GetPackageDetails first calls GetInstalledVersion,
 * then opens its own connection and keeps the active, not-installed rows whose BUILDVERSION is
 * higher. Both methods share the static connection, command and reader fields, so
 * GetInstalledVersion closes its connection before GetPackageDetails assigns a new one. A missing
 * database file or any exception gives an empty string or an empty or partial list, never an error
 * to the caller.
 */
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OBDAVIO.Classes.Common
{
    public class BelleRoDAC
    {
        /// <summary>
        /// The PUBLIC environment variable points at the shared profile folder, so the path is the
        /// same for every Windows user.
        /// </summary>
        private static string documentsPath = Path.Combine(Environment.GetEnvironmentVariable("public"), @"Documents");
        private static string firebirdDBPath = Path.Combine(documentsPath, @"TCS\BelleRo.FDB");
        /// <summary>
        /// Pooling is off, so each Open makes a fresh server connection and each Close ends it.
        /// </summary>
        private static string FBConnectionString { get { return "User=" + "SYSDBA" + ";" + "Password=" + "masterkey" + ";" + "Database=" + firebirdDBPath + ";" + "DataSource=" + "localhost" + ";" + "Port = 3050" + "; " + "Dialect = 3" + "; " + "Charset = NONE" + ";" + "ServerType=1" + ";" + "client library=" + "fbclient.dll" + ";" + "Pooling" + "=" + "false" + ";"; } }

        private static FbConnection fbConnection;
        private static FbCommand fbCommand;
        private static FbDataReader fbDataReader;

        /// <summary>
        /// Returns candidate packages with the newest CreatedDate first. The list is never null. An
        /// exception part way through returns the rows gathered so far, without the ordering.
        /// </summary>
        internal static List<DownloadedPackageDetails> GetPackageDetails()
        {
            List<DownloadedPackageDetails> downPackageInfoList = new List<DownloadedPackageDetails>();
            string installedVersion;
            string fireBirdQuery;
            try
            {
                if (System.IO.File.Exists(firebirdDBPath))
                {
                    installedVersion = GetInstalledVersion();

                    // With no installed row the version becomes 0.0, so every active,
                    // not-installed package with a build version counts as newer.
                    installedVersion = string.IsNullOrEmpty(installedVersion) ? "0.0" : installedVersion;
                    fbConnection = new FbConnection(FBConnectionString);
                    fbConnection.Open();

                    fireBirdQuery = @"SELECT PACKAGEID, BUILDVERSION, MINIMUMVERSION, DOWNLOADPATH,ISINSTALLED, ISACTIVE, CREATEDON FROM TCSPACKAGES where ISINSTALLED = 'false' and ISACTIVE = 'true';";
                    using (fbCommand = new FbCommand(fireBirdQuery, fbConnection))
                    {
                        fbCommand.ExecuteNonQuery();
                        using (fbDataReader = fbCommand.ExecuteReader())
                        {
                            while (fbDataReader.Read())
                            {
                                // Version compares its components as numbers. With 1.2 installed,
                                // a row with 1.10 is kept because 2 < 10, where a string
                                // comparison would put it lower. A malformed version string throws
                                // and ends the read through the catch.
                                if (!string.IsNullOrEmpty(fbDataReader["BUILDVERSION"].ToString())
                                    && new Version(installedVersion).CompareTo(new Version(fbDataReader["BUILDVERSION"].ToString())) < 0)
                                {
                                    downPackageInfoList.Add(
                                    new DownloadedPackageDetails
                                    {
                                        BuildVersion = fbDataReader["BUILDVERSION"].ToString(),
                                        MinimumVersion = fbDataReader["MINIMUMVERSION"].ToString(),
                                        DownloadPath = fbDataReader["DOWNLOADPATH"].ToString(),
                                        IsInstalled = Convert.ToBoolean(fbDataReader["ISINSTALLED"].ToString()),
                                        IsActive = Convert.ToBoolean(fbDataReader["ISACTIVE"].ToString()),
                                        CreatedDate = (DateTime)fbDataReader["CREATEDON"]
                                    }
                                );
                                }
                            }
                        }
                    }
                    if (downPackageInfoList != null)
                    {
                        // Sorting newest first makes the first element the most recently created
                        // package.
                        downPackageInfoList = downPackageInfoList.OrderByDescending(x => x.CreatedDate).ToList();
                    }
                    fbConnection.Close();
                }

            }
            catch
            {
                // Continue with TCS opening
            }
            return downPackageInfoList;
        }

        /// <summary>
        /// Returns the BUILDVERSION of the first row marked installed and not active. It returns an
        /// empty string when the file is missing, no row matches or the read fails.
        /// </summary>
        private static string GetInstalledVersion()
        {
            string installedVersion = string.Empty;
            try
            {
                if (System.IO.File.Exists(firebirdDBPath))
                {
                    fbConnection = new FbConnection(FBConnectionString);
                    fbConnection.Open();
                    string fireBirdQuery = @"SELECT PACKAGEID, BUILDVERSION, MINIMUMVERSION, DOWNLOADPATH,ISINSTALLED, ISACTIVE, CREATEDON FROM TCSPACKAGES where ISINSTALLED = 'true' and ISACTIVE = 'false';";
                    using (fbCommand = new FbCommand(fireBirdQuery, fbConnection))
                    {
                        fbCommand.ExecuteNonQuery();
                        using (fbDataReader = fbCommand.ExecuteReader())
                        {
                            while (fbDataReader.Read())
                            {
                                installedVersion = fbDataReader["BUILDVERSION"].ToString();

                                // Only the first row the reader returns is used.
                                break;
                            }
                        }
                    }
                    fbConnection.Close();
                }
            }
            catch
            {
                return installedVersion;
            }
            return installedVersion;
        }
    }
}
