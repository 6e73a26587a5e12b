/*
 * Runs the scan stored procedures against SQL Server for the scan object it was built from,
 * sending its inherited properties as parameters. Inserts, single-row reads and review writes open
 * the command's connection, execute, and close it in a finally block. The list and delete queries
 * hand a parameter array to HelperDAC and return its result. SelectOne writes its results back
 * into this object's own properties, which Scan.Load then copies out. Every catch rethrows the
 * exception unchanged, so database errors reach the caller once cleanup has run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GSImportController.DataAccess;

namespace GSImportController.Model
{
    public class ScanDAC : ScanInfo
    {
        /// <summary>
        /// Used by SelectOne and IsDynamicGaitScan; InsertOne declares a local variable of the same
        /// name that hides it.
        /// </summary>
        private SqlDataReader dreader;

        #region Public methods and Event handlers

        public ScanDAC() { }

        public ScanDAC(ScanInfo info) : base(info) { } // copy constructor

        public string InsertOne()
        {
            string scanId = "";
            SqlDataReader dreader = null;
            SqlCommand cmd = new SqlCommand();
            HelperDAC.CreateCommand(cmd, "spScanInsertOne");
            // Each NVarChar parameter has size 50, so longer strings are cut to 50 characters when
            // they are sent.
            cmd.Parameters.Add("@DoctorId", SqlDbType.NVarChar, 50).Value = DoctorId;
            cmd.Parameters.Add("@PatientId", SqlDbType.NVarChar, 50).Value = PatientId;
            cmd.Parameters.Add("@ScanId", SqlDbType.NVarChar, 50).Value = ScanId;
            cmd.Parameters.Add("@ScanTypeId", SqlDbType.SmallInt).Value = TypeId;
            cmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = CreatedOn;

            SqlParameter result = new SqlParameter("@Id", SqlDbType.NVarChar, 50);
            result.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(result);

            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                // output parameters are only filled in once the reader is closed
                dreader.Close();
                scanId = result.Value.ToString();
                return scanId;
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace, and the finally block still closes
                // the reader and the connection.
                throw;
            }
            finally
            {
                // The reader is still null if Open or ExecuteReader threw, hence the check before
                // closing it.
                if (dreader != null)
                {
                    if (!dreader.IsClosed)
                    {
                        dreader.Close();
                    }
                }
                cmd.Connection.Close();
            }
        }

        public int UpdateOne()
        {
            return 0;
        }

        public int DeleteOne()
        {
            // Deletes by ScanId alone and returns HelperDAC's result, which Scan.Remove counts as
            // success when it is above zero.
            SqlParameter[] parameters = new SqlParameter[1];
            parameters[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50);
            parameters[0].Value = ScanId;
            return HelperDAC.ExecSPNonQueryWithParameters("spScanDeleteOne", parameters);
        }

        // return dataset of result
        public DataSet SelectOneDS()
        {
            // Runs the same procedure as SelectOne but leaves this object untouched and returns
            // the raw result instead.
            SqlParameter[] parameters = new SqlParameter[1];
            parameters[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50);
            parameters[0].Value = ScanId;
            return HelperDAC.ExecSPWithParameters("spScanSelectOne", parameters);
        }

        // set data to current object properties
        public bool SelectOne()
        {
            // Only the first row returned is read and any further rows are ignored; when no row
            // comes back the method returns false and the properties keep their values.
            SqlCommand cmd = new SqlCommand();
            HelperDAC.CreateCommand(cmd, "spScanSelectOne");
            cmd.Parameters.Add("@ScanId", SqlDbType.NVarChar, 50).Value = ScanId;
            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                if (dreader.Read())
                {
                    // The text columns are converted with ToString and have no null check, unlike
                    // the date and numeric columns below.
                    DoctorId = dreader["DoctorId"].ToString();
                    PatientId = dreader["PatientId"].ToString();
                    // A null CreatedOn or RegisteredOn becomes today's date at midnight, so a date
                    // read back cannot show whether the stored value was missing.
                    if (dreader["CreatedOn"] != DBNull.Value)
                    {
                        CreatedOn = Convert.ToDateTime(dreader["CreatedOn"]);
                    }
                    else
                    {
                        CreatedOn = DateTime.Today;
                    }
                    if (dreader["RegisteredOn"] != DBNull.Value)
                    {
                        RegisteredOn = Convert.ToDateTime(dreader["RegisteredOn"]);
                    }
                    else
                    {
                        RegisteredOn = DateTime.Today;
                    }
                    if (dreader["Weight"] != DBNull.Value)
                    {
                        // The value goes through double before the float cast; for example, a
                        // stored 72.25 becomes 72.25f, while values with more digits than a float
                        // holds are rounded.
                        Weight = (float)Convert.ToDouble(dreader["Weight"]);
                    }
                    else 
                    {
                        Weight = 0.0f;
                    }
                    if (dreader["ScanTypeId"] != DBNull.Value)
                    {
                        // Convert.ToInt16 throws OverflowException for values outside -32768 to
                        // 32767, such as 40000; the exception propagates after the finally block
                        // closes the connection.
                        TypeId = Convert.ToInt16(dreader["ScanTypeId"]);
                    }
                    else
                    {
                        TypeId = 0;
                    }

                    // Each of these columns must be in the result set, because an unknown column
                    // name makes the reader's indexer throw IndexOutOfRangeException.
                    FullName = dreader["FullName"].ToString();
                    Doctor = dreader["Dr_FullName"].ToString();
                    USSizes = dreader["USSizes"].ToString();
                    EURSizes = dreader["EURSizes"].ToString();
                    UKSizes = dreader["UKSizes"].ToString();
                    AUSSizes = dreader["AUSSizes"].ToString();
                    ShoeSizeGender = dreader["ShoeSizeGender"].ToString();
                    Gender = dreader["Gender"].ToString();

                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (dreader != null)
                {
                    if (!dreader.IsClosed)
                    {
                        dreader.Close();
                    }
                }
                cmd.Connection.Close();
            }
        }

        public DataSet SelectAll()
        {
            SqlParameter[] parameters = new SqlParameter[1];
            parameters[0] = new SqlParameter("@DoctorId", SqlDbType.NVarChar, 50);
            // Filters by DoctorId only.
            parameters[0].Value = DoctorId;
            return HelperDAC.ExecSPWithParameters("spScanSelectAll", parameters);
        }

        public DataSet SelectAllByPatient()
        {
            SqlParameter[] parameters = new SqlParameter[1];
            parameters[0] = new SqlParameter("@PatientId", SqlDbType.NVarChar, 50);
            // Uses the same pattern keyed on PatientId, with a procedure of its own.
            parameters[0].Value = PatientId;
            return HelperDAC.ExecSPWithParameters("spPatientScanSelectAll", parameters);
        }

        public DataSet SelectAllAssociatedOrders()
        {
            SqlParameter[] parameters = new SqlParameter[1];
            parameters[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50);
            // Keyed on ScanId; returns HelperDAC's DataSet of the orders linked to this scan.
            parameters[0].Value = ScanId;
            return HelperDAC.ExecSPWithParameters("spScanOrdersSelectAll", parameters);
        }

        public bool AddReviewComments()
        {
            // Saves a review comment for ScanId, sending DoctorId as @UserId together with the
            // inherited ReviewComments, ReviewCommentFlag and IsKeepReviewState. Returns true
            // whenever ExecuteNonQuery completes, whatever the number of affected rows; failures
            // arrive as exceptions, never as false.
            SqlCommand cmd = new SqlCommand();
            HelperDAC.CreateCommand(cmd, "spScanReviewAdd");
            cmd.Parameters.Add("@ScanId", SqlDbType.NVarChar, 50).Value = ScanId;
            cmd.Parameters.Add("@UserId", SqlDbType.NVarChar, 50).Value = DoctorId;
            // NText has no size set here, so the comment text is not cut to 50 characters like the
            // id parameters.
            cmd.Parameters.Add("@Comments", SqlDbType.NText).Value = ReviewComments;
            cmd.Parameters.Add("@Flag", SqlDbType.Int).Value = ReviewCommentFlag;
            cmd.Parameters.Add("@IsKeepReviewState", SqlDbType.Int).Value = IsKeepReviewState;
            try
            {
                cmd.Connection.Open();
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        public int DeleteReviewedScan()
        {
            SqlParameter[] parameters = new SqlParameter[1];
            parameters[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50);
            // Removes review data for ScanId and returns HelperDAC's result unchanged.
            parameters[0].Value = ScanId;
            return HelperDAC.ExecSPNonQueryWithParameters("spScanReviewDelete", parameters);
        }

        public Boolean IsDynamicGaitScan()
        {
            SqlCommand cmd = new SqlCommand();
            HelperDAC.CreateCommand(cmd, "spIsDynamicGaitScan");
            cmd.Parameters.Add("@ScanId", SqlDbType.NVarChar, 50).Value = ScanId;
            // Stays false when the procedure returns no row.
            Boolean result = false;
            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                if (dreader.Read())
                {
                    // The direct cast needs a bit column; a database null arrives as DBNull and
                    // fails the cast with InvalidCastException.
                    result = (Boolean)dreader["IsDynamic"];
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cmd.Connection.Close();
            }
            return result;
        }

        #endregion // end public method and event handlers
    }
}
