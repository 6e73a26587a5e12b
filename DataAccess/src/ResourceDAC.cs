/*
 * Writes resource records to a Firebird database and reads them back, through stored procedures. A
 * record holds names, sizes, a category, binary data and thumbnails, and a visibility flag.
 * InsertOne, UpdateOne and DeleteOne fill FbParameter arrays from the inherited ResourceInfo
 * properties and pass them to HelperDAC. SelectOne runs its own reader and copies the first
 * returned row onto this object. Update, delete and single select are keyed by ResourceId, so it
 * must be set before those calls.
 */
using System;
using System.Data;



using FirebirdSql.Data.FirebirdClient;
using welvario.logger;

using Model;
namespace DataAccess
{
    public class ResourceDAC : ResourceInfo
    {

        /// <summary>
        /// Holds the reader from the most recent SelectOne call. Because it is a field and not a
        /// local, SelectOne calls running at the same time on one instance would share it.
        /// </summary>
        private FbDataReader dreader;

        public ResourceDAC()
        {
        }

        public ResourceDAC(ResourceInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// Creates two new GUIDs, one for the resource and one for its language row. Neither is
        /// written back to ResourceId, so this object does not hold the new key after the insert.
        /// </summary>
        public int InsertOne()
        {
            string guid1 = Guid.NewGuid().ToString();
            string guid2 = Guid.NewGuid().ToString(); ;
            FbParameter[] parameters = new FbParameter[]
		    {
                new FbParameter("@ResourceId", FbDbType.VarChar, 50),
			    new FbParameter("@RESOURCESLANGUAGEID", FbDbType.VarChar,50),
			    new FbParameter("@ResourceName", FbDbType.VarChar, 50),
			    new FbParameter("@ResourceSize",FbDbType.VarChar,50),
			    new FbParameter("@Length", FbDbType.VarChar,20),
         	    new FbParameter("@Name",FbDbType.VarChar,50),
         	    new FbParameter("@ResourceCategory",FbDbType.VarChar,50),
         	    new FbParameter("@ImageName",FbDbType.VarChar,50),
         	    new FbParameter("@Scanner", FbDbType.VarChar, 15),
         	    new FbParameter("@Size", FbDbType.SmallInt),
                new FbParameter("@Data", FbDbType.Binary),
                new FbParameter("@Thumbnail", FbDbType.Binary),
                new FbParameter("@ThumbnailRollOver", FbDbType.Binary),
                new FbParameter("@Type", FbDbType.Char,1),
                new FbParameter("@CreatedOn", FbDbType.TimeStamp),
                new FbParameter("@TCSVisible", FbDbType.Boolean)
            };
            // Each value is placed by array index, so this order must match the declaration list
            // above. Adding a parameter in the middle means shifting every later index.
            parameters[0].Value = guid1;
            parameters[1].Value = guid2;
            parameters[2].Value = ResourceName;
            parameters[3].Value = ResourceSize;
            parameters[4].Value = Length;
            parameters[5].Value = Name;
            parameters[6].Value = ResourceCategory;
            parameters[7].Value = ImageName;
            parameters[8].Value = Scanner;
            parameters[9].Value = Size;
            parameters[10].Value = Data;
            parameters[11].Value = Thumbnail;
            parameters[12].Value = ThumbnailRollOver;
            parameters[13].Value = Type;
            parameters[14].Value = CreatedOn;
            parameters[15].Value = TCSVisible;

            return HelperDAC.ExecSPNonQueryWithParameters("spResourceInsertOne", parameters, true);


        }

        public int UpdateOne()
        {
            // The declaration order differs from InsertOne, and no CreatedOn or language id
            // parameter is sent.
            FbParameter[] parameters = new FbParameter[]{
            new FbParameter("@Name",FbDbType.VarChar,50),
            new FbParameter("@Size",FbDbType.SmallInt),
            new FbParameter("@Type",FbDbType.Char,1),
            new FbParameter("@ResourceId",FbDbType.VarChar,50),
            new FbParameter("@Data",FbDbType.Binary),
            new FbParameter("@ResourceName",FbDbType.VarChar,50),
            new FbParameter("@ResourceSize",FbDbType.VarChar,50),
            new FbParameter("@ResourceCategory",FbDbType.VarChar,50),
            new FbParameter("@ImageName",FbDbType.VarChar,50),
            new FbParameter("@Length",FbDbType.VarChar,20),
                new FbParameter("@Scanner",FbDbType.VarChar,15),
                new FbParameter("@ThumbnailRollOver", FbDbType.Binary),
                  new FbParameter("@TCSVisible", FbDbType.Boolean),
                new FbParameter("@Thumbnail", FbDbType.Binary)
        };
            parameters[0].Value = Name;
            parameters[1].Value = Size;
            parameters[2].Value = Type;
            parameters[3].Value = ResourceId;
            parameters[4].Value = Data;
            parameters[5].Value = ResourceName;
            parameters[6].Value = ResourceSize;
            parameters[7].Value = ResourceCategory;
            parameters[8].Value = ImageName;
            parameters[9].Value = Length;
            parameters[10].Value = Scanner;
            parameters[11].Value = ThumbnailRollOver;
            parameters[12].Value = TCSVisible;
            parameters[13].Value = Thumbnail;
        

            return HelperDAC.ExecSPNonQueryWithParameters("spResourceUpdateOne", parameters, true);
        }

        /// <summary>
        /// Removes the row keyed by ResourceId and returns whatever HelperDAC reports for the
        /// non-query.
        /// </summary>
        public int DeleteOne()
        {
            FbParameter[] parameters = new FbParameter[]{
            new FbParameter("@ResourceId",FbDbType.VarChar,50)
        };
            parameters[0].Value = ResourceId;

            return HelperDAC.ExecSPNonQueryWithParameters("spResourceDeleteOne", parameters, true);
        }

        /// <summary>
        /// When a row matches ResourceId, it overwrites this object's fields from the first row and
        /// returns true. When no row comes back, it returns false. Any failure is logged and
        /// rethrown as a plain Exception that keeps only the message.
        /// </summary>
        public bool SelectOne()
        {

            FbCommand com = new FbCommand();
            HelperDAC.CreateCommand(com, "spResourceSelectOne", true);
            com.Parameters.Add("@ResourceId", FbDbType.VarChar, 50).Value = this.ResourceId;
            try
            {

                com.Connection.Open();
                dreader = com.ExecuteReader();

                // Call Read before accessing data. 
                if (dreader.Read())
                {
                    Name = dreader["Name"].ToString();
                    // Null Data, Thumbnail, ThumbnailRollOver, Size and CreatedOn columns are
                    // skipped. Those properties keep whatever values they held before the call.
                    if (dreader["Data"] != DBNull.Value)
                    {
                        Data = (byte[])dreader["Data"];
                    }
                    if (dreader["Thumbnail"] != DBNull.Value)
                    {
                        Thumbnail = (byte[])dreader["Thumbnail"];
                    }
                    if (dreader["ThumbnailRollOver"] != DBNull.Value)
                    {
                        ThumbnailRollOver = (byte[])dreader["ThumbnailRollOver"];
                    }
                    if (dreader["Size"] != DBNull.Value)
                    {
                        Size = Convert.ToInt32(dreader["Size"]);
                    }
                    if (dreader["CreatedOn"] != DBNull.Value)
                    {
                        CreatedOn = Convert.ToDateTime(dreader["CreatedOn"]);
                    }
                    // A null TCSVisible is reset to false, unlike the other nullable columns,
                    // which are left unchanged.
                    if (dreader["TCSVisible"] != DBNull.Value)
                    {
                        TCSVisible = Convert.ToBoolean(dreader["TCSVisible"]);
                    }
                    else
                    {
                        TCSVisible = false;
                    }

                    // ToString on DBNull gives an empty string, so null text columns come back as
                    // "" and not as null.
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
            catch (System.Data.SqlClient.SqlException err)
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
                // Close the DataReader and the Connection 
                if (dreader != null)
                {
                    // The reader is closed before the connection. The null check covers a failure
                    // on the first call, before any reader has been created.
                    if (!dreader.IsClosed)
                        dreader.Close();
                }
                com.Connection.Close();
            }
        }

        public DataSet SelectAll()
        {
            // Passing null sends no parameters to the select-all procedure.
            return HelperDAC.ExecSPWithParameters("spResourceSelectAll", null, true);
        }

    }
}
