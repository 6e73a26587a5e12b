/*
 * Builds and runs SQL Server commands for derived data classes, either as stored procedures or as
 * text queries. A command and, for stored procedures, a connection are created on first use and
 * kept per instance. Each execute method reuses that command: it clears the command's parameters,
 * points it at a connection, opens the connection, runs the command, and closes the connection in
 * a finally block. Stored-procedure parameters pass through IsNotAbsence, which drops null, zero
 * and blank values before they reach the command. Text-query parameters are added as given.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace GaitPlate.DataAccess
{
    public class DataAccess
    {
        /// <summary>
        /// Static, so one instance is shared by the whole process; only GetInstance assigns it.
        /// </summary>
        private static DataAccess _instance;
        private readonly string _connectionString;

        /// <summary>
        /// Made on first use and reused by every CreateCommand call on this instance;
        /// ExecSPNonQueryWithParameters opens and closes it around each run.
        /// </summary>
        private SqlConnection _sqlConnection;
        /// <summary>
        /// Reused by both ExecuteNonQuery overloads and by ExecSPNonQueryWithParameters, which is
        /// why each of them clears its parameters before building the command.
        /// </summary>
        private SqlCommand _sqlCommand;

        /// <summary>
        /// The first call creates the instance; later calls return that same instance, whatever
        /// connection string they pass.
        /// </summary>
        public static DataAccess GetInstance(string connectionString)
        {
            return _instance ?? (_instance = new DataAccess(connectionString));
        }

        protected DataAccess(string connectionString)
        {
            _connectionString = connectionString;
        }

        private SqlConnection GetSqlConnection()
        {
            return _sqlConnection ?? (_sqlConnection = new SqlConnection(_connectionString));
        }

        private SqlCommand GetSqlCommand()
        {
            return _sqlCommand ?? (_sqlCommand = new SqlCommand());
        }

        /// <summary>
        /// Marks the command as a stored procedure bound to the shared _sqlConnection. Parameters
        /// already on the command are left as they are.
        /// </summary>
        protected void CreateCommand(SqlCommand sqlCommand, string comText)
        {
            if (sqlCommand == null)
            {
                sqlCommand = new SqlCommand();
            }
            try
            {
                sqlCommand.CommandText = comText;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Connection = GetSqlConnection();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike CreateCommand, this gives the command a new SqlConnection on every call, so text
        /// queries never use the shared connection.
        /// </summary>
        protected void CreateQuery(SqlCommand sqlCommand, string comText)
        {
            if (sqlCommand == null)
            {
                sqlCommand = new SqlCommand();
            }
            try
            {
                sqlCommand.CommandText = comText;
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Connection = new SqlConnection(_connectionString);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a new command with its own connection, which the caller must open and close.
        /// </summary>
        protected SqlCommand CreateQuery(string comText)
        {
            var cm = new SqlCommand
            {
                CommandText = comText,
                CommandType = CommandType.Text,
                Connection = new SqlConnection(_connectionString)
            };
            return cm;
        }

        /// <summary>
        /// Runs through parms once, and a null list adds nothing. Only values that IsNotAbsence
        /// accepts are attached, so this path never sends a null, zero or blank value.
        /// </summary>
        private void CreateCommand(SqlCommand com, string comText, IList<SqlParameter> parms)
        {
            CreateCommand(com, comText);
            for (int i = 0; parms != null && i < parms.Count; i++)
            {
                if (IsNotAbsence(parms[i].Value))
                {
                    com.Parameters.Add(parms[i]);
                }
            }
        }

        /// <summary>
        /// Returns false for null, for a decimal, int or short equal to zero, for '\0', and for a
        /// string that is empty after trimming. Every other value counts as present, including a
        /// long 0, a false bool and a byte array of any length. Types are matched by their full
        /// names: an int 0 gives "System.Int32" and returns false, while a long 0 gives
        /// "System.Int64" and falls through to true.
        /// </summary>
        private bool IsNotAbsence(object obj)
        {
            if (obj == null) //empty object
            {
                return false;
            }
            if (!obj.GetType().IsPrimitive) //if not primitive
            {
                if (obj.GetType().ToString().Equals("System.Decimal"))
                {
                    return Convert.ToDecimal(obj) != 0;
                }
                if (obj.GetType().ToString().Equals("System.String"))
                {
                    return Convert.ToString(obj).Trim().Length != 0;
                }
                return true;
            }
            var tyname = obj.GetType().ToString();
            if (tyname.Equals("System.Char"))
            {
                return Convert.ToChar(obj) != '\0';
            }
            if (tyname.Equals("System.Int32"))
            {
                return Convert.ToInt32(obj) != 0;
            }
            if (tyname.Equals("System.Int16"))
            {
                return Convert.ToInt16(obj) != 0;
            }
            return true;
        }

        protected int ExecuteNonQuery(string commandText)
        {
            var command = GetSqlCommand();
            // Clears parameters left on the shared command by an earlier call. Without this, those
            // parameters would be sent again with this query.
            command.Parameters.Clear();
            CreateQuery(command, commandText);
            command.Connection.Open();
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                // The connection is closed here even when the query throws.
                command.Connection.Close();    
            }
        }

        protected int ExecuteNonQuery(string commandText, params SqlParameter[] parameters)
        {
            var command = GetSqlCommand();
            command.Parameters.Clear();
            CreateQuery(command, commandText);
            // When the array is null it is skipped, and the query runs with no parameters.
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            command.Connection.Open();
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                command.Connection.Close();
            }
        }

        /// <summary>
        /// Runs a stored procedure and returns its affected row count. Any exception while
        /// executing is passed on to the caller after the connection is closed. Errors
        /// from opening the connection are not caught.
        /// </summary>
        protected int ExecSPNonQueryWithParameters(string comText, SqlParameter[] parameters)
        {
            var command = GetSqlCommand();
            command.Parameters.Clear();
            // Binds the shared connection and keeps only the parameters that IsNotAbsence accepts.
            CreateCommand(command, comText, parameters);
            command.Connection.Open();
            try
            {
                return command.ExecuteNonQuery();
            }
            catch (Exception )
            {
                throw;
            }
            finally
            {
                command.Connection.Close();    
            }
        }
    }
}
