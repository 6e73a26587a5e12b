/*
 * Runs stored procedures against the TCS Firebird database kept under the public Documents folder.
 * Every call builds a fresh connection string, command and connection, opens the connection,
 * executes, and closes it in a finally block. A language parameter is always bound first as
 * DBNull, and any caller parameter whose value counts as absent is left off the command entirely.
 * PrepareTable returns null on any failure. The Exec methods rethrow errors as a plain Exception
 * that carries only the original message.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using FirebirdSql.Data.FirebirdClient;

namespace BelleRoEx.Classes
{
    public static class HelperDAC
    {
        /// <summary>
        /// Set to the machine name on each SetConnectionString call. It stays null until the first
        /// call.
        /// </summary>
        public static string ServerName;

        /// <summary>
        /// Connection settings from BelleRoEx.exe.config (TCSDatabase) that override the ones below,
        /// e.g. a Firebird server and its password.
        /// </summary>
        private static readonly string DatabaseSetting = System.Configuration.ConfigurationManager.AppSettings["TCSDatabase"];

        public static string SetConnectionString()
        {
            ServerName = Environment.MachineName;
            string tcsDatabase = Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("public"), "Documents"), @"TCS\TCS.FDB");
            // ServerType 1 selects the embedded engine, so the machine name given as data source
            // is not contacted as a server. The config setting is appended last, and when it is
            // missing nothing is added. Pooling is on here, so Close returns the connection to the
            // pool.
            return "ServerType = 1; data source = " + ServerName + "; " + "initial catalog = " + tcsDatabase + "; " + "user id = sysdba; " +
                    "password = masterkey;client library=fbclient.dll;Pooling=true;Charset=UTF8;" + DatabaseSetting;


        }
        public static void CreateCommand(FbCommand sqlCommand, string comText)
        {
            // Reassigning the parameter does not reach the caller. The methods below always pass
            // in a command they created, which this fills in.
            if (sqlCommand == null) sqlCommand = new FbCommand();
            try
            {
                sqlCommand.CommandText = comText;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                // Each command gets its own new connection.
                sqlCommand.Connection = new FbConnection(SetConnectionString());
            }
            catch { }
        }
        public static DataSet PrepareTable(string comText)
        {
            DataSet ds = new DataSet();
            FbDataAdapter dataAdapter = new FbDataAdapter();
            FbCommand sqlCommand = new FbCommand();
            CreateCommand(sqlCommand, comText);
            try
            {
                sqlCommand.Connection.Open();
                dataAdapter.SelectCommand = sqlCommand;
                // The filled table is named after the procedure text, so callers find it as
                // ds.Tables[comText].
                dataAdapter.Fill(ds, comText);
            }
            catch
            {
                return null;
            }
            finally
            {
                sqlCommand.Connection.Close();
            }

            return ds;
        }
        public static DataSet ExecSPWithParameters(string comText, FbParameter[] parameters)
        {
            DataSet ds = new DataSet();
            FbDataAdapter dataAdapter = new FbDataAdapter();
            FbCommand sqlCommand = new FbCommand();
            // Open sits outside the try, so a connection failure reaches the caller as the
            // original exception, not rewrapped.
            CreateCommand(sqlCommand, comText, parameters);
            // Allows 300 seconds for the procedure to run.
            sqlCommand.CommandTimeout = 300;
            sqlCommand.Connection.Open();
            dataAdapter.SelectCommand = sqlCommand;

            try
            {
                dataAdapter.Fill(ds, comText);
                return ds;
            }
            catch (SqlException e)
            {
                // Wrapping keeps only the message, so the original exception type, stack trace and
                // inner exception are lost to the caller.
                throw (new Exception(e.Message));
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
            finally
            {
                sqlCommand.Connection.Close();
            }
        }
        public static int ExecSPNonQueryWithParameters(string comText, FbParameter[] parameters)
        {
            FbCommand sqlCommand = new FbCommand();
            CreateCommand(sqlCommand, comText, parameters);
            sqlCommand.Connection.Open();
            try
            {
                return sqlCommand.ExecuteNonQuery();
            }
            catch (FbException e)
            {
                throw new Exception(e.Message);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                sqlCommand.Connection.Close();
            }
        }
        public static object ExecSPScalarWithParameters(string comText, FbParameter[] parameters)
        {
            FbCommand sqlCommand = new FbCommand();
            CreateCommand(sqlCommand, comText, parameters);
            sqlCommand.Connection.Open();
            try
            {
                // Returns the first column of the first row the procedure yields.
                return sqlCommand.ExecuteScalar();
            }
            catch (SqlException e)
            {
                throw new Exception(e.Message);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                sqlCommand.Connection.Close();
            }
        }
        public static void CreateCommand(FbCommand com, string comText, FbParameter[] parms)
        {
            CreateCommand(com, comText);
            // The procedures take the language first, as DataAccess binds it; the updater has none.
            com.Parameters.AddWithValue("@lang", DBNull.Value);
            // A parameter is skipped rather than sent as zero. For example, an Int32 parameter
            // with value 0 or a string of spaces never reaches the procedure, so it receives its
            // default.
            for (int i = 0; parms != null && i < parms.Length; i++)
                if (IsNotAbsence(parms[i].Value))
                    com.Parameters.Add(parms[i]);
        }
        /// <summary>
        /// Only null, '\0', Int32 or Int16 zero, decimal zero and blank strings count as absent. A
        /// long or double 0, false, and DateTime values are always kept.
        /// </summary>
        public static bool IsNotAbsence(object obj)
        {
            if (obj == null)
                return false;
            if (obj.GetType().IsPrimitive)
            {
                switch (obj.GetType().ToString())
                {
                    case "System.Char":
                        return Convert.ToChar(obj) != '\0';
                    case "System.Int32":
                        return Convert.ToInt32(obj) != 0;
                    case "System.Int16":
                        return Convert.ToInt16(obj) != 0;
                    default:
                        return true;
                }
            }
            obj.GetType().ToString();
            // Decimal is not a primitive type, so it needs this check outside the switch above.
            if (obj.GetType().ToString() == "System.Decimal")
                return Convert.ToDecimal(obj) != Decimal.Zero;
            // The string is trimmed first, so whitespace-only text counts as absent just like an
            // empty string.
            if (obj.GetType().ToString() == "System.String")
                return Convert.ToString(obj).Trim().Length != 0;
            return true;
        }
    }
}
