/*
 * Reads and writes generic scan rows through Firebird stored procedures. It takes parameters from,
 * and loads results into, the ScanInfo properties this object inherits. InsertOne and the
 * comment-insert method build their own command and generate a GUID key; on error they log it and
 * report failure as an empty string or false. SelectOne instead logs and rethrows. Single-key
 * deletes and DataSet reads pass a one-element parameter array to HelperDAC, and SelectOne and
 * IsDynamicGaitScan both keep their reader in the instance field dreader.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Model;
using FirebirdSql.Data.FirebirdClient;
using System.Data.SQLite;
using welvario.logger;

namespace DataAccess
{
    /// <summary>
    /// This is the Data Access Layer Class to handle Scans
    /// Implements ScanInfo which encapsualtes Scan Info
    /// </summary>
    public class ScanDAC : ScanInfo
    {
        // Private DataReader for handling Read Ones
        private FbDataReader dreader = null;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ScanDAC()
        {

        }

        /// <summary>
        /// Constructor Wrapping "Scan" object
        /// </summary>
        /// <param name="info"></param>
        public ScanDAC(ScanInfo info)
            : base(info)
        {

        }


        /// <summary>
        /// Inserts One Scan in the Table SCANS
        /// </summary>
        /// <returns></returns>
        public string InsertOne()
        {
            // @ID gets a fresh GUID while @SCANID carries this.ScanId, so the row has its own key
            // separate from the scan id it refers to. The new @ID is returned, or "" after logging
            // on failure.
            string uniqueId = Guid.NewGuid().ToString();

            FbCommand cmd = new FbCommand();
            HelperDAC.CreateCommand(cmd, "spScanInsertOne", true);

            cmd.Parameters.Add("@ID", FbDbType.VarChar, 50).Value = uniqueId;
            cmd.Parameters.Add("@SCANID", FbDbType.VarChar, 50).Value = this.ScanId;
            cmd.Parameters.Add("@DOCTORID", FbDbType.VarChar, 50).Value = this.DoctorId;
            cmd.Parameters.Add("@PATIENTID", FbDbType.VarChar, 50).Value = this.PatientId;
            cmd.Parameters.Add("@SCANTYPEID", FbDbType.SmallInt).Value = this.TypeId;
            // The CreatedOn property is what fills the @CREATEDDATE parameter.
            cmd.Parameters.Add("@CREATEDDATE", FbDbType.TimeStamp).Value = this.CreatedOn;
            // New rows always start with deletion code 0.
            cmd.Parameters.Add("@DELETIONCODE", FbDbType.SmallInt).Value = 0;

            try
            {
                cmd.Connection.Open();
                cmd.ExecuteNonQuery();

                return uniqueId;
            }
            catch (Exception exception)
            {

                LoggerAsync.Current.LogError(exception);
                return "";
            }
            finally
            {
                cmd.Connection.Close();
            }

        }


        /// <summary>
        /// Updates One Scan Row in Scans Table
        /// </summary>
        /// <returns></returns>
        public int UpdateOne()
        {
            return 0;
        }


        /// <summary>
        /// Deletes One Scan Row in Scans Table
        /// </summary>
        /// <returns></returns>
        public int DeleteOne()
        {
            // Only ScanId needs to be set; the result is whatever HelperDAC returns for the
            // non-query.
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50) { Value = this.ScanId };
            return HelperDAC.ExecSPNonQueryWithParameters("spScanDeleteOne", parameters, true);
        }


        /// <summary>
        /// Reads One Scan Row in Table Done Only To SpeedUp Report Generation
        /// </summary>
        /// <returns></returns>
        public DataSet SelectOneDS()
        {
            // Uses the same procedure as SelectOne but returns the raw DataSet and changes no
            // properties.
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50) { Value = this.ScanId };
            return HelperDAC.ExecSPWithParameters("spScanSelectOne", parameters, true);
        }

        /// <summary>
        /// Reads One ScanFrom the Database
        /// </summary>
        /// <returns></returns>
        public bool SelectOne()
        {
            // Fills this object from the row for ScanId and returns true, or returns false when no
            // row is found. Errors are logged and rethrown as a plain Exception that holds only
            // the original message.
            FbCommand cmd = new FbCommand();
            HelperDAC.CreateCommand(cmd, "spScanSelectOne", true);

            cmd.Parameters.Add("@ScanIdd", FbDbType.VarChar, 50).Value = this.ScanId;

            try
            {
                cmd.Connection.Open();

                dreader = cmd.ExecuteReader();
                if (dreader.Read())
                {
                    this.DoctorId = dreader["DoctorId"].ToString();
                    this.PatientId = dreader["PatientId"].ToString();

                    // Null dates fall back to DateTime.Today, which is the current date at
                    // midnight. Weight and type fall back to 0 below, so these four fields always
                    // receive a value.
                    if (dreader["CreatedOn"] != DBNull.Value)
                        this.CreatedOn = Convert.ToDateTime(dreader["CreatedOn"]);
                    else this.CreatedOn = DateTime.Today;

                    if (dreader["RegisteredOn"] != DBNull.Value)
                        this.RegisteredOn = Convert.ToDateTime(dreader["RegisteredOn"]);
                    else
                        this.RegisteredOn = DateTime.Today;

                    if (dreader["Weight"] != DBNull.Value)
                        this.Weight = (float)Convert.ToDouble(dreader["Weight"]);
                    else this.Weight = 0.0F;

                    if (dreader["ScanTypeId"] != DBNull.Value)
                        this.TypeId = Convert.ToInt16(dreader["ScanTypeId"]);
                    else this.TypeId = 0;

                    // ToString turns a DBNull into an empty string, so none of these string
                    // properties ends up null.
                    this.FullName = dreader["FullName"].ToString();
                    this.Doctor = dreader["Dr_FullName"].ToString();

                    this.USSizes = dreader["USSizes"].ToString();
                    this.EURSizes = dreader["EURSizes"].ToString();
                    this.UKSizes = dreader["UKSizes"].ToString();
                    this.AUSSizes = dreader["AUSSizes"].ToString();
                    this.ShoeSizeGender = dreader["ShoeSizeGender"].ToString();
                    this.Gender = dreader["Gender"].ToString();

                    // The Has flags are set only when their column is non-null. A null keeps
                    // whatever the property already held, for example from an earlier SelectOne on
                    // the same instance.
                    if (dreader["HasArchitech"] != DBNull.Value)
                        this.HasArchitech = Convert.ToBoolean(dreader["HasArchitech"]);
                    if (dreader["HasOldDynamic"] != DBNull.Value)
                        this.HasOldDynamic = Convert.ToBoolean(dreader["HasOldDynamic"]);
                    if (dreader["HasDynamic"] != DBNull.Value)
                        this.HasDynamic = Convert.ToBoolean(dreader["HasDynamic"]);
                    if (dreader["HasStatic"] != DBNull.Value)
                        this.HasStatic = Convert.ToBoolean(dreader["HasStatic"]);
                    if (dreader["HasPostural"] != DBNull.Value)
                        this.HasPostural = Convert.ToBoolean(dreader["HasPostural"]);
                    return true;
                }
                return false;
            }
            catch (SqlException exception)
            {
                LoggerAsync.Current.LogError(exception);
                throw new Exception(exception.Message);
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
                throw new Exception(exception.Message);
            }
            finally
            {
                //Make Sure We Close the DataReader
                if (dreader != null && !dreader.IsClosed)
                    dreader.Close();

                cmd.Connection.Close();
            }
        }


        /// <summary>
        /// Reads All Scans Done By One Doctor  
        /// </summary>
        /// <returns></returns>
        public DataSet SelectAll()
        {
            FbParameter[] parameters = new FbParameter[1];

            parameters[0] = new FbParameter("@DocId", FbDbType.VarChar, 50) { Value = this.DoctorId };

            return HelperDAC.ExecSPWithParameters("spScanSelectAll", parameters, true);
        }


        /// <summary>
        /// Reads All Scans Done On One Patient
        /// </summary>
        /// <returns></returns>
        public DataSet SelectAllByPatient()
        {
            // Only PatientId needs to be set before this call.
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@PatId", FbDbType.VarChar, 50) { Value = this.PatientId };
            return HelperDAC.ExecSPWithParameters("spPatientScanSelectAll", parameters, true);
        }

        /// <summary>
        /// Returns the orders linked to ScanId as a DataSet; only ScanId needs to be set.
        /// </summary>
        public DataSet SelectAllAssociatedOrders()
        {
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50) { Value = this.ScanId };
            return HelperDAC.ExecSPWithParameters("spScanOrdersSelectAll", parameters, true);
        }

        /// <summary>
        /// Stores a new comment row under a fresh GUID, with DoctorId sent as the user id. It
        /// returns true once the command executes and false after logging any failure; the
        /// generated id is not returned.
        /// </summary>
        public bool AddReviewComments()
        {
            FbCommand cmd = new FbCommand();
            HelperDAC.CreateCommand(cmd, "spScanReviewAdd", true);
            string uniqueId = Guid.NewGuid().ToString();

            cmd.Parameters.Add("@CommentId", FbDbType.VarChar, 50).Value = uniqueId;
            cmd.Parameters.Add("@ScanId", FbDbType.VarChar, 50).Value = this.ScanId;
            cmd.Parameters.Add("@UserId", FbDbType.VarChar, 50).Value = this.DoctorId;
            cmd.Parameters.Add("@Comments", FbDbType.Text).Value = this.ReviewComments;
            cmd.Parameters.Add("@Flag", FbDbType.Integer).Value = this.ReviewCommentFlag;
            cmd.Parameters.Add("@IsKeepReviewState", FbDbType.Integer).Value = this.IsKeepReviewState;

            try
            {
                cmd.Connection.Open();
                cmd.ExecuteNonQuery();

                return true;
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
                return false;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Sends ScanId to the delete procedure and returns HelperDAC's result.
        /// </summary>
        public int DeleteReviewedScan()
        {
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50) { Value = this.ScanId };
            return HelperDAC.ExecSPNonQueryWithParameters("spScanReviewDelete", parameters, true);
        }

        /// <summary>
        /// Returns true only when a row comes back and its IsDynamic column casts to true. No row
        /// gives false, and so does any exception, which is logged first. A DBNull or non-bool
        /// IsDynamic fails the cast and so also gives false.
        /// </summary>
        public bool IsDynamicGaitScan()
        {
            FbCommand cmd = new FbCommand();
            HelperDAC.CreateCommand(cmd, "spIsDynamicGaitScan", true);
            cmd.Parameters.Add("@ScanIdd", FbDbType.VarChar, 50).Value = this.ScanId;
            bool isDynamic = false;

            try
            {
                cmd.Connection.Open();

                dreader = cmd.ExecuteReader();
                if (dreader.Read())
                {
                    isDynamic = (bool)dreader["IsDynamic"];
                }
                return isDynamic;
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
                return false;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }
    }
}
