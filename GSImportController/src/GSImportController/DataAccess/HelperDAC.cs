using System.Data;
using System.Data.SqlClient;
using TCSAppBase;

namespace GSImportController.DataAccess
{
    /// <summary>
    /// SQL Server access of the import (the program's database before Firebird): stored procedures by name and
    /// plain text commands, each on its own connection to the TCS catalogue of the configured server.
    /// </summary>
    public static class HelperDAC
    {
        public static string GetConnectionString()
        {
            return new SqlConnectionStringBuilder
            {
                DataSource = AppBaseSettings.ServerName ?? string.Empty,
                InitialCatalog = "TCS",
                IntegratedSecurity = true
            }.ConnectionString;
        }

        public static void CreateCommand(SqlCommand command, string procedure)
        {
            command.CommandText = procedure;
            command.CommandType = CommandType.StoredProcedure;
            command.Connection = new SqlConnection(GetConnectionString());
        }

        public static DataSet ExecSPWithParameters(string procedure, SqlParameter[] parameters)
        {
            using (var command = new SqlCommand())
            {
                CreateCommand(command, procedure);
                if (parameters != null)
                    command.Parameters.AddRange(parameters);
                var ds = new DataSet();
                using (command.Connection)
                    new SqlDataAdapter(command).Fill(ds);
                return ds;
            }
        }

        public static int ExecSPNonQueryWithParameters(string procedure, SqlParameter[] parameters)
        {
            using (var command = new SqlCommand())
            {
                CreateCommand(command, procedure);
                if (parameters != null)
                    command.Parameters.AddRange(parameters);
                using (command.Connection)
                {
                    command.Connection.Open();
                    return command.ExecuteNonQuery();
                }
            }
        }

        public static int ExecTextCommand(string sql)
        {
            using (var connection = new SqlConnection(GetConnectionString()))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>A query or the name of a procedure that takes no parameters (a batch may start with it).</summary>
        public static DataTable GetTable(string sql)
        {
            var table = new DataTable();
            using (var connection = new SqlConnection(GetConnectionString()))
                new SqlDataAdapter(sql, connection).Fill(table);
            return table;
        }
    }
}
