/*
 * Runs the installer's database work against SQL Server: attaching, detaching, creating,
 * migrating, renaming and deleting the product database, and keeping an upgrade log in a second
 * database. The settings come from the inherited SQLExpressInstallInfo, so ConnectionString,
 * TCSUpgradeConnectionString, InstanceName, PreviousDbName and SysAdminAccount must be filled
 * before any call. Most methods hand a stored procedure or SQL text to HelperDAC and return its
 * result and message unchanged. The upgrade log depends on call order: CreateTableForTCSUpgrade
 * makes its two tables, UpdateTCSCounterRecord advances the install counter,
 * AddTCSUpgradeStepRecord tags each step row with that counter, and GetPreviousTCSName reads the
 * newest row back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using welvario.logger;

namespace TCSInstaller
{
    public class SQLExpressInstallDAC : SQLExpressInstallInfo
    {
        #region Method

        /// <summary>
        /// Reads the SQLPath value from the MSSQL11.&lt;serverName&gt; setup registry key and
        /// attaches files from its DATA subfolder. The InstanceName parameter hides the inherited
        /// property, so the caller's name is used for the database and both file names; for "TCS"
        /// the procedure receives TCS.mdf and TCS_log.ldf.
        /// </summary>
        public int AttachDataBase(string serverName, string InstanceName, out string message)
        {
            string path = (string)RegistryMaintenance.ReadLocalMachineRegistryKey(@"Software\Microsoft\Microsoft SQL Server\MSSQL11." + serverName + @"\Setup", "SQLPath");

            SqlParameter[] parameters = new SqlParameter[4];
            
            parameters[0] = new SqlParameter("@DataBaseName", System.Data.SqlDbType.NVarChar, 255);
            parameters[0].Value = InstanceName;
            
            parameters[1] = new SqlParameter("@Path", System.Data.SqlDbType.NVarChar, 255);
            // Path.Combine adds a separator only when path lacks one, so the folder value always
            // ends in DATA\ whether or not SQLPath has a trailing backslash.
            parameters[1].Value = Path.Combine(path, @"DATA\");
            
            parameters[2] = new SqlParameter("@DataFileName", System.Data.SqlDbType.NVarChar, 255);
            parameters[2].Value = InstanceName + ".mdf";
            
            parameters[3] = new SqlParameter("@LogFileName", System.Data.SqlDbType.NVarChar, 255);
            parameters[3].Value = InstanceName + "_log.ldf";

            return HelperDAC.ExecSPNonQueryWithParameters("spAttachDataBase", parameters, ConnectionString, out message);
        }

        public int KillProcess(out string message)
        {
            SqlParameter[] parameters = new SqlParameter[1];
           
            // The procedure is called with null instead of a parameter array, so it runs with no
            // arguments.
            return HelperDAC.ExecSPNonQueryWithParameters("spKillProcess", null, ConnectionString, out message);
        }

        /// <summary>
        /// Detaches the named database; the overload below detaches the database named by
        /// InstanceName.
        /// </summary>
        public int DetachDataBase(string databasename, out string message)
        {
            SqlParameter[] parameters = new SqlParameter[1];

            parameters[0] = new SqlParameter("@DataBaseName", System.Data.SqlDbType.NVarChar, 255);
            parameters[0].Value = databasename;

            return HelperDAC.ExecSPNonQueryWithParameters("spDetachDataBase", parameters, ConnectionString, out message);
        }

        public int DetachDataBase(out string message)
        {
            SqlParameter[] parameters = new SqlParameter[1];

            parameters[0] = new SqlParameter("@DataBaseName", System.Data.SqlDbType.NVarChar, 255);
            parameters[0].Value = InstanceName;

            return HelperDAC.ExecSPNonQueryWithParameters("spDetachDataBase", parameters, ConnectionString, out message);
        }

        /// <summary>
        /// Runs spMigrateDatabase with PreviousDbName as the source. When that name is null or
        /// empty, it returns 0 with an explanatory message and sends nothing to the server.
        /// </summary>
        public int MigrateDataBase(out string message)
        {
            if (string.IsNullOrEmpty(PreviousDbName))
            {
                message = "Source Database Name is Empty!";
                return 0;
            }

            SqlParameter[] parameters = new SqlParameter[1];
            
            parameters[0] = new SqlParameter("@SOURCE_DATABASENAME", System.Data.SqlDbType.NVarChar, 255);
            parameters[0].Value = PreviousDbName;

            return HelperDAC.ExecSPNonQueryWithParameters("spMigrateDatabase", parameters, ConnectionString, out message);
        }
        /// <summary>
        /// Sets ActiveLanguage on every row of the USER table, which is quoted because USER is a
        /// reserved word in T-SQL. The value becomes a string literal, so each single quote is
        /// doubled to keep it inside the literal, and null is written as an empty string.
        /// </summary>
        public int UpdateActiveLanguage(string language,out string message)
        {

            return HelperDAC.ExecTextCommandWithParameters(@"update ""USER"" set ActiveLanguage = '"+(language ?? "").Replace("'","''")+"'", null, ConnectionString, out message);
        }
        /// <summary>
        /// Creates the named database; the overload below creates the database named by
        /// InstanceName.
        /// </summary>
        public int CreateDataBase(string databasename, out string message)
        {
            SqlParameter[] parameters = new SqlParameter[1];

            parameters[0] = new SqlParameter("@DataBaseName", System.Data.SqlDbType.NVarChar, 255);
            parameters[0].Value = databasename;

            return HelperDAC.ExecSPNonQueryWithParameters("spCreateDatabase", parameters, ConnectionString, out message);
        }

        public int CreateDataBase(out string message)
        {
            SqlParameter[] parameters = new SqlParameter[1];

            parameters[0] = new SqlParameter("@DataBaseName", System.Data.SqlDbType.NVarChar, 255);
            parameters[0].Value = InstanceName;

            return HelperDAC.ExecSPNonQueryWithParameters("spCreateDatabase", parameters, ConnectionString, out message);
        }
        /// <summary>
        /// Creates both upgrade log tables in one batch on TCSUpgradeConnectionString. createdate
        /// defaults to getdate(), which matters because AddTCSUpgradeStepRecord never supplies it
        /// and GetPreviousTCSName orders by it. TCSUpgradeCounter holds the install counter.
        /// </summary>
        public int CreateTableForTCSUpgrade(out string message)
        {

            return HelperDAC.ExecTextCommandWithParameters(@"CREATE TABLE [dbo].[TCSUpgradSteps](
	                            id int NOT NULL IDENTITY(1,1) PRIMARY KEY,
                                [InstallId] int NULL,
	                            [step] [nvarchar](100) NULL,
	                            [name] [nvarchar](100) NULL,
	                            [description] [nvarchar](max) NULL,
	                            [stored_value] [nvarchar](100) NULL,
	                            [createdate] [datetime] NOT NULL,
	                            [loginuser] [nvarchar](100) NULL,
                            ) 
                

                        ALTER TABLE [dbo].[TCSUpgradSteps] ADD  CONSTRAINT [DF_TCSUpgradSteps_CreateDate]  DEFAULT (getdate()) FOR [createdate]
                        "
                        + @"
                        CREATE TABLE [dbo].[TCSUpgradeCounter](
                        [CounterNo] int NULL,
                        )
                       ", null, TCSUpgradeConnectionString, out message);
        }
        /// <summary>
        /// Advances the install counter and reports the new value in intCountNo. When a row exists,
        /// its value is read and incremented (4 becomes 5), and an UPDATE without WHERE writes 5 to
        /// every row. When the query returns null or no rows, 1 is inserted instead. The return
        /// value comes from the write, not from the counter.
        /// </summary>
        public int UpdateTCSCounterRecord(out int intCountNo, out string message)
        {
            int _CounterNo=1;
         
           var dataset= HelperDAC.GetDataTextCommandWithParameters("SELECT TOP 1  [CounterNo] FROM [dbo].[TCSUpgradeCounter]", null, TCSUpgradeConnectionString, out message);
           if (dataset != null && dataset.Rows.Count > 0)
           {
               _CounterNo= Convert.ToInt32(dataset.Rows[0]["CounterNo"]);
               _CounterNo++;
               // The number is written as a quoted literal; SQL Server converts it back to int for
               // the CounterNo column.
               string updatequery = string.Format(@"Update [dbo].[TCSUpgradeCounter] Set [CounterNo] = '{0}'",_CounterNo);
			   intCountNo=_CounterNo;
               return HelperDAC.ExecTextCommandWithParameters(updatequery, null, TCSUpgradeConnectionString, out message);
              
           }
           else
           {
               string insertquery = string.Format("insert into [dbo].[TCSUpgradeCounter] ([CounterNo]) values ('{0}')",_CounterNo);
			   intCountNo=_CounterNo;
               return HelperDAC.ExecTextCommandWithParameters(insertquery, null, TCSUpgradeConnectionString, out message);
               
           }
            
        }

        /// <summary>
        /// Returns the stored counter without changing it. It returns 1 when there is no row or the
        /// query returns null, which is the same value the first UpdateTCSCounterRecord call
        /// inserts.
        /// </summary>
        public int getCurrentCounterNo( out string message)
        {
            
			int _CounterNo=1;
            var dataset= HelperDAC.GetDataTextCommandWithParameters("SELECT TOP 1  [CounterNo] FROM [TCSUpgrade].[dbo].[TCSUpgradeCounter]", null, TCSUpgradeConnectionString, out message);
            if (dataset != null && dataset.Rows.Count > 0)
                {
                      _CounterNo= Convert.ToInt32(dataset.Rows[0]["CounterNo"]);

                }
           return _CounterNo;
        }
        public int AddTCSVersionRecord(out string message)
        {
            return HelperDAC.ExecTextCommandWithParameters(@"INSERT into [TCS].[dbo].[Version] ([Id],[Version],[FileName],[ActivedOn],[CreatedOn],[Type],[UserName],[ComputerName],[Severity]) VALUES (
	 newid(),'1.2.0.5',NULL,getDate(),getDate(),'Database',NULL,HOST_NAME(),'H')", null, ConnectionString, out message);
        }
        /// <summary>
        /// Logs one upgrade step, tagged with the current counter read in the same way as
        /// getCurrentCounterNo and defaulting to 1. Each text value is put into the statement
        /// template after its single quotes are doubled. id comes from the identity column and
        /// createdate from the column default.
        /// </summary>
        public int AddTCSUpgradeStepRecord(string step,string name,string description,string stored_value,string currentuser, out string message)
        {
             int _CounterNo=1;
             var dataset = HelperDAC.GetDataTextCommandWithParameters("SELECT TOP 1  [CounterNo] FROM [TCSUpgrade].[dbo].[TCSUpgradeCounter]", null, TCSUpgradeConnectionString, out message);
            if (dataset != null && dataset.Rows.Count > 0)
            {
                _CounterNo = Convert.ToInt32(dataset.Rows[0]["CounterNo"]);
            }
            return HelperDAC.ExecTextCommandWithParameters(@"INSERT INTO [dbo].[TCSUpgradSteps]
           (
            [InstallId]
           ,[step]
           ,[name]
           ,[description]
           ,[stored_value]
           ,[loginuser])
     VALUES
           ( '{counter}'
           ,'{step}'
           ,'{name}'
           ,'{description}'
           ,'{stored_value}'
           ,'{currentuser}')".Replace("{counter}",_CounterNo.ToString()).Replace("{step}",step.Replace("'","''")).Replace("{name}",name.Replace("'","''")).Replace("{description}",description.Replace("'","''")).Replace("{stored_value}",stored_value.Replace("'","''")).Replace("{currentuser}",currentuser.Replace("'","''"))
            , null, TCSUpgradeConnectionString, out message);
        
        }

        /// <summary>
        /// Returns stored_value from the newest step row by createdate. It returns an empty string
        /// when there are no rows, when the query returns null, or when the newest step is
        /// "Step35". A NULL stored_value also gives an empty string, because Convert.ToString turns
        /// DBNull into one.
        /// </summary>
        public string GetPreviousTCSName(out string message)
        {
            var dataset = HelperDAC.GetDataTextCommandWithParameters("select top 1 * from [dbo].[TCSUpgradSteps] order by createdate desc", null, TCSUpgradeConnectionString, out message);
            string previousname = "";
            if (dataset != null && dataset.Rows.Count > 0)
            {
                 previousname=Convert.ToString(dataset.Rows[0]["stored_value"]);
                 if (Convert.ToString(dataset.Rows[0]["step"]) == "Step35")
                 {
                     previousname = "";
                 }
            }
            return previousname;
        }


        public int DeleteLoginName(out string message)
        {

            string strSQL = "";
            strSQL = strSQL + "DECLARE @LoginName varchar(50),@sql nvarchar(500)" + Environment.NewLine;
            strSQL = strSQL + "SET @LoginName=N'" + SysAdminAccount.Replace("'","''") + "'" + Environment.NewLine;
            strSQL = strSQL + "IF  EXISTS (SELECT * FROM sys.server_principals WHERE name =@LoginName)" + Environment.NewLine;
            strSQL = strSQL + "SET @sql = 'DROP LOGIN ['+@LoginName+']'" + Environment.NewLine;
            strSQL = strSQL + "EXEC (@sql)" + Environment.NewLine;
            
            strSQL = strSQL + "SET @LoginName=N'BUILTIN\\Users'" + Environment.NewLine;
            strSQL = strSQL + "IF  EXISTS (SELECT * FROM sys.server_principals WHERE name =@LoginName)" + Environment.NewLine;
            strSQL = strSQL + "SET @sql = 'DROP LOGIN ['+@LoginName+']'" + Environment.NewLine;
            strSQL = strSQL + "EXEC (@sql)" + Environment.NewLine;
            return HelperDAC.ExecTextCommandWithParameters(strSQL, null, ConnectionString, out message);
        }

        public int RenameDataBase(string path)
        {
            string newDBName = "";
            SqlDataReader reader = null;
            SqlCommand command = new SqlCommand();

            HelperDAC.CreateCommand(command, "spRenameDatabase", ConnectionString);
            command.Parameters.Add("@OldDb_Name", SqlDbType.NVarChar, 20).Value = InstanceName;
            SqlParameter par = new SqlParameter("@newDb_Name", SqlDbType.NVarChar, 20);
            par.Direction = ParameterDirection.Output;
            command.Parameters.Add(par);
            try
            {
                command.Connection.Open();
                reader = command.ExecuteReader();
                reader.Close();
                // The output value is read after the reader is closed; it may be DBNull here, and
                // the method then returns 0.
                if (par.Value != DBNull.Value)
                    newDBName = par.Value.ToString();
            }
            catch { }
            finally
            {
                // Covers an exception thrown between ExecuteReader and Close; the connection is
                // closed in every case.
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                command.Connection.Close();
            }
            if (newDBName.Trim() != "")
            {
                FileInfo fileimfo = new FileInfo(Path.Combine(path, @"DATA\" + InstanceName) + ".mdf");
                if (fileimfo.Exists)
                    fileimfo.MoveTo(Path.Combine(path, @"DATA\" + newDBName) + ".mdf");
                fileimfo = new FileInfo(Path.Combine(path, @"DATA\" + InstanceName) + "_log.ldf");
                if (fileimfo.Exists)
                    fileimfo.MoveTo(Path.Combine(path, @"DATA\" + newDBName) + "_log.ldf");
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Drops the InstanceName database through spDeleteDataBase. When HelperDAC reports a
        /// nonzero result, it also deletes any leftover .mdf and _log.ldf files under path\DATA and
        /// returns 1. A zero result returns 0 and leaves the files in place.
        /// </summary>
        public int DeleteDataBase(string path, out string message)
        {
            SqlParameter[] parameters = new SqlParameter[1];

            parameters[0] = new SqlParameter("@DataBaseName", System.Data.SqlDbType.NVarChar, 50);
            parameters[0].Value = InstanceName;


            if (HelperDAC.ExecSPNonQueryWithParameters("spDeleteDataBase", parameters, ConnectionString, out message) != 0)
            {
                // Uses the same path\DATA\<name> layout that AttachDataBase and RenameDataBase
                // use.
                FileInfo filemdf = new FileInfo(Path.Combine(path, @"DATA\" + InstanceName) + ".mdf");
                if (filemdf.Exists)
                    filemdf.Delete();
                FileInfo fileldf = new FileInfo(Path.Combine(path, @"DATA\" + InstanceName) + "_log.ldf");
                if (fileldf.Exists)
                    fileldf.Delete();
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Makes the same output-parameter call as RenameDataBase, but against
        /// spSelectDatabaseOldName, and returns the name without moving files. An empty string
        /// means the call failed or the output was NULL.
        /// </summary>
        public string SelectDatabaseOldName()
        {
            string newDBName = "";
            SqlDataReader reader = null;
            SqlCommand command = new SqlCommand();

            HelperDAC.CreateCommand(command, "spSelectDatabaseOldName", ConnectionString);
            command.Parameters.Add("@OldDb_Name", SqlDbType.NVarChar, 20).Value = InstanceName;
            SqlParameter par = new SqlParameter("@newDb_Name", SqlDbType.NVarChar, 20);
            par.Direction = ParameterDirection.Output;
            command.Parameters.Add(par);
            try
            {
                command.Connection.Open();
                reader = command.ExecuteReader();
                reader.Close();
                if (par.Value != DBNull.Value)
                    newDBName = par.Value.ToString();
            }
            catch { }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                command.Connection.Close();
            }

            return newDBName;
        }
        #endregion
    }
}
