/*
 * Holds the program's connection settings as static state shared by the whole process, and moves
 * that state to and from disk and the registry. SaveAppSettings writes server, user and password
 * as XML into an encrypted file under AppLocalTempPath, and it records in the registry whether the
 * server is this machine. LoadAppSettings reads both back into the same properties. The
 * connection-string members build Firebird strings from ServerName and a fixed database file path.
 * ConvertToFBSyntax rewrites a SQL Server style script into one Firebird EXECUTE BLOCK, and a
 * small text file stores a subscriber name.
 */
using welvario.de;
using welvario.system;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;


namespace TCSAppBase
{
    [Serializable]
    public class AppBaseSettings
    {
        private const string APP_TEMP_FOLDER = "TCSTemp";
        private const string DATABASE_NAME = "TCS";

        /// <summary>
        /// Backing field for AppLocalTempPath; it stays null until that property is first read or
        /// set.
        /// </summary>
        private static string _appLocalTempPath = null;
        public const string TCS_APP_SETTING_INI = @"TCS.Settings.ini";

        public static string UserName { get; set; }
        public static string Password { get; set; }
        public static string ServerName { get; set; }
        public static string ComputerName { get; set; }
        public static string ComputerUser { get; set; }
        public static string TCSPath { get; set; }
        public static Version CurrentExecutableVersion { get; set; }
        public static long CurrentDatabaseAvailableSizeMB { get; set; }
        public static string TcsTemp => APP_TEMP_FOLDER;

        /// <summary>
        /// Reads the entry assembly's file version once and caches it, so later calls skip the file
        /// lookup unless CurrentExecutableVersion is set to null again.
        /// </summary>
        public static Version GetCurrentExecutableVersion()
        {
            if (CurrentExecutableVersion == null)
                CurrentExecutableVersion = new Version(FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion);

            return CurrentExecutableVersion;
        }

        /// <summary>
        /// Escapes the five XML special characters so a value can sit inside an element. "&amp;" is
        /// replaced first, or the ampersands of the new entities would be escaped again:
        /// "a&lt;b&amp;c" becomes "a&amp;lt;b&amp;amp;c".
        /// </summary>
        public static string ConvertSpecialCharacter(string strPassword)
        {
            return strPassword.Replace("&", "&amp;")
                              .Replace("<", "&lt;")
                              .Replace(">", "&gt;")
                              .Replace("'", "&apos;")
                              .Replace("\"", "&quot;");
        }

        /// <summary>
        /// Returns an empty string on success or the exception message on failure, and logs the
        /// failure. UserName, Password and ServerName must be set first, because
        /// ConvertSpecialCharacter is called on each of them.
        /// </summary>
        public static string SaveAppSettings()
        {
            try
            {
                // Stores "True" when the server is this machine; LoadAppSettings reads this flag
                // to redirect ServerName on whatever machine loads the file.
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\NetWork", "IsLocalDB", (ServerName == Environment.MachineName).ToString());
                string xml_user_creation = "<TCS>";

                xml_user_creation += "<ServerName>" + ConvertSpecialCharacter(ServerName) + "</ServerName>";
                xml_user_creation += "<UserName>" + ConvertSpecialCharacter(UserName) + "</UserName>";
                xml_user_creation += "<Password>" + ConvertSpecialCharacter(Password) + "</Password>";
                // Stores the running program's base directory, not the TCSPath property;
                // LoadAppSettings reads this element into TCSPath.
                xml_user_creation += "<Path>" + AppDomain.CurrentDomain.BaseDirectory + "</Path>";
                xml_user_creation += "</TCS>";

                // On a fresh machine the folder is not there yet (a scan makes it too).
                Directory.CreateDirectory(AppLocalTempPath);
                string filePath = Path.Combine(AppLocalTempPath, TCS_APP_SETTING_INI);
                // The encryptor is initialised the same way before every encrypt and decrypt, so
                // the save and load paths must keep matching calls.
                Dencriptor.Init(string.Empty);
                Dencriptor.EncryptFileData(filePath, xml_user_creation);

                return "";
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                return ex.Message;
            }
        }

        public static void LoadAppSettings()
        {
            string filePath = Path.Combine(AppLocalTempPath, TCS_APP_SETTING_INI);

            Dencriptor.Init(string.Empty);
            string xmlString = Dencriptor.DecryptFileData(filePath);
            // An empty or missing decrypted result leaves every property as it was.
            if (!string.IsNullOrEmpty(xmlString))
            {
                XmlDocument xdoc = new XmlDocument();
                // A parse failure is ignored. The empty document then has no /TCS node, so the
                // method returns below without changing anything.
                try
                {
                    xdoc.LoadXml(xmlString);
                }
                catch
                {
                }

                XmlNode dataNode = xdoc.SelectSingleNode("/TCS");
                if (dataNode == null)
                    return;

                AppBaseSettings.UserName = GetXmlNodeText(dataNode, "UserName");
                AppBaseSettings.Password = GetXmlNodeText(dataNode, "Password");
                AppBaseSettings.ServerName = GetXmlNodeText(dataNode, "ServerName");
                AppBaseSettings.TCSPath = GetXmlNodeText(dataNode, "Path");

                // When the settings were saved on the server machine itself, the server name is
                // replaced with the current machine name. A local setup copied to another computer
                // therefore still points at the local database.
                if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\NetWork", "IsLocalDB") == "True")
                {
                    if (ServerName != Environment.MachineName)
                        ServerName = Environment.MachineName;
                }
            }
        }

        static string GetXmlNodeText(XmlNode parent, string nodeId)
        {
            // A missing child element yields an empty string instead of null.
            string value = parent[nodeId]?.InnerText ?? "";
            return value;
        }

        public static string AppLocalTempPath
        {
            get
            {
                // Defaults to a TCSTemp folder under the user's local application data. Setting
                // the property to null or empty brings the default back on the next read.
                if (string.IsNullOrEmpty(_appLocalTempPath))
                {
                    _appLocalTempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), APP_TEMP_FOLDER);
                    return _appLocalTempPath;
                }
                else
                    return _appLocalTempPath;
            }
            set
            {
                _appLocalTempPath = value;
            }
        }

        /// <summary>
        /// Resolves the Public user folder from the environment each time, giving a path like
        /// Public\Documents\TCS\TCS.FDB.
        /// </summary>
        public static string DatabaseName => Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("public"), "Documents"), @"TCS\TCS.FDB");

        /// <summary>
        /// The same server and database as DBMasterConnectionString, but with connection pooling
        /// enabled.
        /// </summary>
        public static string DbConnectionString
        {
            get
            {
                // Firebird
                return "ServerType = 1; data source = " + ServerName + "; initial catalog = " + DatabaseName + "; user id = sysdba; password = YOUR_DB_PASSWORD;client library=fbclient.dll;Pooling=true;Charset=UTF8;";
            }
        }

        public static string DBMasterConnectionString
        {
            get
            {
                // Firebird
                return "ServerType = 1; data source = " + ServerName + "; initial catalog = " + DatabaseName + "; user id = sysdba; password = YOUR_DB_PASSWORD;client library=fbclient.dll;Charset=UTF8;";
            }
        }

        /// <summary>
        /// Builds the non-pooled string for any given server instead of ServerName.
        /// </summary>
        public static string GetDBConnectionStringForServer(string serverName)
        {
            return "ServerType = 1; data source = " + serverName + "; initial catalog = " + DatabaseName + "; user id = sysdba; password = YOUR_DB_PASSWORD;client library=fbclient.dll;Charset=UTF8;";
        }


        /// <summary>
        /// Applies plain text replacements to the whole script, splits it into lines and rewrites
        /// each line by its first keyword. It then wraps the result in one EXECUTE BLOCK so
        /// Firebird runs it as a single unit.
        /// </summary>
        public static string ConvertToFBSyntax(string sqlSyntax)
        {
            sqlSyntax = sqlSyntax.Replace("[", "");
            sqlSyntax = sqlSyntax.Replace("]", "");

            sqlSyntax = sqlSyntax.Replace("USE TCS", "");
            sqlSyntax = sqlSyntax.Replace("GO", "");
            sqlSyntax = sqlSyntax.Replace("dbo.", "");
            sqlSyntax = sqlSyntax.Replace("* \r\n", "1");
            sqlSyntax = sqlSyntax.Replace("*", "1");
            sqlSyntax = sqlSyntax.Replace("INFORMATION_SCHEMA.TABLES \r\n", "rdb$relations");
            sqlSyntax = sqlSyntax.Replace("INFORMATION_SCHEMA.TABLES", "rdb$relations");
            sqlSyntax = sqlSyntax.Replace("TABLE_NAME", "rdb$relation_name").Replace("TABLE_SCHEMA = 'dbo' \r\n", "1=1");
            sqlSyntax = sqlSyntax.Replace("TABLE_NAME", "rdb$relation_name").Replace("TABLE_SCHEMA = 'dbo'", "1=1");
            sqlSyntax = System.Text.RegularExpressions.Regex.Replace(sqlSyntax, "Truncate Table", "delete from", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // Splits on line breaks; the longer alternatives come first so a blank-line gap
            // becomes one break.
            string[] cmds = System.Text.RegularExpressions.Regex.Split(sqlSyntax, @"\r\n\r\n\r\n|\r\n\r\n|\r\n\t|\r\n");
            System.Collections.Generic.List<string> lstscmds = new System.Collections.Generic.List<string>();
            for (int i = 0; i < cmds.Length; i++)
            {
                string cmd = cmds[i];
                cmd = cmd.Trim();
                if (System.Text.RegularExpressions.Regex.IsMatch(cmd, @"^(if)", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    if (cmd.Contains("rdb$relation_name"))
                    {
                        // Upper-cases the text after the relation-name column, such as a quoted
                        // table name, because names in that system table are stored in upper case.
                        // If the column starts the line, index stays 0 and the whole line is
                        // upper-cased.
                        int index = cmd.IndexOf("rdb$relation_name");
                        if (index > 0)
                            index = index + "rdb$relation_name".Length;

                        string str1 = cmd.Substring(0, index);
                        int length = cmd.Length - index;
                        string str2 = cmd.Substring(index, length);
                        str2 = str2.ToUpper();

                        string strNew = str1 + str2;
                        // A condition that already has "IF (" needs only "then"; otherwise every
                        // "if" gets an opening parenthesis and the line gets a closing one.
                        if (strNew.IndexOf("IF (", StringComparison.OrdinalIgnoreCase) >= 0)
                            strNew = strNew + " then";
                        else
                        {
                            strNew = strNew.Replace("if", "if (");
                            strNew = strNew + ") then";
                        }

                        lstscmds.Add(strNew);
                    }
                    else
                    {
                        string strNew = cmd.Replace("if", "if (");
                        strNew = strNew + ") then";
                        lstscmds.Add(strNew);
                    }
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(cmd, @"^(insert|update|delete)", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    // Deletes of these two tables are replaced by fixed statements that only
                    // remove rows with an id above zero.
                    if (cmd.Contains("delete from ExaminationCategories"))
                    {
                        string strNew = "delete from ExaminationCategories WHERE EXAMINATIONCATEGORYID > 0";
                        strNew = "execute statement '" + strNew + " ';";
                        lstscmds.Add(strNew);
                    }
                    else if (cmd.Contains("delete from ExaminationSubCategories"))
                    {
                        string strNew = "delete from ExaminationSubCategories WHERE EXAMINATIONSUBCATEGORYID > 0";
                        strNew = "execute statement '" + strNew + " ';";
                        lstscmds.Add(strNew);
                    }
                    else
                    {
                        // Quotes the Value column name, which is case-sensitive. It then doubles
                        // single quotes so the statement can sit inside the execute statement
                        // literal: 'x' becomes ''x''.
                        string strNew = cmd.Replace("Value", "\"VALUE\"");
                        strNew = strNew.Replace("'", "''");
                        strNew = "execute statement '" + strNew + " ';";
                        lstscmds.Add(strNew);
                    }
                }
                else
                    lstscmds.Add(cmd);
            }

            StringBuilder sb = new StringBuilder();
            foreach (string cmd in lstscmds)
            {
                sb.Append(cmd).Append("\r\n");
            }

            // Drops only the final "\n", leaving a trailing "\r". The list always has at least one
            // entry because Split returns at least one element, so the builder is never empty
            // here.
            sqlSyntax = sb.Remove(sb.Length - 1, 1).ToString();

            // SET TERM switches the statement terminator to !! so the semicolons inside the block
            // do not end it early.
            string strFbSql = "SET TERM !! ; \r\n EXECUTE BLOCK AS BEGIN \r\n";

            string endTerm = "END!! \r\n SET TERM ; !!";

            sqlSyntax = strFbSql + sqlSyntax + endTerm;

            return sqlSyntax;
        }

        public static void WriteTcsSubscriberName(string tcsSubscriberName)
        {
            // Overwrites the file on each call; WriteLine adds a line break after the name.
            using (StreamWriter sw = new StreamWriter(@"C:\Users\Public\Documents\TCS\BelleRoSubscriberName.dat", false))
            {
                sw.WriteLine(tcsSubscriberName);
            }
        }

        /// <summary>
        /// Returns the file text unchanged, including the line break written by
        /// WriteTcsSubscriberName, or an empty string when reading fails.
        /// </summary>
        public static string ReadTcsSubscriberName()
        {
            string tcsSubscriberName = "";
            try
            {
                tcsSubscriberName = File.ReadAllText(@"C:\Users\Public\Documents\TCS\BelleRoSubscriberName.dat");
            }
            catch
            {
            }
            return tcsSubscriberName;
        }
    }
}
