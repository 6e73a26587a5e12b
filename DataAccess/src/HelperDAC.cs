/*
 * Wraps Firebird ADO.NET access behind static helpers that build a command, give it a fresh
 * connection from the application connection string, run it and close that connection again.
 * Stored-procedure calls go through CreateCommand, which can put an @lang parameter holding the
 * active language first. Text commands go through CreateTextCommand, which drops parameters whose
 * values IsNotAbsence treats as empty. The query helpers return a DataSet, a reader, a scalar or a
 * count, and on most execution failures they log the exception and return null or 0 instead of
 * throwing. Two script runners parse multi-statement SQL and run it inside a transaction, and a
 * few helpers probe, back up or size the database.
 */
using Model;
using welvario.logger;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using TCSAppBase;
using DataAccess;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;

namespace DataAccess
{
    public static class HelperDAC
    {
        public const int SQL_ERROR_COLUMN_ALREADY_EXISTS = 2705;
        public const int SQL_ERROR_PRIMARY_KEY_EXISTS = 2627;
        public const int SQL_ERROR_OBJECT_ALREADY_EXISTS = 2714;
        public const int SQL_ERROR_INDEX_ALREADY_EXISTS = 1913;
        public const int SQL_ERROR_PRIMARY_KEY_ALREADY_EXISTS = 1779;


        /// <summary>
        /// Every connection created in this class is built from this one shared setting.
        /// </summary>
        public static string GetConnectionString()
        {
            return AppBaseSettings.DbConnectionString;
        }

        public static void CreateCommand(FbCommand FbCommand, string comText, bool isLanguage = true)
        {
            if (FbCommand == null)
                FbCommand = new FbCommand();

            if (isLanguage)
                FbCommand.Parameters.AddWithValue("@lang", AppSettings.ActiveLanguage);

            try
            {
                FbCommand.CommandText = comText;
                FbCommand.CommandType = CommandType.StoredProcedure; ;
                FbCommand.Connection = new FbConnection(GetConnectionString());
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }
        }

        public static void CreateTextCommand(FbCommand com, string comText)
        {
            if (com == null)
                com = new FbCommand();

            com.CommandText = comText;
            com.CommandType = CommandType.Text;
            com.Connection = new FbConnection(GetConnectionString());
        }

        /// <summary>
        /// Parameters are filtered through IsNotAbsence, so one whose value is null, zero or blank
        /// text is never attached. For example, a parameter holding 0 or "  " is skipped, while one
        /// holding 5 is added.
        /// </summary>
        public static void CreateTextCommand(FbCommand com, string comText, FbParameter[] parms)
        {
            CreateTextCommand(com, comText);

            if(parms == null || parms.Length == 0)
                return;

            var parabase = parms.Where(parameter => IsNotAbsence(parameter.Value));

            foreach (var parm in parabase)
                com.Parameters.Add(parm);
        }

        /// <summary>
        /// Runs a SQL query on its own connection and returns every result set. A null result,
        /// rather than an empty DataSet, signals a logged failure, and the finally block closes the
        /// connection on both paths.
        /// </summary>
        public static DataSet ExecuteQuery(string queryText)
        {
            DataSet set = new DataSet();

            FbDataAdapter adapter = new FbDataAdapter();
            FbCommand com = new FbCommand();

            CreateTextCommand(com, queryText);

            try
            {
                com.Connection.Open();
                adapter.SelectCommand = com;
                adapter.Fill(set);
                return set;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
            finally
            {
                com.Connection.Close();
            }
        }

        /// <summary>
        /// Calls a stored procedure with the caller's parameters and fills the DataSet. Fill names
        /// the first table after comText, so callers can look the result up by the procedure name.
        /// On failure both the procedure name and the exception are logged, and null is returned.
        /// </summary>
        public static DataSet ExecSPWithParameters(string comText, FbParameter[] parameters, bool isLanguage = true)
        {

            DataSet set = new DataSet();

            FbDataAdapter adapter = new FbDataAdapter();
            FbCommand com = new FbCommand();

            CreateCommand(com, comText, parameters, isLanguage);

            try
            {
                com.Connection.Open();
                adapter.SelectCommand = com;
                adapter.Fill(set, comText);
                return set;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(comText);
                LoggerAsync.Current.LogError(ex);
                return null;
            }
            finally
            {
                com.Connection.Close();
            }
        }

        public static DataSet Exec(string comText, bool isLanguage = true)
        {
            DataSet set = new DataSet();

            FbDataAdapter adapter = new FbDataAdapter();
            FbCommand com = new FbCommand();

            CreateCommand(com, comText, isLanguage);

            try
            {
                com.Connection.Open();
                adapter.SelectCommand = com;
                adapter.Fill(set, comText);
                return set;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
            finally
            {
                com.Connection.Close();
            }
        }

        /// <summary>
        /// CloseConnection ties the connection's lifetime to the returned reader, so the caller
        /// owns the reader and must dispose it to release the connection. On failure the connection
        /// is closed here and null is returned.
        /// </summary>
        public static FbDataReader ExecIntoReader(string comText, bool isLanguage = true)
        {
            FbCommand com = new FbCommand();

            CreateCommand(com, comText, isLanguage);

            try
            {
                com.Connection.Open();

                return com.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                com.Connection.Close();
                return null;
            }
        }

        public static int ExecSPNonQueryWithParameters(string comText, FbParameter[] parameters, bool isLanguage = true)
        {
            FbCommand com = new FbCommand();

            CreateCommand(com, comText, parameters, isLanguage);

            FbParameter result;
            result = com.Parameters.Add("@Result", FbDbType.Integer);
            result.Direction = ParameterDirection.ReturnValue;
            // Open sits outside the try, so a failure to connect propagates to the caller instead
            // of yielding 0.
            com.Connection.Open();
            try
            {
                foreach (FbParameter param in parameters)
                {
                }
                com.ExecuteNonQuery();
                // A null or DBNull return value and any logged execution error all produce 0, so
                // callers cannot tell them apart from a real result of 0.
                if (result != null && result.Value != null)
                    if (result != null && result.Value != DBNull.Value)
                        return Convert.ToInt32(result.Value);
                return 0;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return 0;
            }
            finally
            {
                com.Connection.Close();
            }
        }

        /// <summary>
        /// Returns the first column of the first row produced by the procedure, or null after a
        /// logged execution error. As with the non-query form, an error while opening the
        /// connection is thrown to the caller.
        /// </summary>
        public static object ExecSPScalarWithParameters(string comText, FbParameter[] parameters, bool isLanguage = true)
        {
            FbCommand com = new FbCommand();

            CreateCommand(com, comText, parameters, isLanguage);
            com.Connection.Open();
            try
            {
                return com.ExecuteScalar();
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
            finally
            {
                com.Connection.Close();
            }
        }

        public static void CreateCommand(FbCommand com, string comText, FbParameter[] parms, bool isLanguage = true)
        {
            // связали процедуру с командой
            CreateCommand(com, comText, isLanguage);

            // Добавили данные по процедуре
            for (int i = 0; (parms != null) && (i < parms.Length); i++)
                com.Parameters.Add(parms[i]);
        }

        /// <summary>
        /// Decides whether a value counts as supplied, matching types by their full name: null,
        /// decimal 0, whitespace-only strings, char '\0' and Int32 or Int16 zero return false.
        /// Every other value returns true, including types not checked here such as Int64 0, double
        /// 0.0 or false, so those are still sent.
        /// </summary>
        public static bool IsNotAbsence(object obj)
        {

            if (obj == null) return false;

            else
            {
                if (obj.GetType().IsPrimitive == false)
                {
                    if (obj.GetType().ToString().Equals("System.Decimal") == true)
                    {
                        decimal dec = Convert.ToDecimal(obj);
                        if (dec == new decimal(0)) return false;
                    }
                    else if (obj.GetType().ToString().Equals("System.String") == true)
                    {
                        if (Convert.ToString(obj).Trim().Length == 0) return false;
                    }

                }
                else
                {
                    string objType = obj.GetType().ToString();

                    if (objType.Equals("System.Char"))
                    {
                        if (Convert.ToChar(obj) == 0) return false;
                    }
                    else if (objType.Equals("System.Int32"))
                    {
                        if (Convert.ToInt32(obj) == 0) return false;
                    }
                    else if (objType.Equals("System.Int16"))
                    {
                        if (Convert.ToInt16(obj) == 0) return false;
                    }
                }
            }
            return true;
        }

        public static bool BackupDatabase(string destinationPath, string DBName, out string errorMsg)
        {
            errorMsg = "";
            // DBName is concatenated as given, while the path is quoted with its single quotes
            // doubled, so a path such as C:\bk's.bak becomes 'C:\bk''s.bak'. errorMsg stays empty
            // on success and holds the exception message on failure.
            string commBackupDb = string.Format("BACKUP DATABASE " + DBName + " TO DISK='{0}'", (destinationPath ?? "").Replace("'", "''"));

            FbConnection con = new FbConnection(GetConnectionString());
            FbCommand com = new FbCommand(commBackupDb, con);
            // The connection is opened outside the try, so a connection failure is thrown rather
            // than reported through errorMsg.
            con.Open();
            try
            {
                com.ExecuteNonQuery();
                return true;
            }
            catch (SqlException sqlEx)
            {
                LoggerAsync.Current.LogError(sqlEx);
                errorMsg = sqlEx.Message;
                return false;
            }
            catch (Exception e)
            {
                LoggerAsync.Current.LogError(e);
                errorMsg = e.Message;
                return false;
            }
            finally
            {
                con.Close();
            }
        }

        public static bool RestoreDatabase(string filePath, string DBName, out string errorMsg)
        {
            errorMsg = "";
            return true;
        }

        public static bool FindDatabase(string DBName)
        {
            // Returns true only when the file named by AppBaseSettings.DatabaseName exists and a
            // connection to it can be opened and closed again; any exception is logged and yields
            // false.
            try
            {
                if (System.IO.File.Exists(AppBaseSettings.DatabaseName))
                {
                    using (var con = new FbConnection(GetConnectionString()))
                        con.Open();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                LoggerAsync.Current.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Runs SQL text and returns the affected row count from ExecuteNonQuery. On an execution
        /// error it logs the exception, puts its message in message and returns 0.
        /// CreateTextCommand drops parameters with empty values before execution.
        /// </summary>
        public static int ExecTextCommandWithParameters(string comText, FbParameter[] parameters, out string message)
        {
            message = "";

            FbCommand com = new FbCommand();
            CreateTextCommand(com, comText, parameters);
            
            com.Connection.Open();
            try
            {
                return com.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                LoggerAsync.Current.LogError(ex);
                message = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                message = ex.Message;
                return 0;
            }
            finally
            {
                com.Connection.Close();
            }
        }

        /// <summary>
        /// Returns a new, unopened connection built from the shared connection string.
        /// </summary>
        public static FbConnection SetServerConnection(string databaseName)
        {
            return new FbConnection(GetConnectionString());
        }

        /// <summary>
        /// Выполняет скрипт на указанной БД. Возвращает 1 при успехе или 0 при ошибке.
        /// </summary>
        public static int ExecScript(string script, string databaseName, out string message)
        {
            try
            {
                using (FbConnection connection = SetServerConnection(databaseName))
                {
                if (connection.State == ConnectionState.Closed)
                    connection.Open();

                using (FbTransaction transaction = connection.BeginTransaction())
                {
                    // FbScript splits the script into statements and FbBatchExecution runs them.
                    // The CommandExecuting handler gives each generated command the transaction
                    // started above, so every statement runs within it. Execute is called with
                    // true for its auto-commit argument.
                    FbScript fscript = new FbScript(script);
                    FbCommand command = connection.CreateCommand();
                    command.Transaction = transaction;

                    fscript.Parse();

                    FbBatchExecution batch = new FbBatchExecution(command.Connection);
                    batch.AppendSqlStatements(fscript);
                    batch.CommandExecuting += (sender, args) => { args.SqlCommand.Transaction = transaction; };
                    batch.Execute(true);
                }
                }

                message = "";
                return 1;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                // When the exception wraps another, the inner message is reported instead of the
                // outer one.
                message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                return 0;
            }
        }

        /// <summary>
        /// Runs a script statement by statement on one connection and one transaction, returning
        /// the collected error texts. An empty list means every statement ran and the transaction
        /// was committed.
        /// </summary>
        public static List<string> ExecBatchScript(string script, Action<double> onUpdateProgress)
        {
            List<string> errors = new List<string>();

            // A null or empty script returns a single error without opening a connection.
            if(string.IsNullOrEmpty(script))
            {
                errors.Add("Script is empty");
                return errors;
            }

            try
            {
                using (FbConnection connection = new FbConnection(GetConnectionString()))
                {
                    if (connection.State == ConnectionState.Closed)
                        connection.Open();

                    using (FbTransaction transaction = connection.BeginTransaction())
                    {
                        FbScript fscript = new FbScript(script);

                        fscript.Parse();
                        // Statements run in script order. The first one that throws leaves the
                        // loop before Commit, so the transaction is disposed uncommitted and at
                        // most one error is recorded.
                        foreach (FbStatement statement in fscript.Results)
                        {
                            using (FbCommand command = new FbCommand(statement.Text, connection, transaction))
                            {
                                command.ExecuteNonQuery();
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (FbException sqlEx)
            {
                // Firebird errors get a prefix marking them as script errors; other exceptions
                // report the inner message when there is one.
                LoggerAsync.Current.LogError(sqlEx);
                errors.Add(string.Format("DB Script error. {0}.", sqlEx.Message));
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                errors.Add(ex.InnerException == null ? ex.Message : ex.InnerException.Message);
            }

            return errors;
        }

        /// <summary>
        /// Writes fixed values into two shared settings rather than measuring the database.
        /// </summary>
        public static void GetBbSize() 
        {
            AppSettings.CurrentDatabaseSize = 1000000000;
            AppBaseSettings.CurrentDatabaseAvailableSizeMB = 10000;
        }
    }
}
