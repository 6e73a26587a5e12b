/*
 * Wraps ADO.NET access for the installer: SQL Server stored procedures and bulk loads through
 * SqlClient, and Firebird text statements and scripts through the Firebird client. Each execute
 * method builds its command through a CreateCommand or CreateTextCommand overload, which attaches
 * a new, unopened connection. The method then opens that connection, runs the command and closes
 * it in a finally block. Most methods turn a database error into an out message plus a failure
 * value (null, 0, false or a possibly empty table) rather than throwing, so callers must check
 * message. Connection strings are passed per call; the static ConnectionString property is
 * separate, process-wide state.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;
using System.IO;
using System.Linq;
using FirebirdSql.Data.Isql;
using FirebirdSql.Data.FirebirdClient;
using System.Drawing;
using System.Drawing.Imaging;
using TCSInstaller;
using welvario.logger;

namespace TCSInstaller
{
    public static class HelperDAC
    {
        /// <summary>
        /// Backing field for ConnectionString; being static, one value is shared by every caller in
        /// the process.
        /// </summary>
        private static string _ConnectionString;

        public static string ConnectionString
        {
            set { _ConnectionString = value; }
            get { return _ConnectionString; }
        }

        /// <summary>
        /// Builds a stored-procedure command and adds only the parameters IsNotAbsence accepts. A
        /// parameter whose value is null, zero or blank is left off, so the call relies on the
        /// procedure's declared default for it. A null parms array adds nothing.
        /// </summary>
        public static void CreateCommand(SqlCommand com, string comText, SqlParameter[] parms, string conn)
        {
            CreateCommand(com, comText, conn);

            for (var i = 0; ((parms != null) && (i < parms.Length)); i++)
            {
                if (IsNotAbsence(parms[i].Value))
                {
                    com.Parameters.Add(parms[i]);
                }
            }
        }

        /// <summary>
        /// Unlike the SqlCommand overload, every parameter is added, zero and empty values included,
        /// because a Firebird text statement has no default for a parameter it names.
        /// </summary>
        public static void CreateTextCommand(FbCommand com, string comText, FbParameter[] parms, string conn)
        {
            CreateTextCommand(com, comText, conn);
            for (var i = 0; ((parms != null) && (i < parms.Length)); i++)
            {
                com.Parameters.Add(parms[i]);
            }
        }


        /// <summary>
        /// Sets up com as a stored-procedure call on a new, unopened SqlConnection built from conn;
        /// the caller opens and closes that connection. CommandTimeout 0 removes the time limit on
        /// execution.
        /// </summary>
        public static void CreateCommand(SqlCommand com, string comText, string conn)
        {
            if (com == null)
            {
                com = new SqlCommand();
            }
            com.CommandText = comText;
            com.CommandType = CommandType.StoredProcedure;
            com.Connection = new SqlConnection(conn);
            com.CommandTimeout = 0;
        }

        /// <summary>
        /// Firebird counterpart: the text runs as a plain SQL statement on a new, unopened
        /// FbConnection, with CommandTimeout 0.
        /// </summary>
        public static void CreateTextCommand(FbCommand com, string comText, string conn)
        {
            if (com == null)
            {
                com = new FbCommand();
            }
            com.CommandText = comText;
            com.CommandType = CommandType.Text;
            com.Connection = new FbConnection(conn);
            com.CommandTimeout = 0;
        }

        /// <summary>
        /// Runs comText as a parameterless stored procedure and returns its result sets in a
        /// DataSet, the first table named after comText. On any error it returns null and puts the
        /// exception text in message; the finally block closes the connection in both cases.
        /// </summary>
        public static DataSet PrepareTable(string comText, string conn, out string message)
        {
            message = "";
            var ds = new DataSet();
            var da = new SqlDataAdapter();
            var cmd = new SqlCommand();
            cmd.CommandTimeout = 0;
            CreateCommand(cmd, comText, conn);
            try
            {
                cmd.Connection.Open();
                da.SelectCommand = cmd;
                da.Fill(ds, comText);
            }
            catch (SqlException sEx)
            {
                message = sEx.Message;
                return null;
            }
            catch (Exception e)
            {
                message = e.Message;
                return null;
            }
            finally
            {
                cmd.Connection.Close();
            }
            return ds;
        }

        /// <summary>
        /// Decides whether a parameter value counts as supplied. Null gives false. A decimal must
        /// be nonzero, a string must hold a non-whitespace character, a char must not be '\0', and
        /// Int32 and Int16 values must be nonzero. Every other type counts as present. For example,
        /// 0L, 0.0, false and DBNull.Value return true, while 0, 0m and "  " return false.
        /// </summary>
        public static bool IsNotAbsence(object obj)
        {
            var res = false;

            if (obj == null)
            {
                return res;
            }
            if (!obj.GetType().IsPrimitive)
            {
                var objType = obj.GetType().ToString();
                if (obj.GetType().ToString().Equals("System.Decimal"))
                {
                    return (Convert.ToDecimal(obj) != decimal.Zero);
                }
                return (!(objType.Equals("System.String") && Convert.ToString(obj).Trim().Length == 0));
            }
            var objTypePrimitive = obj.GetType().ToString();
            if (objTypePrimitive.Equals("System.Char"))
            {
                return (Convert.ToChar(obj) != char.MinValue);
            }
            if (objTypePrimitive.Equals("System.Int32"))
            {
                return (Convert.ToInt32(obj) != 0);
            }
            // Reached only for primitives other than char and Int32: true unless the value is an
            // Int16 equal to zero.
            return (!(objTypePrimitive.Equals("System.Int16")) || (Convert.ToInt16(obj) != 0));
        }

        /// <summary>
        /// Runs a stored procedure with the filtered parameters and returns its result sets, or
        /// null with message set on failure. The connection is opened before the try, so a failure
        /// to open reaches the caller as an exception instead of being reported through message.
        /// </summary>
        public static DataSet ExecSPWithParameters(string comText, SqlParameter[] parameters, string conn, out string message)
        {
            message = "";
            var ds = new DataSet();
            var da = new SqlDataAdapter();
            var cmd = new SqlCommand();
            CreateCommand(cmd, comText, parameters, conn);
            cmd.CommandTimeout = 0;
            cmd.Connection.Open();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(ds, comText);
                return ds;
            }
            catch (SqlException sEx)
            {
                message = sEx.Message;
                return null;
            }
            catch (Exception e)
            {
                message = e.Message;
                return null;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Returns the count ExecuteNonQuery reports. On error it returns 0 with message set, so
        /// only message tells a failure apart from a call that touched no rows. Open is again
        /// outside the try.
        /// </summary>
        public static int ExecSPNonQueryWithParameters(string comText, SqlParameter[] parameters, string conn, out string message)
        {
            message = "";
            var cmd = new SqlCommand();
            CreateCommand(cmd, comText, parameters, conn);
            cmd.Connection.Open();
            cmd.CommandTimeout = 0;
            try
            {
                return cmd.ExecuteNonQuery();
            }
            catch (SqlException sEx)
            {
                message = sEx.Message;
                return 0;
            }
            catch (Exception e)
            {
                message = e.Message;
                return 0;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Runs comText as a Firebird text statement with every given parameter and returns the
        /// affected-row count, or 0 with message on error.
        /// </summary>
        public static int ExecTextCommandWithParameters(string comText, FbParameter[] parameters, string conn, out string message)
        {
            message = "";
            FbCommand cmd = new FbCommand();
            CreateTextCommand(cmd, comText, parameters, conn);
            cmd.Connection.Open();

            try
            {
                return cmd.ExecuteNonQuery();
            }
            catch (FbException sEx)
            {
                message = sEx.Message;
                return 0;
            }
            catch (Exception e)
            {
                message = e.Message;
                return 0;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Runs a Firebird query and loads the reader into a DataTable. On error the table is still
        /// returned, empty or partly loaded, so a non-empty message is the only sign of failure.
        /// </summary>
        public static DataTable GetDataTextCommandWithParameters(string comText, FbParameter[] parameters, string conn, out string message)
        {
            message = "";
            FbCommand cmd = new FbCommand();
            CreateTextCommand(cmd, comText, parameters, conn);
            cmd.Connection.Open();
            DataTable dt = new DataTable();
            try
            {
                FbDataReader dr = cmd.ExecuteReader();
                dt.Load(dr);
                return dt;
            }
            catch (FbException sEx)
            {
                message = sEx.Message;
                return dt;
            }
            catch (Exception e)
            {
                message = e.Message;
                return dt;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }


        /// <summary>
        /// Reports whether master.dbo.sysdatabases lists a database named dbName. The name is
        /// passed as a parameter, with null becoming an empty string. Any error yields false with
        /// the exception text in message.
        /// </summary>
        public static bool CheckDatabaseExists(string ConnectionString, string dbName, out string message)
        {
            message = "";

            string sqlCreateDBQuery;
            bool result = false;

            sqlCreateDBQuery = "select * from master.dbo.sysdatabases where name=@name";

            using (SqlConnection tmpConn = new SqlConnection(ConnectionString))
            {

                try
                {
                    tmpConn.Open();

                    using (SqlCommand sqlCmd = new SqlCommand(sqlCreateDBQuery, tmpConn))
                    {
                        sqlCmd.Parameters.AddWithValue("@name", dbName ?? string.Empty);
                        SqlDataReader rows = sqlCmd.ExecuteReader();
                        result = rows.HasRows;
                        rows.Close();
                    }
                    tmpConn.Close();
                    return result;

                }
                catch (SqlException sEx)
                {
                    message = sEx.Message;
                    return false;
                }
                catch (Exception e)
                {
                    message = e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Shared log4net logger; BulkCopy and ExecuteBatchScript write to it.
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(HelperDAC));

        /// <summary>
        /// Loads every row of source into destinationTableName with SqlBulkCopy inside one
        /// transaction. Returns true after commit. On a copy error it logs the exception and
        /// returns false, with a resource-string message naming the table followed by the exception
        /// text. Errors from opening the connection or from the delete are not caught here and
        /// reach the caller.
        /// </summary>
        public static bool BulkCopy(string connectionString, string destinationTableName, DataTable source, out string message, bool isAppend = false)
        {
            log.Info("Start BulkCopy "+ destinationTableName);
            message = "";
            using (SqlConnection destinationConnection = new SqlConnection(connectionString))
            {
                destinationConnection.Open();
                SqlTransaction transaction = destinationConnection.BeginTransaction();
                if (!isAppend)
                {
                    // Without isAppend, every existing row is deleted first, in the same transaction
                    // as the copy, so it is rolled back if the copy then fails. The table name is
                    // joined into the SQL text as given.
                    SqlCommand dcmd = new SqlCommand("Delete " + destinationTableName, destinationConnection, transaction);
                    dcmd.ExecuteNonQuery();
                }

                // Set up the bulk copy object. 
                // Note that the column positions in the source DataTable 
                // match the column positions in the destination table so 
                // there is no need to map columns. 
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(destinationConnection, SqlBulkCopyOptions.Default, transaction))
                {
                    // 0 removes the time limit on the bulk copy.
                    bulkCopy.BulkCopyTimeout = 0;
                    bulkCopy.DestinationTableName = destinationTableName;

                    try
                    {
                        // Write from the source to the destination.
                        bulkCopy.WriteToServer(source);
                        transaction.Commit();
                    }
                    catch (SqlException se)
                    {
                        message = message + string.Format(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_TableDataInsert_Error, destinationTableName) + "\n";
                        message = message + se.Message;
                        LoggerAsync.Current.LogError(se);
                        return false;
                    }
                    catch (Exception e)
                    {
                        message = message + string.Format(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_TableDataInsert_Error, destinationTableName) + "\n";
                        message = message + e.Message;
                        LoggerAsync.Current.LogError(e);
                        return false;
                    }
                    finally
                    {
                        // Runs after success and failure alike; after a failure the transaction
                        // was never committed.
                        destinationConnection.Close();
                    }
                }

            }
            log.Info("Complete BulkCopy " + destinationTableName);
            return true;
        }

        /// <summary>
        /// Same lookup as the overload above but without a message. Any error is swallowed and
        /// result is returned as it stood, which is false unless the reader had already run.
        /// </summary>
        public static bool CheckDatabaseExists(string ConnectionString, string dbName)
        {
            string sqlCreateDBQuery;
            bool result = false;

            sqlCreateDBQuery = "select * from master.dbo.sysdatabases where name=@name";

            using (SqlConnection tmpConn = new SqlConnection(ConnectionString))
            {

                try
                {
                    tmpConn.Open();

                    using (SqlCommand sqlCmd = new SqlCommand(sqlCreateDBQuery, tmpConn))
                    {
                        sqlCmd.Parameters.AddWithValue("@name", dbName ?? string.Empty);
                        SqlDataReader rows = sqlCmd.ExecuteReader();
                        result = rows.HasRows;
                        rows.Close();
                    }
                    tmpConn.Close();
                    return result;

                }
                catch
                {
                    return result;
                }
            }
        }

        /// <summary>
        /// Encodes the bitmap as PNG and stores the bytes, direction, id and connection string on a
        /// FlatbedImage. It returns whatever that object's InsertOne reports for instanceName.
        /// </summary>
        public static bool SaveImageDetails(Bitmap source, string Direction, string Id, string connectionString, string instanceName)
        {
            FlatbedImage image = new FlatbedImage();
            image.Direction = Direction;
            image.Id = Id;
            image.ConnectionString = connectionString;
            using (MemoryStream ms = new MemoryStream())
            {
                source.Save(ms, ImageFormat.Png);
                image.Image = ms.ToArray();
                return image.InsertOne(instanceName);
            }

        }

        /// <summary>
        /// Runs a Firebird SQL script file against connectionString. The placeholders NEWID() and
        /// GetDate() are replaced by quoted literals and the file is written back before parsing.
        /// The script on disk is therefore changed, and a second run finds literal values instead
        /// of placeholders. A missing file throws FileNotFoundException, and a script with no
        /// statements throws a plain Exception.
        /// </summary>
        public static void ExecuteBatchScript(string connectionString, string pathToScriptFile)
        {
            if (!File.Exists(pathToScriptFile))
                throw new FileNotFoundException("Script file not found", pathToScriptFile);

            using (var connection = new FbConnection(connectionString))
            {
                try
                {
                    connection.Open();
                    string[] allLines = File.ReadAllLines(pathToScriptFile);
                    for (int i = 0; i < allLines.Length; i++)
                    {
                        // Both placeholder kinds are replaced on each line. Each line gets its own
                        // new GUID.
                        if (allLines[i].Contains("NEWID()"))
                        {
                            // The GUID is written as 32 hex digits in hyphenated groups, inside
                            // single quotes.
                            allLines[i] = allLines[i].Replace("NEWID()", string.Format("'{0}'", System.Guid.NewGuid()));
                        }
                        // The local time is written as day.month.year,hour:minute:second, inside
                        // single quotes.
                        if (allLines[i].Contains("GetDate()"))
                        {
                            // Uses "HH", a 24-hour clock, so 14:05 is written as 14:05.
                            allLines[i] = allLines[i].Replace("GetDate()", "'"+DateTime.Now.ToString("dd'.'MM'.'yyyy,HH':'mm':'ss")+"'");
                        }
                    }

                    // The replaced lines overwrite the original script; the statements are then
                    // read back from disk.
                    File.WriteAllLines(pathToScriptFile, allLines);
                    FileInfo f = new FileInfo(pathToScriptFile);
                    FbScript fs = new FbScript(f.OpenText().ReadToEnd());
                    fs.Parse();
                    // Parse splits the text into statements; no results means there is nothing to
                    // run.
                    if (fs.Results.Count > 0)
                    {
                        FbBatchExecution fbe = new FbBatchExecution(connection);
                        fbe.AppendSqlStatements(fs);
                        fbe.Execute(true);
                    }
                    else
                    {
                        throw new Exception("No statement found in script file");
                    }
                }
                catch (FbException e)
                {
                    // Firebird errors are logged and then passed on to the caller.
                    log.Error(e);
                    throw;
                }

                finally
                {
                    // Runs on every outcome; exceptions other than FbException, such as the
                    // no-statement one, reach the caller without being logged here.
                    if (connection != null)
                        connection.Close();
                }
            }
        }
    }
}
