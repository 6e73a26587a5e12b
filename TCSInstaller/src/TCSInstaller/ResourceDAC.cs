/*
 * ResourceDAC maps a ResourceInfo record onto five stored procedures, spResourceInsertOne,
 * UpdateOne, DeleteOne, SelectOne and SelectAll. It inherits the record, so its parameters read
 * straight from the inherited properties, and ConnectionString comes from the same record. Each
 * procedure name is qualified as objInstall.InstanceName + ".dbo." + procedure; an InstanceName of
 * "X" gives "X.dbo.spResourceInsertOne". The write and list calls go through HelperDAC and pass
 * its message out. SelectOne opens its own command and reader and writes the row into the
 * inherited properties, which the caller then reads.
 */
using System;
using System.Data;
using System.Data.SqlClient;
namespace TCSInstaller
{
    public class ResourceDAC : ResourceInfo //NOTE INHERITANCE
    {
        /// <summary>
        /// Held as a field so the finally block in SelectOne can close it whether or not
        /// ExecuteReader was reached.
        /// </summary>
        private SqlDataReader dreader;

        public ResourceDAC() { }

        public ResourceDAC(ResourceInfo info)
            : base(info)
        { }

        /// <summary>
        /// The insert sends all fifteen columns, including ResourceId and CreatedOn, so both must
        /// be set by the caller before the call. The count from HelperDAC is passed back unchanged.
        /// </summary>
        public int InsertOne(SQLExpressInstall objInstall, out string message)
        {
            SqlParameter[] sqlparams = new SqlParameter[15];
            sqlparams[0] = new SqlParameter("@Name", SqlDbType.NVarChar, 50);
            sqlparams[0].Value = Name;
            sqlparams[1] = new SqlParameter("@Size", SqlDbType.BigInt);
            sqlparams[1].Value = Size;
            sqlparams[2] = new SqlParameter("@Type", SqlDbType.Char, 1);
            sqlparams[2].Value = Type;
            sqlparams[3] = new SqlParameter("@Data", SqlDbType.VarBinary);
            sqlparams[3].Value = Data;
            sqlparams[4] = new SqlParameter("@Thumbnail", SqlDbType.VarBinary);
            sqlparams[4].Value = Thumbnail;
            sqlparams[5] = new SqlParameter("@ResourceName", SqlDbType.NVarChar, 50);
            sqlparams[5].Value = ResourceName;
            sqlparams[6] = new SqlParameter("@ResourceSize", SqlDbType.NVarChar, 50);
            sqlparams[6].Value = ResourceSize;
            sqlparams[7] = new SqlParameter("@ResourceCategory", SqlDbType.NVarChar, 50);
            sqlparams[7].Value = ResourceCategory;
            sqlparams[8] = new SqlParameter("@ImageName", SqlDbType.NVarChar, 50);
            sqlparams[8].Value = ImageName;
            sqlparams[9] = new SqlParameter("@Length", SqlDbType.NVarChar, 20);
            sqlparams[9].Value = Length;
            sqlparams[10] = new SqlParameter("@Scanner", SqlDbType.NVarChar, 15);
            sqlparams[10].Value = Scanner;
            sqlparams[11] = new SqlParameter("@ThumbnailRollOver", SqlDbType.VarBinary);
            sqlparams[11].Value = ThumbnailRollOver;
            sqlparams[12] = new SqlParameter("@TCSVisible", SqlDbType.Bit); sqlparams[12].Value = TCSVisible;
            sqlparams[13] = new SqlParameter("@ResourceId", SqlDbType.NVarChar, 50); sqlparams[13].Value = ResourceId;
            sqlparams[14] = new SqlParameter("@CreatedOn", SqlDbType.DateTime); sqlparams[14].Value = CreatedOn;
            // The count is stored in i before the array reference is dropped, then returned.
            int i = HelperDAC.ExecSPNonQueryWithParameters(objInstall.InstanceName + ".dbo.spResourceInsertOne", sqlparams, ConnectionString, out message);
            sqlparams = null;
            return i;
        }

        /// <summary>
        /// The update sends fourteen parameters; CreatedOn is not among them, so the stored
        /// creation time is not passed. ResourceId goes in position 3 here, not 13 as in the
        /// insert, because the parameters are bound by name.
        /// </summary>
        public int UpdateOne(SQLExpressInstall objInstall, out string message)
        {
            SqlParameter[] sqlparams = new SqlParameter[14];
            sqlparams[0] = new SqlParameter("@Name", SqlDbType.NVarChar, 50);
            sqlparams[0].Value = Name;
            sqlparams[1] = new SqlParameter("@Size", SqlDbType.BigInt);
            sqlparams[1].Value = Size;
            sqlparams[2] = new SqlParameter("@Type", SqlDbType.Char, 1);
            sqlparams[2].Value = Type;
            sqlparams[3] = new SqlParameter("@ResourceId", SqlDbType.NVarChar, 50);
            sqlparams[3].Value = ResourceId;
            sqlparams[4] = new SqlParameter("@Data", SqlDbType.VarBinary);
            sqlparams[4].Value = Data;
            sqlparams[5] = new SqlParameter("@ResourceName", SqlDbType.NVarChar, 50);
            sqlparams[5].Value = ResourceName;
            sqlparams[6] = new SqlParameter("@ResourceSize", SqlDbType.NVarChar, 50);
            sqlparams[6].Value = ResourceSize;
            sqlparams[7] = new SqlParameter("@ResourceCategory", SqlDbType.NVarChar, 50);
            sqlparams[7].Value = ResourceCategory;
            sqlparams[8] = new SqlParameter("@ImageName", SqlDbType.NVarChar, 50);
            sqlparams[8].Value = ImageName;
            sqlparams[9] = new SqlParameter("@Length", SqlDbType.NVarChar, 20);
            sqlparams[9].Value = Length;
            sqlparams[10] = new SqlParameter("@Scanner", SqlDbType.NVarChar, 15);
            sqlparams[10].Value = Scanner;
            sqlparams[11] = new SqlParameter("@ThumbnailRollOver", SqlDbType.VarBinary);
            sqlparams[11].Value = ThumbnailRollOver;
            sqlparams[12] = new SqlParameter("@TCSVisible", SqlDbType.Bit); sqlparams[12].Value = TCSVisible;
            sqlparams[13] = new SqlParameter("@Thumbnail", SqlDbType.VarBinary);
            sqlparams[13].Value = Thumbnail;
            return HelperDAC.ExecSPNonQueryWithParameters(objInstall.InstanceName + ".dbo.spResourceUpdateOne", sqlparams, ConnectionString, out message);
        }

        /// <summary>
        /// Only ResourceId is sent, so that property alone picks the row to delete.
        /// </summary>
        public int DeleteOne(SQLExpressInstall objInstall, out string message)
        {
            SqlParameter[] sqlparams = new SqlParameter[1];
            sqlparams[0] = new SqlParameter("@ResourceId", SqlDbType.NVarChar, 50);
            sqlparams[0].Value = ResourceId;
            return HelperDAC.ExecSPNonQueryWithParameters(objInstall.InstanceName + ".dbo.spResourceDeleteOne", sqlparams, ConnectionString,out message);
        }

        /// <summary>
        /// Returns true if the procedure yields at least one row and false if it yields none; only
        /// the first row is read. Any failure is rethrown as a plain Exception that carries just
        /// the original message.
        /// </summary>
        public bool SelectOne(SQLExpressInstall objInstall, out string message)
        {
            // Set up front because the reader path never fills message, and an out parameter must
            // be assigned before any return.
            message = ""; 
            SqlCommand dcommand = new SqlCommand();
            HelperDAC.CreateCommand(dcommand,objInstall.InstanceName + ".dbo.spResourceSelectOne", ConnectionString);
            dcommand.Parameters.Add("@ResourceId", SqlDbType.NVarChar, 50).Value = ResourceId;
            try
            {
                dcommand.Connection.Open();
                dreader = dcommand.ExecuteReader();
                if (dreader.Read())
                {
                    Name = dreader["Name"].ToString();
                    // The binary columns are copied only when not null, so a null column leaves
                    // whatever array the object already held.
                    if (dreader["Data"] != System.DBNull.Value)
                        Data = (byte[])dreader["Data"];
                    if (dreader["Thumbnail"] != System.DBNull.Value)
                        Thumbnail = (byte[])dreader["Thumbnail"];
                    if (dreader["ThumbnailRollOver"] != System.DBNull.Value)
                        ThumbnailRollOver = (byte[])dreader["ThumbnailRollOver"];

                    // Size and CreatedOn likewise keep their earlier values when the column is
                    // null.
                    if (dreader["Size"] != System.DBNull.Value)
                        Size = Convert.ToInt32(dreader["Size"]);
                    if (dreader["CreatedOn"] != System.DBNull.Value)
                        CreatedOn = Convert.ToDateTime(dreader["CreatedOn"]);
                    // TCSVisible, unlike the other nullable columns, is reset to false on null
                    // rather than left as it was.
                    if (dreader["TCSVisible"] != System.DBNull.Value)
                        TCSVisible = Convert.ToBoolean(dreader["TCSVisible"]);
                    else
                        TCSVisible = false;

                    // These text columns are read without a null check. A null column becomes an
                    // empty string, since DBNull.ToString returns string.Empty.
                    Type = dreader["Type"].ToString();
                    ResourceName = dreader["ResourceName"].ToString();
                    ResourceSize = dreader["ResourceSize"].ToString();
                    Length = dreader["Length"].ToString();
                    ResourceCategory = dreader["ResourceCategory"].ToString();
                    ImageName = dreader["ImageName"].ToString();
                    Scanner = dreader["Scanner"].ToString();

                    return true;
                }
                else
                    return false;
            }
            catch (SqlException e)
            { throw new Exception(e.Message); }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
            finally
            {
                // The reader is closed before the connection, and only if it was created and is
                // still open. The connection is closed on every exit path, including the rethrows.
                if (dreader != null && !dreader.IsClosed)
                    dreader.Close();            
                dcommand.Connection.Close();
            }
        }

        /// <summary>
        /// No parameters are passed, so the procedure alone decides which rows come back in the
        /// DataSet.
        /// </summary>
        public DataSet SelectAll(SQLExpressInstall objInstall, out string message)
        {
            return HelperDAC.ExecSPWithParameters(objInstall.InstanceName + ".dbo.spResourceSelectAll", null, ConnectionString, out message);
        }
    }
}
