/*
 * Reads and writes gait scan rows and their per-direction detail rows through Firebird stored
 * procedures. It takes parameter values from the properties this object inherits from
 * GaitScanInfo, and loads the results of reads back into those same properties. The two insert
 * methods generate a new GUID string key, send it with the fields and return it; if anything fails
 * they log the error and return an empty string. Updates, deletes and DataSet reads hand a
 * parameter array to HelperDAC, while SelectOne runs its own reader and copies each column into
 * this object. SelectOne also sets the static AppSettings.OnlyStatic and OnlyPostural flags, so
 * those flags reflect the last scan it loaded.
 */
using FirebirdSql.Data.FirebirdClient;
using Model;
using System;
using System.Data;
using System.Data.SqlClient;
using welvario.logger;

namespace DataAccess
{
    /// <summary>
    /// This is the Data Access Layer Class to handle Gait Scans
    /// Implements Gait Scan which encapsualtes Gait Scan Info
    /// </summary>
    public class GaitScanDAC : GaitScanInfo
    {
        // Private DataReader for handling Read Ones
        private FbDataReader dreader = null;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public GaitScanDAC()
        {

        }

        /// <summary>
        /// Constructor Wrapping "Like" object
        /// </summary>
        /// <param name="info"></param>
        public GaitScanDAC(GaitScanInfo info)
            : base(info)
        {

        }

        /// <summary>
        /// Writes one detail row and returns its new GUID key, or an empty string when building or
        /// running the command throws. The error is logged rather than rethrown, so callers must
        /// test for the empty string.
        /// </summary>
        public string InsertDetailOne()
        {
            byte[] buffer, posturalBuffer;
            try
            {
                // The key is made here, before the call, so the same value can be returned without
                // reading anything back from the database.
                string uniqueId = Guid.NewGuid().ToString();

                using (var cmd = new FbCommand())
                {
                    // A null or zero-length ScannedRawData is sent as an empty byte array rather
                    // than null, so @SCANNEDDATA always carries an array; a 10-byte array passes
                    // through unchanged.
                    buffer = (ScannedRawData != null && ScannedRawData.Length > 0) ? ScannedRawData : new byte[0];
                    // The text is stored as ASCII bytes, one byte per character, so "1.5;2.0"
                    // becomes 7 bytes; characters outside ASCII are replaced by '?', and null or
                    // "" gives an empty array.
                    posturalBuffer = (PosturalCops != null && PosturalCops.Length > 0) ? System.Text.Encoding.ASCII.GetBytes(PosturalCops) : new byte[0];

                    // The code relies on CreateCommand to give cmd a connection, since Open is
                    // called on cmd.Connection below.
                    HelperDAC.CreateCommand(cmd, "spGaitScanDetailInsertOne", true);
                    cmd.Parameters.AddWithValue("@ID", uniqueId);
                    cmd.Parameters.AddWithValue("@CREATEDDATE", this.CreatedDate);
                    cmd.Parameters.AddWithValue("@DIRECTION", this.Direction);
                    cmd.Parameters.AddWithValue("@SCANNEDDATA", buffer);
                    cmd.Parameters.AddWithValue("@PROTOCOLID", this.ProtocolId);
                    cmd.Parameters.AddWithValue("@POSTURALCOPS", posturalBuffer);
                    // The command is disposed by the using block, and its connection is closed
                    // in the finally block below.
                    try
                    {
                        // Open and execute sit in their own try so the connection is closed even
                        // when ExecuteNonQuery throws; the exception still reaches the outer catch
                        // and turns into an empty return.
                        cmd.Connection.Open();
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        cmd.Connection.Close();
                    }

                    buffer = null;
                    posturalBuffer = null;
                }

                // Reached only after ExecuteNonQuery has returned without throwing.
                return uniqueId;
            }
            catch (Exception exception)
            {
                buffer = null;
                posturalBuffer = null;

                LoggerAsync.Current.LogError(exception);
                return "";
            }
        }

        /// <summary>
        /// Updates Gait Scan Details Table
        /// </summary>
        /// <returns></returns>
        public int UpdateDetailOne()
        {
            // Sets the protocol of an existing detail row. The row key sent as @Id is taken from
            // this.Static, so Static must hold that detail row's id before this call.
            FbParameter[] parameters = new FbParameter[2];
            parameters[0] = new FbParameter("@Id", FbDbType.VarChar, 50) { Value = this.Static };
            parameters[1] = new FbParameter("@ProtocolId", FbDbType.SmallInt) { Value = this.ProtocolId };
            return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanDetailUpdateOne", parameters, true);
        }


        /// <summary>
        /// Updates Gait scan data based on scan id
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int UpdateDataOne(string Id)
        {
            // Replaces the stored scan bytes of row Id with ScannedRawData. Unlike
            // InsertDetailOne, a null value is sent as it is rather than as an empty array.
            FbParameter[] parameters = new FbParameter[2];
            parameters[0] = new FbParameter("@Id", FbDbType.VarChar, 50) { Value = Id };
            parameters[1] = new FbParameter("@ScannedData", FbDbType.Binary) { Value = this.ScannedRawData };
            return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanDataUpdateOne", parameters, true);
        }

        /// <summary>
        /// Inserts One Gait Scan in the Table GAIT_SCANS
        /// </summary>
        /// <returns></returns>
        public string InsertOne()
        {
            // Creates the main gait scan row under a fresh GUID. Left, Right, Static and Postural
            // are sent as given; whether each one is empty is what SelectOne later uses to decide
            // which parts of the scan exist.
            string uniqueId = Guid.NewGuid().ToString();

            FbCommand cmd = new FbCommand();
            HelperDAC.CreateCommand(cmd, "spGaitScanInsertOne", true);

            cmd.Parameters.Add("@SCANID", FbDbType.VarChar, 50).Value = uniqueId;
            cmd.Parameters.Add("@DOCTORID", FbDbType.VarChar, 50).Value = this.DoctorId;
            cmd.Parameters.Add("@PATIENTID", FbDbType.VarChar, 50).Value = this.PatientId;
            cmd.Parameters.Add("@LEFT", FbDbType.VarChar, 50).Value = this.Left;
            cmd.Parameters.Add("@RIGHT", FbDbType.VarChar, 50).Value = this.Right;
            cmd.Parameters.Add("@STATIC", FbDbType.VarChar, 50).Value = this.Static;
            cmd.Parameters.Add("@POSTURAL", FbDbType.VarChar, 50).Value = this.Postural;
            cmd.Parameters.Add("@CREATEDDATE", FbDbType.TimeStamp).Value = this.CreatedDate;
            // New rows always start with deletion code 0.
            cmd.Parameters.Add("@DELETIONCODE", FbDbType.SmallInt).Value = 0;

            try
            {
                cmd.Connection.Open();
                cmd.ExecuteNonQuery();

                // Returning inside try still runs the finally block, so the connection is closed
                // on success as well as on failure.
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
        /// Updates One Gait Scan Row in Gait Scans Table
        /// </summary>
        /// <returns></returns>
        public int UpdateOne()
        {
            // Writes only the four pain and callus text fields of the row keyed by ScanId; no
            // other column is sent.
            FbParameter[] parameters = new FbParameter[5];
            parameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50) { Value = this.ScanId };
            parameters[1] = new FbParameter("@LeftPainn", FbDbType.Text) { Value = this.LeftPain };
            parameters[2] = new FbParameter("@RightPainn", FbDbType.Text) { Value = this.RightPain };
            parameters[3] = new FbParameter("@LeftCalluss", FbDbType.Text) { Value = this.LeftCallus };
            parameters[4] = new FbParameter("@RightCalluss", FbDbType.Text) { Value = this.RightCallus };
            return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanUpdateOne", parameters, true);

        }


        /// <summary>
        /// Deletes One Gait Scan Row in Scans Table
        /// </summary>
        /// <returns></returns>
        public int DeleteOne()
        {
            // Only ScanId needs to be set; the result is whatever HelperDAC returns for the
            // non-query.
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50) { Value = this.ScanId };
            return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanDeleteOne", parameters, true);
        }

        /// <summary>
        /// Reads One Gait Scan Row in Table Done Only To SpeedUp Report Generation
        /// </summary>
        /// <returns></returns>
        public DataSet SelectOneDS()
        {
            // Uses the same procedure and key as SelectOne, but returns the raw DataSet instead of
            // filling properties, and leaves the AppSettings flags untouched.
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50) { Value = this.ScanId };
            return HelperDAC.ExecSPWithParameters("spGaitScanSelectOne", parameters, true);
        }

        /// <summary>
        /// Reads One Gait Scan From the Database
        /// For Cases where only Static (Left & Right)
        /// OR Postural is present, Dynamic Gait Scan
        /// fields are passed appropriately 
        /// </summary>
        /// <returns></returns>
        public bool SelectOne()
        {
            // Loads the row keyed by ScanId into this object and returns true, or returns false
            // when no row matches. On any error it logs, then throws a plain Exception that
            // carries only the original message.
            FbCommand cmd = new FbCommand();
            HelperDAC.CreateCommand(cmd, "spGaitScanSelectOne", true);

            cmd.Parameters.Add("@ScanIdd", FbDbType.VarChar, 50).Value = this.ScanId;

            try
            {
                // Forces a full garbage collection here and again in the finally block, on every
                // call, whether or not a row is found.
                GC.Collect();
                cmd.Connection.Open();

                dreader = cmd.ExecuteReader();
                if (dreader.Read())
                {
                    // String columns go through ToString, so a DBNull becomes an empty string; the
                    // IsNullOrEmpty checks below depend on this.
                    this.DoctorId = dreader["DoctorId"].ToString();
                    this.PatientId = dreader["PatientId"].ToString();
                    this.Left = dreader["Left"].ToString();
                    this.Right = dreader["Right"].ToString();
                    this.Static = dreader["Static"].ToString();
                    this.Postural = dreader["Postural"].ToString();
                    // Blob columns become null, not an empty array, when the database value is
                    // DBNull.
                    this.LeftScannedData = dreader["LeftScannedData"] != DBNull.Value ? (byte[])dreader["LeftScannedData"] : null;
                    this.RightScannedData = dreader["RightScannedData"] != DBNull.Value ? (byte[])dreader["RightScannedData"] : null;
                    this.StaticScannedData = dreader["StaticScannedData"] != DBNull.Value ? (byte[])dreader["StaticScannedData"] : null;
                    this.PosturalScannedData = dreader["PosturalScannedData"] != DBNull.Value ? (byte[])dreader["PosturalScannedData"] : null;
                    this.LeftPain = dreader["LeftPain"].ToString();
                    this.RightPain = dreader["RightPain"].ToString();
                    this.LeftCallus = dreader["LeftCallus"].ToString();
                    this.RightCallus = dreader["RightCallus"].ToString();

                    // Logic to support importing Static and Postural alone
                    // Or in combination (Left, Right, Static, Postural)
                    // Import Only Static if Postural Doesnt Exists
                    if ((string.IsNullOrEmpty(this.Left) || string.IsNullOrEmpty(this.Right)) && string.IsNullOrEmpty(this.Postural))
                    {
                        // Example: Left "", Right "abc", Postural "" selects static-only, whatever
                        // Static holds. When Left and Right are both non-empty, the final else
                        // runs even if Static and Postural are empty.
                        AppSettings.OnlyStatic = true;
                        AppSettings.OnlyPostural = false;
                    }
                    // Import Only Postural If Static Doesnt Exists
                    else if ((string.IsNullOrEmpty(this.Left) || string.IsNullOrEmpty(this.Right)) && string.IsNullOrEmpty(this.Static))
                    {
                        // Reached only when Left or Right is empty, Postural is non-empty and
                        // Static is empty; for example, Left "", Right "", Static "", Postural
                        // "x".
                        AppSettings.OnlyPostural = true;
                        AppSettings.OnlyStatic = false;
                    }
                    // Importing Dynamic, Static and Postural
                    else
                    {
                        // Also reached when Left or Right is empty but Static and Postural are
                        // both present.
                        AppSettings.OnlyStatic = false;
                        AppSettings.OnlyPostural = false;
                    }

                    // A missing protocol id is reset to 0 instead of keeping the value left from
                    // an earlier load.
                    if (dreader["LeftProtocolId"] != DBNull.Value)
                    {
                        this.LeftProtocolId = Convert.ToInt32(dreader["LeftProtocolId"]);
                    }
                    else { this.LeftProtocolId = 0; }
                    if (dreader["RightProtocolId"] != DBNull.Value)
                    {
                        this.RightProtocolId = Convert.ToInt32(dreader["RightProtocolId"]);
                    }
                    else { this.RightProtocolId = 0; }
                    if (dreader["StaticProtocolId"] != DBNull.Value)
                    {
                        this.StaticProtocolId = Convert.ToInt32(dreader["StaticProtocolId"]);
                    }
                    else { this.StaticProtocolId = 0; }
                    if (dreader["PosturalProtocolId"] != DBNull.Value)
                    {
                        this.PosturalProtocolId = Convert.ToInt32(dreader["PosturalProtocolId"]);
                    }
                    else { this.PosturalProtocolId = 0; }

                    // PosturalCops is assigned only when the column is non-null. A DBNull
                    // therefore leaves the value the property already held, unlike the protocol
                    // ids, which reset to 0.
                    if (dreader["PosturalCops"] != DBNull.Value)
                    {
                        this.PosturalCops = dreader["PosturalCops"].ToString();

                    }

                    // These columns are converted without a DBNull check; a null CreatedDate or
                    // Weight makes Convert throw InvalidCastException, which surfaces as the
                    // rethrown Exception.
                    this.CreatedDate = Convert.ToDateTime(dreader["CreatedDate"]);
                    this.Weight = (float)Convert.ToDouble(dreader["Weight"]);
                    this.FullName = dreader["PatientFullName"].ToString();
                    this.Doctor = dreader["DoctorFullName"].ToString();
                    this.USSizes = dreader["USSizes"].ToString();
                    this.EURSizes = dreader["EURSizes"].ToString();
                    this.UKSizes = dreader["UKSizes"].ToString();
                    this.AUSSizes = dreader["AUSSizes"].ToString();
                    this.ShoeSizeGender = dreader["ShoeSizeGender"].ToString();
                    this.Gender = dreader["Gender"].ToString();

                    // A null IsReportUpgraded is read as false.
                    if(dreader["IsReportUpgraded"] != DBNull.Value)
                        this.IsReportUpgraded = Convert.ToBoolean(dreader["IsReportUpgraded"]);
                    else
                    {
                        this.IsReportUpgraded = false;
                    }

                    // Returning here still runs the finally block, which closes the reader and
                    // then the connection.
                    return true;
                }
                return false;
            }
            catch (SqlException exception)
            {
                LoggerAsync.Current.LogError(exception);
                // Logging happens before the rethrow, so the caller sees a generic Exception while
                // the log keeps the original one.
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

                GC.Collect();
            }
        }


        /// <summary>
        /// Reads All Gait Scans Done By One Doctor  
        /// </summary>
        /// <returns></returns>
        public DataSet SelectAll()
        {
            // Only DoctorId needs to be set; each row the procedure yields for that doctor comes
            // back in the DataSet.
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@DocId", FbDbType.VarChar, 50) { Value = DoctorId };

            return HelperDAC.ExecSPWithParameters("spGaitScanSelectAll", parameters, true);
        }


        /// <summary>
        /// Reads All Gait Scans for a Patient  
        /// </summary>
        /// <returns></returns>
        public DataSet SelectAllByPatient()
        {
            // Only PatientId needs to be set before this call.
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@PatientIdd", FbDbType.VarChar, 50) { Value = PatientId };

            return HelperDAC.ExecSPWithParameters("spGaitScanSelectAllByPatientId", parameters, true);
        }


        /// <summary>
        /// spGaitScanReportUpgradedOne  
        /// </summary>
        /// <returns></returns>
        public int ReportUpgraded()
        {
            // Marks the scan keyed by ScanId and returns HelperDAC's result for the non-query.
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@ScanId", FbDbType.VarChar, 50) { Value = ScanId };

            return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanReportUpgradedOne", parameters, true);
        }
    }
}
