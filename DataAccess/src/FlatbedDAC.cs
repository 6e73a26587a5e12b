/*
 * Reads and writes flatbed scan records in a Firebird database through stored procedures, using
 * the inherited FlatbedInfo properties both as the values sent and as the fields filled from
 * results. Most operations build an array of FbParameter and hand it with a procedure name to
 * HelperDAC, which runs it and returns a row count or DataSet. InsertOne and SelectOne build their
 * own FbCommand through HelperDAC.CreateCommand, open its connection themselves and close it in a
 * finally block. Before any call except InsertOne, the caller must set the key property it reads:
 * ScanId, DoctorId or PatientId.
 */
using System.Data;
using System;
using welvario.logger;
using System.Data.SqlClient;
using FirebirdSql.Data.FirebirdClient;

namespace DataAccess
{
    /// <summary>
    /// Inherits the scan's data properties, so an instance is filled in, then persisted or loaded
    /// in place.
    /// </summary>
    public class FlatbedDAC : Model.FlatbedInfo
    {
        /// <summary>
        /// Kept at instance level but used only by SelectOne, whose finally block closes it if it
        /// is still open.
        /// </summary>
        FbDataReader dreader;
        public FlatbedDAC()
            : base()
        { }

        /// <summary>
        /// Passes an existing FlatbedInfo to the base constructor so its values can be saved or
        /// used as keys.
        /// </summary>
        public FlatbedDAC(Model.FlatbedInfo info)
            : base(info)
        { }

        /// <summary>
        /// Returns the new scan id on success or an empty string on any failure, so callers test
        /// for "" rather than catch.
        /// </summary>
        public string InsertOne()
        {
            // The id is generated here, not by the database, and is not stored in this.ScanId; the
            // caller must keep the returned value to address the record later.
            string id = System.Guid.NewGuid().ToString();
            FbCommand myCommand = new FbCommand();
            HelperDAC.CreateCommand(myCommand, "spFlatbedInsertOne", true);
            var p0 = myCommand.Parameters.Add("@ScanId", FbDbType.VarChar, 50);
            p0.Value = id;
            var p1 = myCommand.Parameters.Add("@DoctorId", FbDbType.VarChar, 50);
            p1.Value = this.DoctorId;
            var p2 = myCommand.Parameters.Add("@PatientId", FbDbType.VarChar, 50);
            p2.Value = this.PatientId;
            var p3 = myCommand.Parameters.Add("@LeftImageId", FbDbType.VarChar, 50);
            p3.Value = this.LeftImageId;
            var p4 = myCommand.Parameters.Add("@RightImageId", FbDbType.VarChar, 50);
            p4.Value = this.RightImageId;
            try
            {
                // The command's connection is opened here because CreateCommand leaves opening to
                // the caller.
                myCommand.Connection.Open();
                myCommand.ExecuteNonQuery();
                return id;
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed; the empty string below is the only
                // failure signal.
                welvario.logger.LoggerAsync.Current.LogError(ex);
                return "";
            }
            finally
            {
                // Runs after both the return of the id and the return of "", so the connection is
                // released on each path.
                myCommand.Connection.Close();
            }
        }

        /// <summary>
        /// Sends the landmark, pain and callus fields for the row matching ScanId, and returns the
        /// helper's integer result.
        /// </summary>
        public int UpdateOne()
        {
            FbParameter[] commandParameters = new FbParameter[9];

            commandParameters[0] = new FbParameter("@ScanId", FbDbType.Text, 50);
            commandParameters[0].Value = this.ScanId;

            commandParameters[1] = new FbParameter("@LeftLandMarks", FbDbType.Text);
            commandParameters[1].Value = this.LeftLandMarks;

            commandParameters[2] = new FbParameter("@RightLandMarks", FbDbType.Text);
            commandParameters[2].Value = this.RightLandMarks;

            commandParameters[3] = new FbParameter("@LeftModifiedLandMarks", FbDbType.Text);
            commandParameters[3].Value = this.LeftModifiedLandMarks;

            commandParameters[4] = new FbParameter("@RightModifiedLandMarks", FbDbType.Text);
            commandParameters[4].Value = this.RightModifiedLandMarks;

            commandParameters[5] = new FbParameter("@LeftPain", FbDbType.Text);
            commandParameters[5].Value = this.LeftPain;

            commandParameters[6] = new FbParameter("@RightPain", FbDbType.Text);
            commandParameters[6].Value = this.RightPain;

            commandParameters[7] = new FbParameter("@LeftCallus", FbDbType.Text);
            commandParameters[7].Value = this.LeftCallus;

            commandParameters[8] = new FbParameter("@RightCallus", FbDbType.Text);
            commandParameters[8].Value = this.RightCallus;

            return HelperDAC.ExecSPNonQueryWithParameters("spFlatbedUpdateOne", commandParameters, true);
        }

        /// <summary>
        /// Deletes the row whose id is this.ScanId; the other properties are ignored.
        /// </summary>
        public int DeleteOne()
        {
            FbParameter[] commandParameters = new FbParameter[1];

            commandParameters[0] = new FbParameter("@ScanId", FbDbType.VarChar, 50);
            commandParameters[0].Value = this.ScanId;

            return HelperDAC.ExecSPNonQueryWithParameters("spFlatbedDeleteOne", commandParameters, true);
        }

        public DataSet SelectOneDS()
        {
            FbParameter[] commandParameters = new FbParameter[1];

            commandParameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50);
            commandParameters[0].Value = this.ScanId;

            return HelperDAC.ExecSPWithParameters("spFlatbedSelectOne", commandParameters, true);
        }

        /// <summary>
        /// Loads the row for this.ScanId into this object; returns true if a row was found, false
        /// if not, and throws on any error.
        /// </summary>
        public bool SelectOne()
        {
            FbCommand myCommand = new FbCommand();
            HelperDAC.CreateCommand(myCommand, "spFlatbedSelectOne", true);
            var scanIdParam = myCommand.Parameters.Add("@ScanIdd", FbDbType.VarChar, 50);
            scanIdParam.Value = this.ScanId;

            try
            {
                myCommand.Connection.Open();
                dreader = myCommand.ExecuteReader();
                // Only the first row is read; an empty result returns false and leaves every
                // property unchanged.
                if (dreader.Read())
                {
                    // For this one fixed ScanId the doctor, patient, size and pain fields are not
                    // read and FullName is set to "Optimal Scan"; the image, landmark and date
                    // fields below are still loaded.
                    if (this.ScanId != "CCA86C00-4E73-4361-BE55-5EB68F605016")
                    {
                        this.DoctorId = dreader["DoctorId"].ToString();
                        this.PatientId = dreader["PatientId"].ToString();
                        this.Weight = (float)Convert.ToDouble(dreader["Weight"]);
                        this.FullName = dreader["PatientFullName"].ToString();
                        this.Doctor = dreader["DoctorFullName"].ToString();
                        this.USSizes = dreader["USSizes"].ToString();
                        this.EURSizes = dreader["EURSizes"].ToString();
                        this.UKSizes = dreader["UKSizes"].ToString();
                        this.AUSSizes = dreader["AUSSizes"].ToString();                        
                        this.ShoeSizeGender = dreader["ShoeSizeGender"].ToString();
                        this.Gender = dreader["Gender"].ToString();
                        this.LeftPain = dreader["LeftPain"].ToString();
                        this.RightPain = dreader["RightPain"].ToString();
                        this.LeftCallus = dreader["LeftCallus"].ToString();
                        this.RightCallus = dreader["RightCallus"].ToString();
                        this.ShoeSizeGender = dreader["ShoeSizeGender"].ToString();
                        this.DetectedUSSize = dreader["DetectedUSSize"].ToString();
                        this.DetectedUKSize = dreader["DetectedUKSize"].ToString();
                        this.DetectedEuroSize = dreader["DetectedEuroSize"].ToString();
                        this.DetectedAusSize = dreader["DetectedAusSize"].ToString();
                        this.DetectedFootWidthType = dreader["DetectedFootWidthType"].ToString();
                    }
                    else
                    {
                        this.FullName = "Optimal Scan";
                    }
                    // These fields are read for every row, including the fixed-id case.
                    this.LeftImageId = dreader["LeftImageId"].ToString();
                    this.RightImageId = dreader["RightImageId"].ToString();
                    // CreatedDate must be non-NULL, because a NULL would make Convert.ToDateTime
                    // throw.
                    this.CreatedDate = Convert.ToDateTime(dreader["CreatedDate"]);                                       
                    this.LeftLandMarks = dreader["LeftLandMarks"].ToString();
                    this.RightLandMarks = dreader["RightLandMarks"].ToString();
                    this.LeftModifiedLandMarks = dreader["LeftModifiedLandMarks"].ToString();
                    this.RightModifiedLandMarks = dreader["RightModifiedLandMarks"].ToString();                    
                    // Missing image blobs become null, so callers must check LeftImage and
                    // RightImage before use.
                    if (dreader["LeftImageScan"] != DBNull.Value)
                    {
                        this.LeftImage = (byte[])dreader["LeftImageScan"];
                    }
                    else
                    {
                        this.LeftImage = null;
                    }        
                    if (dreader["RightImageScan"] != DBNull.Value)
                    {
                        this.RightImage = (byte[])dreader["RightImageScan"];
                    }
                    else
                    {
                        this.RightImage = null;
                    }
                    if ( dreader["LastLandMarksModifiedDate"] != DBNull.Value)
                    {
                        this.LastLandMarksModifiedDate = Convert.ToDateTime(dreader["LastLandMarksModifiedDate"]);
                    }
                    else
                    {
                        // Falls back to CreatedDate, so a successful load always leaves
                        // LastLandMarksModifiedDate set.
                        this.LastLandMarksModifiedDate = this.CreatedDate;
                    }
                    return true;
                }
                return false;
            }
            catch (SqlException ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                // Logs, then throws a new plain Exception that carries only the message, so
                // callers do not receive the original exception type.
                throw new Exception(ex.Message);
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                throw new Exception(ex.Message);
            }
            finally
            {
                // Closes the reader before its connection, and only if one exists and is still
                // open.
                if (dreader != null)
                    if (!dreader.IsClosed)
                        dreader.Close();
                myCommand.Connection.Close();
            }
        }

        /// <summary>
        /// Returns all scans for this.DoctorId as a DataSet; no other property is used.
        /// </summary>
        public DataSet SelectAll()
        {
            FbParameter[] commandParameters = new FbParameter[1];

            commandParameters[0] = new FbParameter("@DocId", FbDbType.VarChar, 50);
            commandParameters[0].Value = this.DoctorId;
            return HelperDAC.ExecSPWithParameters("spFlatbedSelectAll", commandParameters, true);

        }

        /// <summary>
        /// Same as SelectAll, but filters on this.PatientId.
        /// </summary>
        public DataSet SelectAllByPatient()
        {
            FbParameter[] commandParameters = new FbParameter[1];

            commandParameters[0] = new FbParameter("@PatId", FbDbType.VarChar, 50);
            commandParameters[0].Value = this.PatientId;
            return HelperDAC.ExecSPWithParameters("spFlatbedSelectAllByPatientId", commandParameters, true);

        }

        /// <summary>
        /// Stores only the detected sizes and width type for the row matching ScanId; the four
        /// sizes are strings of up to 15 characters and the width type up to 10.
        /// </summary>
        public int UpdateDetectedShoeSize()
        {
            FbParameter[] commandParameters = new FbParameter[6];

            commandParameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50);
            commandParameters[0].Value = this.ScanId;

            commandParameters[1] = new FbParameter("@DetectedUSSizee", FbDbType.VarChar, 15);
            commandParameters[1].Value = this.DetectedUSSize;

            commandParameters[2] = new FbParameter("@DetectedUKSizee", FbDbType.VarChar, 15);
            commandParameters[2].Value = this.DetectedUKSize;

            commandParameters[3] = new FbParameter("@DetectedEuroSizee", FbDbType.VarChar, 15);
            commandParameters[3].Value = this.DetectedEuroSize;

            commandParameters[4] = new FbParameter("@DetectedAusSizee", FbDbType.VarChar, 15);
            commandParameters[4].Value = this.DetectedAusSize;

            commandParameters[5] = new FbParameter("@DetectedFootWidthTypee", FbDbType.VarChar, 10);
            commandParameters[5].Value = this.DetectedFootWidthType;

            return HelperDAC.ExecSPNonQueryWithParameters("spFlatbedUpdateDetectedShoeSize", commandParameters, true);
        }
    }
}
