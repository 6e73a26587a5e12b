/*
 * Saves and reads flatbed scan images in a Firebird database through stored procedures. The input
 * values come from the properties inherited from FlatbedImageInfo. InsertOne builds and runs its
 * own command, while the select methods pass a parameter array to HelperDAC.
 */
using System;
using Model;
using FirebirdSql.Data.FirebirdClient;
using System.Data;

using welvario.logger;
namespace DataAccess
{
    public class FlatbedImageDAC : FlatbedImageInfo
    {
        public FlatbedImageDAC()
        {
        }

        public FlatbedImageDAC(FlatbedImageInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// Returns the generated id on success. If opening or running the command fails, it logs
        /// the error and returns an empty string. The connection is closed in either case.
        /// </summary>
        public string InsertOne()
        {
            // A GUID in its default 36-character form fits within the 38-character @ID parameter.
            string _guid = Guid.NewGuid().ToString();

            FbCommand selectCommand = new FbCommand();
            HelperDAC.CreateCommand(selectCommand, "spFlatbedImageInsertOne", true);

            selectCommand.Parameters.Add("@ID", FbDbType.VarChar, 38).Value = _guid;
            selectCommand.Parameters.Add("@Direction", FbDbType.VarChar, 10).Value = Direction;

            selectCommand.Parameters.Add("@Image", FbDbType.Binary).Value = Image;

            try
            {
                // This call expects HelperDAC.CreateCommand to have attached a connection to the
                // command.
                selectCommand.Connection.Open();
                selectCommand.ExecuteNonQuery();

                return _guid;
            }
            catch (Exception e)
            {
                LoggerAsync.Current.LogError(e);
                return "";
            }
            finally
            {
                selectCommand.Connection.Close();
            }

        }

        public int UpdateOne()
        {
            return 0;
        }

        public int DeleteOne()
        {
            return 0;
        }

        public DataSet SelectOne()
        {
            FbParameter[] parameters = new FbParameter[]{
            new FbParameter("@ScanIdd",FbDbType.VarChar,50)
        };

            // The lookup uses only ScanId, so it must be set before this call.
            parameters[0].Value = this.ScanId;



            return HelperDAC.ExecSPWithParameters("spFlatbedImageSelectOne", parameters, true);
        }

        public DataSet SelectAll()
        {
            return HelperDAC.ExecSPWithParameters("spFlatbedImageSelectAll", null, true);
        }

    }
}
