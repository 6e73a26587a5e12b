/*
 * Static methods for backing up and restoring the local database by copying its file, plus SQL
 * Server maintenance calls. BackupDatabase and RestoreDatabase report progress on the passed
 * MainWindow through its Dispatcher and return an empty string on success or an error message on
 * failure. ReapirDatabase runs plain statements over the master connection. Attach and detach
 * instead go through ExecSPNonQueryWithParameters, which builds a stored-procedure command with
 * CreateCommand, leaves out parameters that IsNotAbsence rejects, and returns a row count, or 0
 * with a message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using welvario.logger;
using TCSAppBase;

namespace SelreRen
{
    public static class SQLDatabaseMaintenance
    {
        /// <summary>
        /// Holds the window most recently passed to SetPrcessBarInit, shared by every call in this
        /// class.
        /// </summary>
        private static MainWindow _mainWin;

        /// <summary>
        /// Method to Backup Databse
        ///  Backup date is a copy from directory for 3.0 version. 
        /// </summary>
        public static string BackupDatabase(string backupDir, MainWindow mainwin)
        {
            // The bar is set to 5 before the directory check, so an empty backupDir still leaves
            // the bar at 5.
            SetPrcessBarInit(mainwin, SQLDatabaseEnum.Backup);
            string _message = "";
            // A null or empty directory returns a localized message, and nothing is created or
            // copied.
            if (string.IsNullOrEmpty(backupDir))
            {
                return TeltaTec.Resources.Strings.SelreRen_MainWindow_backupDirectoryCannotBeNull;
            }
            // Backups always go into a "OBDAVIOBackup30" subfolder of the chosen directory.
            backupDir = Path.Combine(backupDir, "OBDAVIOBackup30");
            if (!Directory.Exists(backupDir))
            {
                try
                {
                    Directory.CreateDirectory(backupDir);
                }
                catch (Exception ex)
                {
                    // A failure to create the folder is logged as fatal and its message is
                    // returned without trying the copy.
                    _message = ex.Message;
                    LoggerAsync.Current.LogFatalError(ex);
                    return _message;
                }
            }

            try
            {
                mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    mainwin.progressBar.Value = 40;
                    mainwin.lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_ReadingDatabaseFile;
                }));
                // Pauses for one second after the "reading" label is shown.
                Thread.Sleep(1000);

                // Only the file-name part of DatabaseName is used for the target inside the backup
                // folder.
                string _dbFile = Path.Combine(backupDir, Path.GetFileName(AppBaseSettings.DatabaseName));
                if (File.Exists(_dbFile))
                {
                    String s = Helper.GetDateTimeStamp() + ".FDB";
                    // An existing copy is kept by inserting the timestamp before ".FDB", so
                    // "X.FDB" is renamed to "X<stamp>.FDB" before the new copy is written.
                    File.Move(_dbFile, _dbFile.Replace(".FDB", s));
                }
                // The third argument allows File.Copy to overwrite a file already at the target
                // path.
                File.Copy(AppBaseSettings.DatabaseName, _dbFile, true);
                mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    mainwin.progressBar.Value = 100;
                    mainwin.lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_GenerateTSBFile_PercentageComplete;
                }));
            }
            catch (Exception ex1)
            {
                // Any failure during the copy is logged as fatal and its message returned; the
                // progress bar stays at its last value.
                _message = ex1.Message;
                LoggerAsync.Current.LogFatalError(ex1);
            }
            return _message;
        }
        /// <summary>
        /// Takes the window into _mainWin, sets a 0–100 bar at 5, and picks the backup or restore
        /// label; any other enum value leaves the label unchanged.
        /// </summary>
        private static void SetPrcessBarInit(MainWindow mainwin, SQLDatabaseEnum databaseenum)
        {
            _mainWin = mainwin;
            _mainWin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _mainWin.progressBar.IsIndeterminate = false;
                _mainWin.progressBar.Maximum = 100;
                _mainWin.progressBar.Value = 5;
                switch (databaseenum)
                {
                    case SQLDatabaseEnum.Backup:
                        _mainWin.lblProgress.Text = String.Format(TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_DatabaseBackup_Percentage, 5);
                        break;
                    case SQLDatabaseEnum.Restore:
                        _mainWin.lblProgress.Text = String.Format(TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_DatabaseRestore_Percentage, 5);
                        break;
                }
            }));
        }
        /// <summary>
        /// This method restore Database from a copy for 3.0 version.
        /// </summary>
        public static string RestoreDatabase(string backupFilePath, MainWindow mainwin)

        {
            SetPrcessBarInit(mainwin, SQLDatabaseEnum.Restore);
            string _message = "";
            try
            {
                mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    mainwin.progressBar.Value = 40;
                    mainwin.lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_ReadingDatabaseFile;
                }));

                // The aside name has the form "OBDAVIO_<stamp>.FDB".
                string _tempDBBackup = String.Format("OBDAVIO_{0}.FDB", DateTime.Now.ToString("yyyyMMddhhmmss"));
                // The live file is moved aside before the copy, and moved back if the copy fails.
                string _movedDB = AppBaseSettings.DatabaseName.Replace("TCS.FDB", _tempDBBackup);
                // The moved-aside file is not removed after a successful restore.
                File.Move(AppBaseSettings.DatabaseName, _movedDB);
                try
                {
                    File.Copy(backupFilePath, AppBaseSettings.DatabaseName, true);
                }
                catch
                {
                    // Any partial copy is deleted first, because File.Move does not overwrite an
                    // existing target.
                    File.Delete(AppBaseSettings.DatabaseName);
                    File.Move(_movedDB, AppBaseSettings.DatabaseName);
                    // The rethrown exception reaches the outer catch, where it is logged and
                    // returned as the message.
                    throw;
                }

                mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    mainwin.progressBar.Value = 100;
                    mainwin.lblProgress.Text = String.Format(TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_DatabaseRestore_Percentage, 100);
                }));
            }
            catch (Exception ex)
            {
                // Every failure ends up here, including a failed first move, and its message
                // becomes the return value.
                LoggerAsync.Current.LogError(ex);
                _message = ex.Message;
            }
            return _message;
        }
        /// <summary>
        /// Method to generate a random file name if the original exists
        /// </summary>
        /// <param name="path"></param>
        /// <param name="destinationName"></param>
        /// <param name="extension"></param>
        /// <param name="postfix"></param>
        /// <returns></returns>
        private static string GetDestinationName(string path, string destinationName, string extension, string postfix = "")
        {
            // Returns a full path: the directory plus the name plus the extension.
            string _fileName = Path.Combine(path, destinationName + extension);

            if (File.Exists(_fileName))
            {
                // If the name is already taken, a new "OBDAVIO_" name is tried with the first
                // four GUID characters and the postfix, and this repeats until a name is free.
                return GetDestinationName(path, String.Format("OBDAVIO_{0}{1}", Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Substring(0, 4), postfix), extension, postfix);
            }
            else
            {
                return _fileName;
            }
        }
        /// <summary>
        /// Switches the database to single user, rolling back other sessions, then repairs it and
        /// allows data loss. If a step fails, the error is logged and thrown on to the caller; the
        /// database is set back to multi user either way.
        /// </summary>
        public static void ReapirDatabase()
        {
            // One command object, opened on the master connection string, is reused for each
            // statement, including the one in finally.
            using (SqlConnection dbConnection = new SqlConnection(AppBaseSettings.DBMasterConnectionString))
            {
                dbConnection.Open();
                SqlCommand cmd = dbConnection.CreateCommand();
                cmd.Connection = dbConnection;
                try
                {
                    // "USE OBDAVIO" makes the connection one of the sessions that SINGLE_USER
                    // keeps.
                    cmd.CommandText = "USE OBDAVIO";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "ALTER DATABASE OBDAVIO SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "DBCC CheckDB ('OBDAVIO', REPAIR_ALLOW_DATA_LOSS)";
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                    throw;
                }
                finally
                {
                    cmd.CommandText = "ALTER DATABASE OBDAVIO SET MULTI_USER";
                    // If this statement throws, its exception replaces any exception coming from
                    // the try block.
                    cmd.ExecuteNonQuery();
                }
            }
        }
        public static int AttachDataBase(string path, string DataBaseName, out string message)
        {
             SqlParameter[] _Paras = new SqlParameter[4];
            
            _Paras[0] = new SqlParameter("@DataBaseName", SqlDbType.NVarChar, 255);
            _Paras[0].Value = DataBaseName;
            
            _Paras[1] = new SqlParameter("@Path", SqlDbType.NVarChar, 255);
            // A backslash is appended to the path, and the file names are built from the database
            // name: "Data" gives "Data.mdf" and "Data_log.ldf".
            _Paras[1].Value = path + "\\";


            _Paras[2] = new SqlParameter("@DataFileName", SqlDbType.NVarChar, 255);
            _Paras[2].Value = DataBaseName + ".mdf";
            
            _Paras[3] = new SqlParameter("@LogFileName", SqlDbType.NVarChar, 255);
            _Paras[3].Value = DataBaseName + "_log.ldf";


            // Returns the stored procedure's ExecuteNonQuery count, or 0 with the error text in
            // message.
            return ExecSPNonQueryWithParameters("spAttachDataBase", _Paras, AppBaseSettings.DBMasterConnectionString, out message);
        }
        /// <summary>
        /// Method to Execute stored procedures
        /// </summary>
        /// <param name="comText"></param>
        /// <param name="parameters"></param>
        /// <param name="conn"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static int ExecSPNonQueryWithParameters(string comText, SqlParameter[] parameters, string conn, out string message)
        {
            message = "";
            SqlCommand command = new SqlCommand();
            CreateCommand(command, comText, parameters, conn);
            // Opening happens before the try, so a failure to connect is thrown to the caller
            // rather than returned in message.
            command.Connection.Open();

            try
            {
                return command.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                message = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return 0;
            }
            finally
            {
                // The connection is closed on success and on error, after it has been opened.
                command.Connection.Close();
            }
        }
        public static void CreateCommand(SqlCommand com, string comText, SqlParameter[] parms, string conn)
        {
            CreateCommand(com, comText, conn);
            // A null array adds no parameters; otherwise only parameters whose values pass
            // IsNotAbsence are added, so null, zero and blank values are left off the command.
            for (int i = 0; (parms != null) && (i < parms.Length); i++)
            {
                if (IsNotAbsence(parms[i].Value))
                {
                    com.Parameters.Add(parms[i]);
                }
            }
        }
        public static void CreateCommand(SqlCommand com, string comText, string conn)
        {
            if (com == null)
            {
                com = new SqlCommand();
            }
            // Each call sets the command to StoredProcedure and attaches a new, unopened
            // connection built from conn.
            com.CommandText = comText;
            com.CommandType = CommandType.StoredProcedure;
            com.Connection = new SqlConnection(conn);
        }
        /// <summary>
        /// Returns false for null, a zero char, Int32 or Int16, a zero decimal, or a string that is
        /// empty after trimming; every other value gives true, so a zero long or a false bool
        /// counts as present.
        /// </summary>
        public static bool IsNotAbsence(Object obj)
        {
            string fullname = null;

            if (obj == null)
            {
                return false;
            }

            if (obj.GetType().IsPrimitive)
            {
                fullname = obj.GetType().ToString();

                if (fullname.Equals("System.Char"))
                {
                    return Convert.ToChar(obj) != 0;
                }
                else if (fullname.Equals("System.Int32"))
                {
                    return Convert.ToInt32(obj) != 0;
                }
                else if (fullname.Equals("System.Int16"))
                {
                    return Convert.ToInt16(obj) != 0;

                }
            }
            else
            {
                fullname = obj.GetType().ToString();

                if (obj.GetType().ToString().Equals("System.Decimal"))
                {
                    return Convert.ToDecimal(obj) != decimal.Zero;
                }
                else if (obj.GetType().ToString().Equals("System.String"))
                {
                    return Convert.ToString(obj).Trim().Length != 0;
                }
            }
            return true;
        }
        public static int DetachDataBase(string InstanceName, out string message)
        {
            SqlParameter[] _Paras = new SqlParameter[1];

            _Paras[0] = new SqlParameter("@DataBaseName", SqlDbType.NVarChar, 255);
            _Paras[0].Value = InstanceName;

            // Calls spDetachDataBase on the master connection with the name as its only parameter,
            // returning the count, or 0 with a message.
            return ExecSPNonQueryWithParameters("spDetachDataBase", _Paras, AppBaseSettings.DBMasterConnectionString, out message);
        }
        public static bool RenameDataBaseFiles(string path, string serverName, string InstanceName, string oldName)
        {
            try
            {
                // Renames "<InstanceName>.mdf" to "<oldName>.mdf" in the same folder; a missing
                // file is skipped.
                FileInfo file = new FileInfo(System.IO.Path.Combine(path, InstanceName + ".mdf"));

                if (file.Exists)
                {
                    file.MoveTo(System.IO.Path.Combine(path, oldName) + ".mdf");
                }

                file = new FileInfo(System.IO.Path.Combine(path, InstanceName + "_log.ldf"));

                if (file.Exists)
                {
                    // The log file is renamed separately, so if this step fails the data file
                    // stays renamed.
                    file.MoveTo(System.IO.Path.Combine(path, oldName + "_log.ldf"));
                }

                return true;
            }
            catch
            {
                // Any exception from either rename gives false.
                return false;
            }
        }
    }
}
