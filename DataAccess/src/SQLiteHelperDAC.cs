/*
 * Runs SQL text against an SQLite file. Each call builds a connection string from the file path,
 * opens a new connection, runs one command and closes it. Queries fill a DataSet through a data
 * adapter, non-queries return an affected-row count and scalar calls return a single value.
 * Failures inside the try blocks are logged through LoggerAsync. PrepareTable then returns null,
 * while the other methods rethrow a plain Exception carrying only the original message.
 */
using System;
using System.Data;
using System.Data.SQLite;
using welvario.logger;

namespace DataAccess
{
    public static class SQLiteHelperDAC
    {
        /// <summary>
        /// For a file "data.db" this gives "Data Source=data.db;Version=3;".
        /// </summary>
        public static string SetConnectionString(string file)
        {
            return "Data Source=" + file + ";Version=3;";
        }

        /// <summary>
        /// Sets the command text and a new, unopened connection, so callers must open and close the
        /// connection themselves.
        /// </summary>
        public static void CreateCommand(SQLiteCommand sqlCommand,
          string comText, string file)
        {
            if (sqlCommand == null)
            {
                sqlCommand = new SQLiteCommand();

            }
            try
            {
                sqlCommand.CommandText = comText;
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Connection = new SQLiteConnection(SetConnectionString(file));
                
            }
            catch (Exception err)
            {
                LoggerAsync.Current.LogError(err);
            }
        }


        /// <summary>
        /// Returns null instead of throwing when the query fails, so callers must check the result.
        /// </summary>
        public static DataSet PrepareTable(string comText, string file)
        {
            DataSet ds = new DataSet();

            SQLiteDataAdapter objDA = new SQLiteDataAdapter();

            SQLiteCommand sqlCommand = new SQLiteCommand();
            CreateCommand(sqlCommand, comText, file);
            try
            {
                sqlCommand.Connection.Open();
                objDA.SelectCommand = sqlCommand;
                // The table is named after the SQL text itself. For example, the table filled by
                // SQLiteDAC.SelectAllOrders is named "Select * From tblorders".
                objDA.Fill(ds, comText);
            }
            catch (Exception err)
            {
                LoggerAsync.Current.LogError(err);
                return null;
            }
            finally
            {
                sqlCommand.Connection.Close();
            }
            return ds;
        }

        public static DataSet ExecSPWithParameters(string comText,
          SQLiteParameter[] parameters, string file)
        {
            DataSet ds = new DataSet();

            SQLiteDataAdapter objDA = new SQLiteDataAdapter();

            SQLiteCommand sqlCommand = new SQLiteCommand();
            CreateCommand(sqlCommand, comText, parameters, file);
            // The timeout is in seconds, so a query may run for up to five minutes.
            sqlCommand.CommandTimeout = 300;
            // The connection is opened before the try block. A failure to open therefore reaches
            // the caller unlogged and as the original exception type.
            sqlCommand.Connection.Open();
            objDA.SelectCommand = sqlCommand;

            try
            {
                objDA.Fill(ds, comText);
                return ds;
            }
            catch (SQLiteException err)
            {
                LoggerAsync.Current.LogError(err);
                throw new Exception(err.Message);
            }
            catch (Exception err)
            {
                LoggerAsync.Current.LogError(err);
                throw new Exception(err.Message);
            }
            finally
            {
                sqlCommand.Connection.Close();
            }
        }


        public static int ExecSPNonQueryWithParameters(string comText,
              SQLiteParameter[] parameters, string file)
        {
            SQLiteCommand sqlCommand = new SQLiteCommand();
            CreateCommand(sqlCommand, comText, parameters, file);
            sqlCommand.Connection.Open();
            try
            {
                // Returns the count of affected rows reported by ExecuteNonQuery.
                return sqlCommand.ExecuteNonQuery();

            }

            catch (SQLiteException err)
            {
                LoggerAsync.Current.LogError(err);
                throw new Exception(err.Message);
            }
            catch (Exception err)
            {
                LoggerAsync.Current.LogError(err);
                throw new Exception(err.Message);
            }
            finally
            {
                sqlCommand.Connection.Close();
            }
        }

        public static object ExecSPScalarWithParameters(string comText,
          SQLiteParameter[] parameters, string file)
        {
            SQLiteCommand sqlCommand = new SQLiteCommand();
            CreateCommand(sqlCommand, comText, parameters, file);
            sqlCommand.Connection.Open();
            try
            {
                // Returns the first column of the first row, or null when the query returns no
                // rows.
                return sqlCommand.ExecuteScalar();

            }

            catch (SQLiteException err)
            {
                LoggerAsync.Current.LogError(err);
                throw new Exception(err.Message);
            }
            catch (Exception err)
            {
                LoggerAsync.Current.LogError(err);
                throw new Exception(err.Message);
            }
            finally
            {
                sqlCommand.Connection.Close();
            }
        }

        public static void CreateCommand(SQLiteCommand com, string comText,
         SQLiteParameter[] parms, string file)
        {
            CreateCommand(com, comText, file);
            // Parameters whose value is null are skipped entirely, so the statement then
            // sees no value for that name.
            for (int i = 0; parms != null && i < parms.Length; i++)
            {
                if (parms[i].Value != null)
                {
                    com.Parameters.Add(parms[i]);
                }
            }
        }

        /// <summary>
        /// Returns false for null, a zero decimal, an empty or whitespace-only string, a '\0' char,
        /// or a zero int or short. Every other value returns true, including zero values of other
        /// types such as long or double. For example, "  " gives false, while 0L gives true.
        /// </summary>
        public static bool IsNotAbsence(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Decimal and string are not primitive types, so they are tested here by comparing
            // their type names.
            if (!obj.GetType().IsPrimitive)
            {
                obj.GetType().ToString();
                if (obj.GetType().ToString().Equals("System.Decimal"))
                {
                    return ((decimal)obj).Equals(0) ? false : true;
                }
                return ((obj.GetType().ToString().Equals("System.String")) &&
                  (((string)obj).Trim().Length == 0)) ? false : true;
            }

            string s = obj.GetType().ToString();
            if (s.Equals("System.Char"))
            {
                return ((char)obj).Equals('\0') ? false : true;
            }
            if (s.Equals("System.Int32"))
            {
                return ((int)obj).Equals(0) ? false : true;
            }
            if (s.Equals("System.Int16"))
            {
                return ((Int16)obj).Equals(0) ? false : true;
            }
            return true;
        }
    }

}
