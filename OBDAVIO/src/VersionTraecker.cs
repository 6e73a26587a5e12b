/*
 * Compares and records software, resource and database versions and applies encrypted update
 * content. CompareVersions and GetLatestVersions rank version strings, GetLatestSoftwareVersion
 * reads the local version table, and the two tracker methods send records to the version service
 * once it reports itself available. DecryptResources and RunDatabaseScript share one path:
 * DecryptData turns the stream into text, everything up to the last "</Version>" tag is dropped,
 * and the wrapper tags are removed. The rest is then applied line by line as resource changes, or
 * run as a SQL batch.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Documents;
using Facade;
using welvario.system;
using welvario.logger;
using Model;
using ElveVan;
using TCSAppBase;
using System.Linq;
using OBDAVIO.Classes.Common;

namespace OBDAVIO
{
    /// <summary>
    /// Handles resource version tracking w/ retrieval & updating from the update service.
    /// </summary>
    public class VersionTraecker
    {
        #region Constants
        public const string VERSION_SOFTWARE_MELROREL = "2.0.0.0";
        public const string VERSION_PRODUCTS_MELROREL = "1.3.0.0";
        public const string VERSION_DB_MELROREL = "1.2.0.3";

        public const string VERSION_SOFTWARE_CLIENT = "2.0.0.0";
        public const string VERSION_PRODUCTS_CLIENT = "1.3.0.0";
        public const string VERSION_RESOURCES_CLIENT = "1.3.0.0";
        public const string VERSION_DB_CLIENT = "1.2.0.3";
        #endregion Constants

        #region Get Version List - client agent library

        /// <summary>
        /// Any exception while creating the controller or calling the service is logged and turned
        /// into null, so callers must treat null as failure rather than as an empty list.
        /// </summary>
        public static List<global::ElveVan.VersionInfo> GetVersionList()
        {
            try
            {
                var updateCtrl = new TCSServices.Controllers.UpdateServiceController("UpdateService.svc", Data.Globals.User.AccountNumber);
                return updateCtrl.GetVersionList();
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
        }
        #endregion Get Version List - client agent library

        public static int CompareVersions(string strA, string strB)
        {
            if (string.IsNullOrEmpty(strA) && string.IsNullOrEmpty(strB))
            {
                return 0;
            }
            else if (!string.IsNullOrEmpty(strA) && string.IsNullOrEmpty(strB))
            {
                return 1;
            }
            else if (string.IsNullOrEmpty(strA) && !string.IsNullOrEmpty(strB))
            {
                return -1;
            }

            var verA = new System.Version(strA.Replace(",", "."));
            var verB = new System.Version(strB.Replace(",", "."));

            return verA.CompareTo(verB);
        }

        public static string GetLatestVersions(DataTable dt, string versionFieldName)
        {
            string latestVersion = dt.Rows[0][versionFieldName].ToString();

            foreach (DataRow row in dt.Rows)
            {
                // CompareVersions() -1, if strA < strB; 0 if equal, 1 if strA > strB
                if (CompareVersions(latestVersion, row[versionFieldName].ToString()) < 0)
                {
                    latestVersion = row[versionFieldName].ToString();
                }
            }
            return latestVersion;
        }

        /// <summary>
        /// Starts from the running executable's version and replaces it with the highest Software
        /// version recorded for this computer, when one exists, even if that recorded value is
        /// lower.
        /// </summary>
        public static string GetLatestSoftwareVersion()
        {
            string computerName = "";
            string versionText = TCSAppBase.AppBaseSettings.GetCurrentExecutableVersion().ToString();
            string executingComputer = ComputerInfo.GetComputerName(out computerName);
            Facade.Version checkVersion = new Facade.Version();
            DataTable dtVersion = Facade.Helper.FilteredParentTable(checkVersion.LoadAll().Tables[0], string.Format("(Type = 'Software') and (ComputerName = '{0}')", executingComputer), "");

            if (dtVersion.Rows.Count > 0)
            {
                versionText = VersionTraecker.GetLatestVersions(dtVersion, "Version");
            }

            return versionText;
        }

        #region Resources
        /// <summary>
        /// Decrypts the given stream with the given key and returns its text.
        /// </summary>
        /// <param name="stream">Encrypted stream.</param>
        /// <param name="sKey">Key used for decryption.</param>
        private static string DecryptData(Stream stream, String sKey)
        {
            // DES needs an 8-byte key, so sKey must be 8 ASCII characters, and the same bytes
            // serve as both key and IV. A wrong key length or undecryptable data is caught, logged
            // and returned as an empty string.
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            CryptoStream cStream = null;
            StreamReader reader = null;
            ICryptoTransform cryptoTransform = null;

            try
            {
                des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
                des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);

                cryptoTransform = des.CreateDecryptor();

                cStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Read);
                reader = new StreamReader(cStream);

                string decryptedBuffer = reader.ReadToEnd();

                return decryptedBuffer;
            }
            catch (System.Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return string.Empty;
            }
            finally
            {
                // The finally block also disposes the caller's stream, so the stream cannot be
                // reused after this call, whether decryption succeeded or not.
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                    reader = null;
                }

                if (cStream != null)
                {
                    cStream.Close();
                    cStream.Dispose();
                    cStream = null;
                }

                if (cryptoTransform != null)
                {
                    cryptoTransform.Dispose();
                    cryptoTransform = null;
                }

                if (des != null)
                {
                    des.Dispose();
                    des = null;
                }
            }
        }


        /// <summary>
        /// Counts lines the same way the reading loop does: "" gives 0, "a\nb" gives 2 and "a\n"
        /// gives 1.
        /// </summary>
        private static int LineCount(string str)
        {
            int count = 0;
            using (StringReader reader = new StringReader(str))
            {
                while (reader.ReadLine() != null)
                {
                    count++;
                }
            }
            return count;
        }

        public static bool DecryptResources(Stream stream, String secretKey, Action<double> onProgressUpdate)
        {
            List<string> strLstResources = new List<string>();
            Resource resource = null;
            string decryptedData = "";
            string strResource = "";

            try
            {
                decryptedData = DecryptData(stream, secretKey);

                // "</Version>" is 10 characters, so Substring(founded + 10) keeps only what
                // follows the last closing tag; for example, "<Version>1.3</Version>\nR" leaves
                // "\nR". A tag at index 0 is not stripped, because the test is > 0.
                int founded = decryptedData.LastIndexOf("</Version>", StringComparison.OrdinalIgnoreCase);

                if (founded > 0)
                {
                    decryptedData = decryptedData.Substring(founded + 10);
                }

                int count = LineCount(decryptedData);
                using (StringReader reader = new StringReader(decryptedData))
                {
                    int i = -1;
                    while ((strResource = reader.ReadLine()) != null)
                    {
                        i++;
                        // Integer division happens before the conversion to double. With 4 lines,
                        // this reports 0, 25, 50 and 75, then 100 after the loop. An empty text
                        // gives a count of 0, but the loop body never runs, so there is no
                        // division by zero.
                        if (onProgressUpdate != null) onProgressUpdate((i * 100) / count);

                        founded = strResource.LastIndexOf("</Version>", StringComparison.OrdinalIgnoreCase);
                        if (founded > 0)
                        {
                            strResource = decryptedData.Substring(founded + 10);
                        }

                        strResource = strResource.Replace("<TCS:ResourceXml>", "");
                        strResource = strResource.Replace("</TCS:ResourceXml>", "");

                        if (strResource.Trim().Length > 0)
                        {
                            resource = new Resource();

                            if (!resource.StringToResourceInfo(strResource))
                            {
                                resource.Dispose();
                                resource = null;
                                continue;
                            }

                            if (resource.Action == "I")
                            {
                                bool blnSuccess = resource.Add();
                            }
                            else if (resource.Action == "U")
                            {
                                if (!resource.Modify())
                                {
                                    resource.Add();
                                }
                            }
                            else if (resource.Action == "D")
                            {
                                bool blnSuccess = resource.Remove();
                            }

                        }
                    }
                    if (onProgressUpdate != null) onProgressUpdate(100);
                }
                // The results of Add and Remove are not checked, so true only means no exception
                // was thrown; any exception ends the whole pass and returns false.
                return true;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
            finally
            {
                if (strLstResources != null)
                {
                    strLstResources.Clear();
                    strLstResources = null;
                }
                if (resource != null)
                {
                    resource.Dispose();
                    resource = null;
                }

                decryptedData = "";
                strResource = "";
            }
        }

        public static List<string> RunDatabaseScript(Stream stream, string secretKey, Action<double> onUpdateProgress)
        {
            // A failed decryption yields an empty string, which reaches the empty check and is
            // reported as "Database script is empty" instead of being executed.
            string sqlScript = DecryptData(stream, secretKey);
            int founded = sqlScript.LastIndexOf("</Version>", StringComparison.OrdinalIgnoreCase);
            if (founded > 0)
            {
                sqlScript = sqlScript.Substring(founded + 10);
            }
            sqlScript = sqlScript.Replace("<TCS:SQLScriptXml>", "").Replace("</TCS:SQLScriptXml>", "");
            sqlScript = AppBaseSettings.ConvertToFBSyntax(sqlScript);

            List<string> strResults = string.IsNullOrEmpty(sqlScript)
                ? new List<string> { "Database script is empty" }
                : DataAccess.HelperDAC.ExecBatchScript(sqlScript, onUpdateProgress);
            return strResults;
        }

        /// <summary>
        /// Loads every local version row as a tracking record tagged with the account number and PC
        /// identifier. DateTime.Parse of CreatedOn runs outside the try block, so an unparsable
        /// date propagates to the caller.
        /// </summary>
        public static RemoteMethodResult AddVersionTrackerRecords()
        {
            var exeVersion = AppBaseSettings.GetCurrentExecutableVersion();

            var dbVersion = new Facade.Version();
            var dtVersion = dbVersion.LoadAll().Tables[0];

            List<VersionTrackerRecord> VersionList = null;
            if (dtVersion != null && dtVersion.Rows != null && dtVersion.Rows.Count > 0)
            {
                VersionList =
                    dtVersion.Rows.Cast<DataRow>()
                        .Select(row => new VersionTrackerRecord()
                        {
                            AccountNumber = Data.Globals.User.AccountNumber,
                            SystemId = PcIdFetcher.GetPcIdentifier(),
                            UpdateDate = DateTime.Parse(row["CreatedOn"].ToString()),
                            UpdateType = row["Type"].ToString(),
                            VersionString = row["Version"].ToString()
                        }).ToList();
            }
            else
            {
                VersionList = new List<VersionTrackerRecord>();
            }


            // When the running executable's version is not yet recorded as Software, it is written
            // to the local table first. This happens before the service check, so the local record
            // exists even when the service is unreachable.
            var software = VersionList.FirstOrDefault(v => v.UpdateType == UpdateTarget.Software.ToString() &&
                                                           v.VersionString.Equals(exeVersion.ToString(), System.StringComparison.InvariantCultureIgnoreCase));
            if (software == null)
            {
                var versionInfo = new Facade.Version
                {
                    ActivedOn = System.DateTime.Now,
                    CreatedDate = System.DateTime.Now,
                    Type = UpdateTarget.Software.ToString(),
                    ComputerName = AppBaseSettings.ComputerName,
                    Version = exeVersion.ToString(),
                };
                versionInfo.Add();
            }

            // An unavailable service returns error code 100 and sends nothing.
            if (TCSServices.Controllers.CommonServiceController.CheckServiceAvailable() != TCSServices.DataContracts.SvcExecutionErrorType.Succeeded)
            {
                return new RemoteMethodResult
                {
                    ErrorCode = 100,
                    ErrorMessage = "Service unavailable"
                };
            }

            try
            {
                // The list was built before the local insert, so the new software version is
                // appended here by hand to reach the service in the same call.
                if (software == null)
                {
                    VersionList.Add(new VersionTrackerRecord()
                    {
                        AccountNumber = Data.Globals.User.AccountNumber,
                        SystemId = PcIdFetcher.GetPcIdentifier(),
                        UpdateDate = DateTime.Now,
                        UpdateType = UpdateTarget.Software.ToString(),
                        VersionString = exeVersion.ToString()
                    });
                }
                var versionCtrl = new TCSServices.Controllers.UpdateServiceController("VersionService.svc", Data.Globals.User.AccountNumber);
                return versionCtrl.AddTrackingRecords(VersionList);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return new RemoteMethodResult
                {
                    ErrorCode = 100,
                    ErrorMessage = ex.Message
                };
            }

        }

        /// <summary>
        /// Sends one record wrapped in a list, and returns the same error code 100 when the service
        /// check does not succeed.
        /// </summary>
        public static RemoteMethodResult AddVersionTrackerRecord(VersionTrackerRecord record)
        {
            if (TCSServices.Controllers.CommonServiceController.CheckServiceAvailable() == TCSServices.DataContracts.SvcExecutionErrorType.Succeeded)
            {
                var trackList = new List<VersionTrackerRecord>() { record };
                var versionCtrl = new TCSServices.Controllers.UpdateServiceController("VersionService.svc", Data.Globals.User.AccountNumber);
                return versionCtrl.AddTrackingRecords(trackList);
            }
            else
            {
                return new RemoteMethodResult
                {
                    ErrorCode = 100,
                    ErrorMessage = "Service unavailable"
                };
            }
        }
        #endregion Resources
    }
}
