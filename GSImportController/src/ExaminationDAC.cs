/*
 * Maps an examination and its detail rows to stored procedures, taking every value from the
 * inherited ExaminationInfo properties. Two insert steps connect the records. InsertDetailOne adds
 * one detail row and returns its new id through an output parameter, and those ids are then meant
 * to go into LeftId and RightId before InsertOne creates the examination keyed by ScanId. The
 * update, delete and DataSet select methods build parameter arrays and hand them to HelperDAC,
 * while InsertDetailOne and SelectOne open their own command connection and close it in a finally
 * block. SelectOne is the one method that writes back into the object, copying the first result
 * row into the Left and Right prefixed properties.
 */
using System;
using System.Data.SqlClient;

using GSImportController.DataAccess;
using System.Data;
namespace GSImportController.Model
{
    /// <summary>
    /// Data-access form of an examination. It gets its field values from the ExaminationInfo it is
    /// built from, and each public method runs one stored procedure.
    /// </summary>
    public class ExaminationDAC:ExaminationInfo
    {
        /// <summary>
        /// Only SelectOne uses this shared reader field. InsertDetailOne declares its own local
        /// reader instead.
        /// </summary>
        private SqlDataReader dreader;
        /// <summary>
        /// This constructor sets nothing itself, so ScanId or the detail fields have to be assigned
        /// before calling the methods that read them.
        /// </summary>
        public ExaminationDAC()
        {
        }

        /// <summary>
        /// Copies every field of the given info into this object, so the stored procedures receive
        /// the caller's current values.
        /// </summary>
        public ExaminationDAC(ExaminationInfo info)
            : base(info)
        {
        }
        
        public string InsertDetailOne()
        {
            string id = "";
            // The reader is declared as null so the finally block can tell whether ExecuteReader
            // was ever reached.
            SqlDataReader dreader = null;
            SqlCommand comm = new SqlCommand();

            // The code below opens comm.Connection right away, so CreateCommand has to leave the
            // command with a connection attached.
            HelperDAC.CreateCommand(comm, "spExaminationDetailsInsertOne");
            comm.Parameters.Add("@AnkleId", SqlDbType.Int).Value = AnkleId;
            comm.Parameters.Add("@ArchHeightWBId", SqlDbType.Int).Value = ArchHeightWBId;
            comm.Parameters.Add("@ArchHeightNWBId", SqlDbType.Int).Value = ArchHeightNWBId;
            comm.Parameters.Add("@SupinationId", SqlDbType.Int).Value = SupinationId; 
            comm.Parameters.Add("@PronationId", SqlDbType.Int).Value = PronationId;
            comm.Parameters.Add("@GaitId", SqlDbType.Int).Value = GaitId;
            comm.Parameters.Add("@GeneralFootMotionId", SqlDbType.Int).Value = GeneralFootMotionId;
            comm.Parameters.Add("@ForeFootVarusId", SqlDbType.Int).Value = ForeFootVarusId;
            comm.Parameters.Add("@ForeFootValgusId", SqlDbType.Int).Value = ForeFootValgusId;

            // The output parameter is sized to 50 characters to match @Id and the LeftId and
            // RightId parameters used by InsertOne.
            SqlParameter p = new SqlParameter("@Id", SqlDbType.NVarChar, 50);
            p.Direction = ParameterDirection.Output;
            comm.Parameters.Add(p);

            try
            {
                comm.Connection.Open();

                // ExecuteReader is used even though no rows are read here; the procedure does its
                // work when it runs.
                dreader = comm.ExecuteReader();
                // Output parameters are only filled in once the reader is closed, so this Close
                // must come before p.Value is read. Read any earlier, the value is not there yet.
                dreader.Close();
                // If the procedure leaves @Id as SQL NULL, Value is DBNull and ToString gives an
                // empty string, so the method returns "" rather than null.
                id = p.Value.ToString();

                return id;
            }
            catch (Exception)
            {
                // throw; passes the exception on with its original stack trace, and the finally
                // block still runs before it leaves the method.
                throw;
            }
            finally
            {
                // The reader is closed before the connection, and both are closed whether the call
                // succeeds or throws.
                if (dreader != null)
                {
                    // On the normal path the reader was already closed in the try block, so this
                    // Close only happens when the try block was left between ExecuteReader and its
                    // own Close.
                    if (!dreader.IsClosed)
                    {
                        dreader.Close();
                    }
                }

                // This also runs when Open itself failed, and closing a SqlConnection that is not
                // open does not throw.
                comm.Connection.Close();
            }
        }
        /// <summary>
        /// Updates the detail row identified by Id. The parameters are matched to the procedure by
        /// name, so their order in the array does not matter.
        /// </summary>
        public int UpdateDetailOne()
        {
            // Unlike InsertDetailOne, this method sends @Id as an input that names the existing
            // detail row, and it reads no value back.
            SqlParameter[] paramList = new SqlParameter[10];

            paramList[0] = new SqlParameter("@Id", SqlDbType.NVarChar,50);
            paramList[0].Value = Id;

            paramList[1] = new SqlParameter("@AnkleId", SqlDbType.Int);
            paramList[1].Value = AnkleId;

            paramList[2] = new SqlParameter("@ArchHeightWBId", SqlDbType.Int);
            paramList[2].Value = ArchHeightWBId;

            paramList[3] = new SqlParameter("@SupinationId", SqlDbType.Int);
            paramList[3].Value = SupinationId;

            paramList[4] = new SqlParameter("@GaitId", SqlDbType.Int);
            paramList[4].Value = GaitId;

            paramList[5] = new SqlParameter("@GeneralFootMotionId", SqlDbType.Int);
            paramList[5].Value = GeneralFootMotionId;

            paramList[6] = new SqlParameter("@ForeFootVarusId", SqlDbType.Int);
            paramList[6].Value = ForeFootVarusId;

            paramList[7] = new SqlParameter("@ArchHeightNWBId", SqlDbType.Int);
            paramList[7].Value = ArchHeightNWBId;

            paramList[8] = new SqlParameter("@PronationId", SqlDbType.Int);
            paramList[8].Value = PronationId;

            paramList[9] = new SqlParameter("@ForeFootValgusId", SqlDbType.Int);
            paramList[9].Value = ForeFootValgusId;

            // Returns the count from HelperDAC. Examination.ModifyDetail counts any value above
            // zero as success.
            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationDetailsUpdateOne", paramList);
         }

        /// <summary>
        /// Creates the examination record for ScanId. LeftId and RightId are expected to hold
        /// existing detail ids, such as the ones returned by InsertDetailOne for each foot.
        /// </summary>
        public int InsertOne()
        {
            // No output parameter is defined, so the new examination's Id is not read back here;
            // SelectOne can load it later by ScanId.
            SqlParameter[] paramList = new SqlParameter[5];

            // SqlParameter cuts a value longer than its declared Size down to that size when it is
            // sent, so a ScanId over 50 characters would reach the procedure shortened.
            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar,50);
            paramList[0].Value = ScanId;

            // LeftId and RightId are sent as strings of up to 50 characters, the same form in
            // which InsertDetailOne returns its ids.
            paramList[1] = new SqlParameter("@LeftId", SqlDbType.NVarChar, 50);
            paramList[1].Value = LeftId;

            paramList[2] = new SqlParameter("@RightId", SqlDbType.NVarChar, 50);
            paramList[2].Value = RightId;

            // SelectOne turns a NULL ChiefComplaintId into 0, so an object loaded that way and
            // inserted again sends 0 here, not NULL.
            paramList[3] = new SqlParameter("@ChiefComplaintId", SqlDbType.Int);
            paramList[3].Value = ChiefComplaintId;

            // Note is sent as NText, so its length has no 50 or 10 character cap like the other
            // parameters.
            paramList[4] = new SqlParameter("@Note", SqlDbType.NText);
            paramList[4].Value = Note;

            // HelperDAC's return value is passed on unchanged; this method makes no check on it.
            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationInsertOne", paramList);
        }

        /// <summary>
        /// Changes only the chief complaint and note of the examination for ScanId. The per-foot
        /// details are updated through UpdateDetailOne.
        /// </summary>
        public int UpdateOne()
        {
            // Only three parameters are sent: the detail fields and LeftId/RightId are left out,
            // so those links are not changed by this call.
            SqlParameter[] paramList = new SqlParameter[3];

            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar,50);
            paramList[0].Value = ScanId;

            paramList[1] = new SqlParameter("@ChiefComplaintId", SqlDbType.Int);
            paramList[1].Value = ChiefComplaintId;

            paramList[2] = new SqlParameter("@Note", SqlDbType.NText);
            paramList[2].Value = Note;

            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationUpdateOne", paramList);
        }

        /// <summary>
        /// Deletes the examination keyed by ScanId.
        /// </summary>
        public int DeleteOne()
        {
            // Only ScanId is sent; what happens to the linked detail rows is up to the procedure.
            SqlParameter[] paramList = new SqlParameter[1];

            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50);
            paramList[0].Value = ScanId;

            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationDeleteOne", paramList);
        }

        /// <summary>
        /// Loads the first row for ScanId into this object's properties. It returns false when no
        /// row comes back, and in that case no property is changed.
        /// </summary>
        public bool SelectOne()
        {
            // Reads through a SqlDataReader on a command it opens itself, whereas SelectOneDS gets
            // a DataSet for the same procedure through HelperDAC.
            SqlCommand comm = new SqlCommand();
            HelperDAC.CreateCommand(comm, "spExaminationSelectOne");
            comm.Parameters.Add("@ScanId", SqlDbType.NVarChar,50).Value = ScanId;

            try
            {
                comm.Connection.Open();

                // The reader is stored in the dreader field, not in a local, and the finally block
                // checks that same field.
                dreader = comm.ExecuteReader();

				// Only the first row is read; any further rows the procedure returns are ignored.
				if (dreader.Read()) {
                    // ToString turns a NULL text column into an empty string, so these string
                    // properties are not set to null from the reader. A failure partway through,
                    // such as a NULL CreatedDate, leaves the properties assigned before it already
                    // changed.
                    Id = dreader["Id"].ToString();
                    Note = dreader["Note"].ToString();
                    ChiefComplaint = dreader["ChiefComplaint"].ToString();
                    // Convert.ToDateTime throws on a DBNull value, so the procedure must return a
                    // non-null CreatedDate.
                    CreatedDate = Convert.ToDateTime(dreader["CreatedDate"]);

                    // Columns with a Left or Right prefix fill the matching prefixed properties.
                    // The unprefixed detail fields used by InsertDetailOne and UpdateDetailOne are
                    // not set here.
                    LeftId = dreader["LeftId"].ToString();
                    LeftAnkle = dreader["LeftAnkle"].ToString();
                    LeftArchHeightNWB = dreader["LeftArchHeightNWB"].ToString();
                    LeftSupination = dreader["LeftSupination"].ToString();
                    LeftArchHeightNWB = dreader["LeftArchHeightNWB"].ToString();
                    LeftPronation = dreader["LeftPronation"].ToString();
                    LeftGait = dreader["LeftGait"].ToString();
                    GeneralFootMotion = dreader["GeneralFootMotion"].ToString();
                    LeftForeFootVarus = dreader["LeftForeFootVarus"].ToString();
                    LeftForeFootValgus = dreader["LeftForeFootValgus"].ToString();

                    RightId = dreader["RightId"].ToString();
                    RightAnkle = dreader["RightAnkle"].ToString();
                    RightSupination = dreader["RightSupination"].ToString();
                    RightArchHeightNwb = dreader["RightArchHeightNWB"].ToString();
                    RightPronation = dreader["RightPronation"].ToString();
                    RightGait = dreader["RightGait"].ToString();
                    GeneralFootMotion = dreader["GeneralFootMotion"].ToString();
                    RightForeFootVarus = dreader["RightForeFootVarus"].ToString();
                    RightForeFootValgus = dreader["RightForeFootValgus"].ToString();

                    // Every lookup id below uses the same rule: a NULL column becomes 0, so 0
                    // means no selection was stored for that field.
                    if (dreader["ChiefComplaintId"] != System.DBNull.Value && dreader["ChiefComplaintId"] != null)
                    {
                        // Convert.ToInt32 accepts any numeric column type here: a tinyint 3 and a
                        // bigint 3 both give 3. A value outside the Int32 range throws and ends up
                        // in the catch below.
                        ChiefComplaintId = Convert.ToInt32(dreader["ChiefComplaintId"]);
                    }
                    else
                    {
                        ChiefComplaintId = 0;
                    }

                    // For example, a row whose LeftAnkleId is NULL sets LeftAnkleId to 0, and a
                    // row holding 12 sets it to 12.
                    if (dreader["LeftAnkleId"] != System.DBNull.Value && dreader["LeftAnkleId"] != null)
                    {
                        LeftAnkleId = Convert.ToInt32(dreader["LeftAnkleId"]);
                    }
                    else
                    {
                        LeftAnkleId = 0;
                    }


                    if (dreader["LeftArchHeightWBId"] != System.DBNull.Value && dreader["LeftArchHeightWBId"] != null)
                    {
                        LeftArchHeightWBId = Convert.ToInt32(dreader["LeftArchHeightWBId"]);
                    }
                    else
                    {
                        LeftArchHeightWBId = 0;
                    }


                    if (dreader["LeftSupinationId"] != System.DBNull.Value && dreader["LeftSupinationId"] != null)
                    {
                        LeftSupinationId = Convert.ToInt32(dreader["LeftSupinationId"]);
                    }
                    else
                    {
                        LeftSupinationId = 0;
                    }


                    if (dreader["LeftArchHeightNWBId"] != System.DBNull.Value && dreader["LeftArchHeightNWBId"] != null)
                    {
                        LeftArchHeightNWBId = Convert.ToInt32(dreader["LeftArchHeightNWBId"]);
                    }
                    else
                    {
                        LeftArchHeightNWBId = 0;
                    }


                    if (dreader["LeftPronationId"] != System.DBNull.Value && dreader["LeftPronationId"] != null)
                    {
                        LeftPronationId = Convert.ToInt32(dreader["LeftPronationId"]);
                    }
                    else
                    {
                        LeftPronationId = 0;
                    }


                    if (dreader["LeftGaitId"] != System.DBNull.Value && dreader["LeftGaitId"] != null)
                    {
                        LeftGaitId = Convert.ToInt32(dreader["LeftGaitId"]);
                    }
                    else
                    {
                        LeftGaitId = 0;
                    }


                    if (dreader["LeftGeneralFootMotionId"] != System.DBNull.Value && dreader["LeftGeneralFootMotionId"] != null)
                    {
                        LeftGeneralFootMotionId = Convert.ToInt32(dreader["LeftGeneralFootMotionId"]);
                    }
                    else
                    {
                        LeftGeneralFootMotionId = 0;
                    }


                    if (dreader["LeftForeFootVarusId"] != System.DBNull.Value && dreader["LeftForeFootVarusId"] != null)
                    {
                        LeftForeFootVarusId = Convert.ToInt32(dreader["LeftForeFootVarusId"]);
                    }
                    else
                    {
                        LeftForeFootVarusId = 0;
                    }


                    if (dreader["LeftForeFootValgusId"] != System.DBNull.Value && dreader["LeftForeFootValgusId"] != null)
                    {
                        LeftForeFootValgusId = Convert.ToInt32(dreader["LeftForeFootValgusId"]);
                    }
                    else
                    {
                        LeftForeFootValgusId = 0;
                    }


                    if (dreader["RightAnkleId"] != System.DBNull.Value && dreader["RightAnkleId"] != null)
                    {
                        RightAnkleId = Convert.ToInt32(dreader["RightAnkleId"]);
                    }
                    else
                    {
                        RightAnkleId = 0;
                    }


                    if (dreader["RightArchHeightWBId"] != System.DBNull.Value && dreader["RightArchHeightWBId"] != null)
                    {
                        RightArchHeightWBId = Convert.ToInt32(dreader["RightArchHeightWBId"]);
                    }
                    else
                    {
                        RightArchHeightWBId = 0;
                    }


                    if (dreader["RightSupinationId"] != System.DBNull.Value && dreader["RightSupinationId"] != null)
                    {
                        RightSupinationId = Convert.ToInt32(dreader["RightSupinationId"]);
                    }
                    else
                    {
                        RightSupinationId = 0;
                    }


                    if (dreader["RightArchHeightNWBId"] != System.DBNull.Value && dreader["RightArchHeightNWBId"] != null)
                    {
                        RightArchHeightNWBId = Convert.ToInt32(dreader["RightArchHeightNWBId"]);
                    }
                    else
                    {
                        RightArchHeightNWBId = 0;
                    }


                    if (dreader["RightPronationId"] != System.DBNull.Value && dreader["RightPronationId"] != null)
                    {
                        RightPronationId = Convert.ToInt32(dreader["RightPronationId"]);
                    }
                    else
                    {
                        RightPronationId = 0;
                    }


                    if (dreader["RightGaitId"] != System.DBNull.Value && dreader["RightGaitId"] != null)
                    {
                        RightGaitId = Convert.ToInt32(dreader["RightGaitId"]);
                    }
                    else
                    {
                        RightGaitId = 0;
                    }


                    if (dreader["RightGeneralFootMotionId"] != System.DBNull.Value && dreader["RightGeneralFootMotionId"] != null)
                    {
                        RightGeneralFootMotionId = Convert.ToInt32(dreader["RightGeneralFootMotionId"]);
                    }
                    else
                    {
                        RightGeneralFootMotionId = 0;
                    }


                    if (dreader["RightForeFootVarusId"] != System.DBNull.Value && dreader["RightForeFootVarusId"] != null)
                    {
                        RightForeFootVarusId = Convert.ToInt32(dreader["RightForeFootVarusId"]);
                    }
                    else
                    {
                        RightForeFootVarusId = 0;
                    }


                    if (dreader["RightForeFootValgusId"] != System.DBNull.Value && dreader["RightForeFootValgusId"] != null)
                    {
                        RightForeFootValgusId = Convert.ToInt32(dreader["RightForeFootValgusId"]);
                    }
                    else
                    {
                        RightForeFootValgusId = 0;
                    }

					return true;
				}
				else
                {
					return false;
				}
            }
            catch (Exception exp)
            {
                // Callers receive a plain Exception that carries only the message text, not the
                // original exception type.
                throw new Exception(exp.Message);
            }
            finally
            {
                // If ExecuteReader fails this time, the field may still hold a reader from an
                // earlier SelectOne call. IsClosed then skips closing it a second time.
                if (dreader != null)
                {
                    if (!dreader.IsClosed)
                    {
                        dreader.Close();
                    }
                }

                // The connection is closed after the reader, whether the method returns true,
                // returns false or throws.
                comm.Connection.Close();
            }
        }
        /// <summary>
        /// Runs the same procedure as SelectOne but returns the raw DataSet instead of filling the
        /// properties.
        /// </summary>
        public DataSet SelectOneDS()
        {
            // Uses the same @ScanId parameter as SelectOne, but no connection is opened in this
            // method; the call goes through HelperDAC instead.
            SqlParameter[] paramList = new SqlParameter[1];
            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar,50);
            paramList[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spExaminationSelectOne", paramList);
        }

        /// <summary>
        /// A null parameter list means the procedure is called with no arguments.
        /// </summary>
        public DataSet SelectAll()
        {
            return HelperDAC.ExecSPWithParameters("spExaminationSelectAll", null);
        }

        /// <summary>
        /// Each remaining select method below is keyed only by ScanId and returns the procedure's
        /// result as a DataSet.
        /// </summary>
        public DataSet DataSelectOne()
        {
            SqlParameter[] paramList = new SqlParameter[1];
            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar,50);
            paramList[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spExaminationAllDataSelectOne", paramList);
        }

        /// <summary>
        /// Returns the report procedure's DataSet for ScanId and changes no property of this
        /// object.
        /// </summary>
        public DataSet ReportSelectOne()
        {
            SqlParameter[] paramList = new SqlParameter[1];
            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar,50);
            paramList[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spExaminationReportSelectOne", paramList);
        }

        /// <summary>
        /// Same as RightExplanationSelectOne except for the procedure it runs.
        /// </summary>
        public DataSet LeftExplanationSelecOne()
        {
            SqlParameter[] paramList = new SqlParameter[1];
            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar,50);
            paramList[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spLeftExplanationSelectOne", paramList);
        }

        public DataSet RightExplanationSelectOne()
        {
            SqlParameter[] paramList = new SqlParameter[1];
            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar,50);
            paramList[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spRightExplanationSelectOne", paramList);
        }
    }
}
