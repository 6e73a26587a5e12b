/*
 * Loads one supported scanner's settings into the inherited properties by SupportedScannerId, or
 * lists all scanners as a DataSet through HelperDAC. SelectOne builds its own command, reader and
 * connection and closes them in a finally block.
 */
using System;
using System.Data;

using FirebirdSql.Data.FirebirdClient;

using welvario.logger;
using Model;

namespace DataAccess
{
    public class SupportedScannerDAC : Model.SupportedScannerInfo
    {
        /// <summary>
        /// Kept as a field, so the reader can outlast a call; SelectOne's finally block checks
        /// IsClosed before closing it.
        /// </summary>
        FbDataReader dreader;
        public SupportedScannerDAC()
        {
        }
        public SupportedScannerDAC(SupportedScannerInfo info)
            : base(info)
        {
        }

        public int InsertOne()
        {
            return 0;
        }

        public int UpdateOne()
        {
            return 0;
        }

        public int DeleteOne()
        {
            return 0;
        }

        public bool SelectOne()
        {
            FbCommand cmd = new FbCommand();
            HelperDAC.CreateCommand(cmd, "spSupportedScannerSelectOne",true);
            cmd.Parameters.Add("@SupportedScannerIdd", FbDbType.VarChar, 50).Value = SupportedScannerId;

            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                // Returns true after filling properties from the first row, or false with nothing
                // changed when the procedure returns no row.
                if (dreader.Read())
                {
                    ScannerDescription = Convert.ToString(dreader["ScannerDescription"]);

                    RectangleValues = Convert.ToString(dreader["RectangleValues"]);
                    PastePointValues = Convert.ToString(dreader["PastePointValues"]);
                    StandardSizeValues = Convert.ToString(dreader["StandardSizeValues"]);
                    // WiaDescription is filled from the TwainDescription column.
                    WiaDescription = Convert.ToString(dreader["TwainDescription"]);

                    // NULL DeviceType and CropStyle become 0; a value outside the Int16 range
                    // makes Convert.ToInt16 throw OverflowException, which is logged and rethrown
                    // as a plain Exception below.
                    if (dreader["DeviceType"] != DBNull.Value)
                        DeviceType = Convert.ToInt16(dreader["DeviceType"]);
                    else DeviceType = 0;

                    if (dreader["CropStyle"] != DBNull.Value)
                        CropStyle = Convert.ToInt16(dreader["CropStyle"]);
                    else CropStyle = 0;

                    return true;
                }
                return false;
            }
            catch (System.Data.SqlClient.SqlException exp)
            {
                LoggerAsync.Current.LogError(exp);
                throw new Exception(exp.Message);

            }
            catch (Exception exp)
            {
                LoggerAsync.Current.LogError(exp);
                throw new Exception(exp.Message);
            }
            finally
            {
                // The reader closes before the connection, on every path out of the try.
                if (dreader != null && !dreader.IsClosed)
                    dreader.Close();
                cmd.Connection.Close();
            }
        }

        public DataSet SelectAll()
        {
            return HelperDAC.ExecSPWithParameters("spSupportedScannerSelectAll", null,true);
        }

    }
}
