/*
 * Reads and writes examination records through Firebird stored procedures, using the inherited
 * ExaminationInfo properties both as input values and as the target for loaded ones.
 * InsertDetailOne and SelectOne build their own FbCommand and open and close its connection
 * themselves. Every other method fills an FbParameter array and hands it to HelperDAC, returning
 * its int result or DataSet. A caller sets the key properties first (ScanId for most methods, Id
 * for UpdateDetailOne) and then calls one method. SelectOne keeps its reader in the instance field
 * dreader rather than in a local.
 */
using FirebirdSql.Data.FirebirdClient;
using Model;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace DataAccess
{
    /// <summary>
    /// Extends ExaminationInfo so the data-access methods read and write the same properties the
    /// model exposes; the second constructor passes an existing ExaminationInfo to the base
    /// constructor.
    /// </summary>
    public class ExaminationDAC : ExaminationInfo
    {
        /// <summary>
        /// Reader used only by SelectOne; as a field it still refers to the last reader after a
        /// call, which is why the finally block there checks it for null and IsClosed before
        /// closing.
        /// </summary>
        FbDataReader dreader = null;

        public ExaminationDAC() { }
        public ExaminationDAC(ExaminationInfo info) : base(info) { }

        /// <summary>
        /// Inserts one examination detail row under a fresh GUID and returns that GUID as a string,
        /// or an empty string if opening or executing fails; the error is logged, not thrown. The
        /// GUID is not stored on the object, so the return value is the caller's only record of the
        /// new key.
        /// </summary>
        public string InsertDetailOne()
        {
            string guid = Guid.NewGuid().ToString();
            FbCommand command = new FbCommand();
            // The code relies on CreateCommand having given the command a connection, since
            // Connection is opened below without a null check.
            HelperDAC.CreateCommand(command, "spExaminationDetailsInsertOne");


            // Guid.ToString() gives 36 characters (32 hex digits plus 4 hyphens), which fits the
            // 50-character parameter.
            command.Parameters.Add("@ID", FbDbType.VarChar, 50).Value = guid;
            // These nine ids have no left or right prefix, so one detail row holds one set of
            // them; SelectOne reads them back as separate LEFT... and RIGHT... columns.
            command.Parameters.Add("@ANKLEID", FbDbType.Integer).Value = AnkleId;
            command.Parameters.Add("@ARCHHEIGHTWBID", FbDbType.Integer).Value = ArchHeightWBId;
            command.Parameters.Add("@ARCHHEIGHTNWBID", FbDbType.Integer).Value = ArchHeightNWBId;
            command.Parameters.Add("@SUPINATIONID", FbDbType.Integer).Value = SupinationId;
            command.Parameters.Add("@PRONATIONID", FbDbType.Integer).Value = PronationId;
            command.Parameters.Add("@GAITID", FbDbType.Integer).Value = GaitId;
            command.Parameters.Add("@GENERALFOOTMOTIONID", FbDbType.Integer).Value = GeneralFootMotionId;
            command.Parameters.Add("@FOREFOOTVARUSID", FbDbType.Integer).Value = ForeFootVarusId;
            command.Parameters.Add("@FOREFOOTVALGUSID", FbDbType.Integer).Value = ForeFootValgusId;

            try
            {
                command.Connection.Open();
                command.ExecuteNonQuery();
                return guid;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed Open, is logged and becomes the empty-string
                // result, so callers must test for an empty string rather than catch an exception.
                welvario.logger.LoggerAsync.Current.LogError(ex);
                return "";
            }
            finally
            {
                // Runs on both paths after the return value is fixed, so the connection is closed
                // whether or not the insert succeeded.
                command.Connection.Close();
            }
        }

        /// <summary>
        /// Updates the detail row whose key is Id with the same nine ids that InsertDetailOne
        /// writes, and returns HelperDAC's int result. Id must hold the detail row's key before the
        /// call; ScanId, LeftId and RightId are not passed.
        /// </summary>
        public int UpdateDetailOne()
        {
            FbParameter[] InsertOnedParameterss = new FbParameter[10];

            InsertOnedParameterss[0] = new FbParameter("@Id", FbDbType.VarChar, 50);
            InsertOnedParameterss[0].Value = Id;

            InsertOnedParameterss[1] = new FbParameter("@AnkleId", FbDbType.Integer);
            InsertOnedParameterss[1].Value = AnkleId;

            InsertOnedParameterss[2] = new FbParameter("@ArchHeightWBId", FbDbType.Integer);
            InsertOnedParameterss[2].Value = ArchHeightWBId;

            InsertOnedParameterss[3] = new FbParameter("@ArchHeightNWBId", FbDbType.Integer);
            InsertOnedParameterss[3].Value = ArchHeightNWBId;

            InsertOnedParameterss[4] = new FbParameter("@SupinationId", FbDbType.Integer);
            InsertOnedParameterss[4].Value = SupinationId;

            InsertOnedParameterss[5] = new FbParameter("@PronationId", FbDbType.Integer);
            InsertOnedParameterss[5].Value = PronationId;

            InsertOnedParameterss[6] = new FbParameter("@GaitId", FbDbType.Integer);
            InsertOnedParameterss[6].Value = GaitId;

            InsertOnedParameterss[7] = new FbParameter("@GeneralFootMotionId", FbDbType.Integer);
            InsertOnedParameterss[7].Value = GeneralFootMotionId;

            InsertOnedParameterss[8] = new FbParameter("@ForeFootVarusId", FbDbType.Integer);
            InsertOnedParameterss[8].Value = ForeFootVarusId;

            InsertOnedParameterss[9] = new FbParameter("@ForeFootValgusId", FbDbType.Integer);
            InsertOnedParameterss[9].Value = ForeFootValgusId;

            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationDetailsUpdateOne", InsertOnedParameterss);

        }

        /// <summary>
        /// Inserts the examination header under a new GUID with ScanId, LeftId, RightId,
        /// ChiefComplaintId and Note, and returns HelperDAC's int result. Unlike InsertDetailOne,
        /// this method neither returns nor stores the generated GUID.
        /// </summary>
        public int InsertOne()
        {
            string guid = Guid.NewGuid().ToString();

            FbParameter[] InsertOnedParameters = new FbParameter[6];

            InsertOnedParameters[0] = new FbParameter("@ID", FbDbType.VarChar, 50);
            InsertOnedParameters[0].Value = guid;

            InsertOnedParameters[1] = new FbParameter("@SCANID", FbDbType.VarChar, 50);
            InsertOnedParameters[1].Value = ScanId;

            InsertOnedParameters[2] = new FbParameter("@LEFTID", FbDbType.VarChar, 50);
            InsertOnedParameters[2].Value = LeftId;

            InsertOnedParameters[3] = new FbParameter("@RIGHTID", FbDbType.VarChar, 50);
            InsertOnedParameters[3].Value = RightId;

            InsertOnedParameters[4] = new FbParameter("@CHIEFCOMPLAINTID", FbDbType.Integer);
            InsertOnedParameters[4].Value = ChiefComplaintId;

            // Note is sent as Text, so it is not held to the 50-character size of the id
            // parameters.
            InsertOnedParameters[5] = new FbParameter("@NOTE", FbDbType.Text);
            InsertOnedParameters[5].Value = Note;

            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationInsertOne", InsertOnedParameters);
        }

        /// <summary>
        /// Changes only ChiefComplaintId and Note for the examination found by ScanId. LeftId,
        /// RightId and the detail ids are not sent here; detail values go through UpdateDetailOne.
        /// </summary>
        public int UpdateOne()
        {
            FbParameter[] InsertOnedParameterss = new FbParameter[3];

            InsertOnedParameterss[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50);
            InsertOnedParameterss[0].Value = ScanId;

            InsertOnedParameterss[1] = new FbParameter("@ChiefComplaintIdd", FbDbType.Integer);
            InsertOnedParameterss[1].Value = ChiefComplaintId;

            InsertOnedParameterss[2] = new FbParameter("@Notee", FbDbType.Text);
            InsertOnedParameterss[2].Value = Note;

            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationUpdateOne", InsertOnedParameterss);
        }

        /// <summary>
        /// Deletes by ScanId alone and returns HelperDAC's int result.
        /// </summary>
        public int DeleteOne()
        {
            FbParameter[] InsertOnedParameterss = new FbParameter[1];

            InsertOnedParameterss[0] = new FbParameter("@ScanId", FbDbType.VarChar, 50);
            InsertOnedParameterss[0].Value = ScanId;

            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationDeleteOne", InsertOnedParameterss);
        }

        /// <summary>
        /// Loads the examination for ScanId into this object's properties and returns true. If the
        /// procedure yields no row, it returns false and leaves every property as it was. Only the
        /// first row is read; any further rows are ignored.
        /// </summary>
        public bool SelectOne()
        {
            FbCommand command = new FbCommand();
            HelperDAC.CreateCommand(command, "spExaminationSelectOne");

            command.Parameters.Add("@SCANIDD", FbDbType.VarChar, 50).Value = ScanId;

            try
            {
                command.Connection.Open();
                // Disposing at the end of the using block closes the reader before the finally
                // block closes the connection.
                using (dreader = command.ExecuteReader())
                {
                    if (dreader.Read())
                    {
                        // Text columns use ToString(), so a database NULL (DBNull) becomes an
                        // empty string, not null.
                        Id = dreader["ID"].ToString();

                        Note = dreader["NOTE"].ToString();
                        ChiefComplaint = dreader["CHIEFCOMPLAINT"].ToString();

                        // CREATEDDATE has no null guard, unlike the id columns below: a NULL here
                        // makes Convert.ToDateTime throw, and the catch below logs and rethrows
                        // it.
                        CreatedDate = Convert.ToDateTime(dreader["CREATEDDATE"]);

                        LeftId = dreader["LEFTID"].ToString();
                        LeftAnkle = dreader["LEFTANKLE"].ToString();
                        LeftArchHeightWB = dreader["LEFTARCHHEIGHTWB"].ToString();
                        LeftSupination = dreader["LEFTSUPINATION"].ToString();
                        LeftArchHeightNWB = dreader["LEFTARCHHEIGHTNWB"].ToString();
                        LeftPronation = dreader["LEFTPRONATION"].ToString();
                        LeftGait = dreader["LEFTGAIT"].ToString();
                        GeneralFootMotion = dreader["GENERALFOOTMOTION"].ToString();
                        LeftForeFootVarus = dreader["LEFTFOREFOOTVARUS"].ToString();
                        LeftForeFootValgus = dreader["LEFTFOREFOOTVALGUS"].ToString();

                        RightId = dreader["RIGHTID"].ToString();
                        RightAnkle = dreader["RIGHTANKLE"].ToString();
                        RightArchHeightWB = dreader["RIGHTARCHHEIGHTWB"].ToString();
                        RightSupination = dreader["RIGHTSUPINATION"].ToString();
                        RightArchHeightNWB = dreader["RIGHTARCHHEIGHTNWB"].ToString();
                        RightPronation = dreader["RIGHTPRONATION"].ToString();
                        RightGait = dreader["RIGHTGAIT"].ToString();
                        GeneralFootMotion = dreader["GENERALFOOTMOTION"].ToString();
                        RightForeFootVarus = dreader["RIGHTFOREFOOTVARUS"].ToString();
                        RightForeFootValgus = dreader["RIGHTFOREFOOTVALGUS"].ToString();

                        // Each id column maps NULL to 0, so 0 means the value is not set. For
                        // example, a NULL LEFTGAITID gives LeftGaitId = 0, while a stored 7 gives
                        // 7. The same pattern repeats for every LEFT... and RIGHT... id below.
                        if (dreader["CHIEFCOMPLAINTID"] != DBNull.Value && dreader["CHIEFCOMPLAINTID"] != null)
                        {
                            ChiefComplaintId = Convert.ToInt32(dreader["CHIEFCOMPLAINTID"]);

                        }
                        else
                        {
                            ChiefComplaintId = 0;
                        }

                        if (dreader["LEFTANKLEID"] != DBNull.Value && dreader["LEFTANKLEID"] != null)
                        {
                            LeftAnkleId = Convert.ToInt32(dreader["LEFTANKLEID"]);

                        }
                        else
                        {
                            LeftAnkleId = 0;
                        }

                        if (dreader["LEFTARCHHEIGHTWBID"] != DBNull.Value && dreader["LEFTARCHHEIGHTWBID"] != null)
                        {
                            LeftArchHeightWBId = Convert.ToInt32(dreader["LEFTARCHHEIGHTWBID"]);
                        }
                        else
                        {
                            LeftArchHeightWBId = 0;
                        }

                        if (dreader["LEFTSUPINATIONID"] != DBNull.Value && dreader["LEFTSUPINATIONID"] != null)
                        {
                            LeftSupinationId = Convert.ToInt32(dreader["LEFTSUPINATIONID"]);
                        }
                        else
                        {
                            LeftSupinationId = 0;
                        }

                        if (dreader["LEFTARCHHEIGHTNWBID"] != DBNull.Value && dreader["LEFTARCHHEIGHTNWBID"] != null)
                        {
                            LeftArchHeightNWBId = Convert.ToInt32(dreader["LEFTARCHHEIGHTNWBID"]);

                        }
                        else
                        {
                            LeftArchHeightNWBId = 0;
                        }

                        if (dreader["LEFTPRONATIONID"] != DBNull.Value && dreader["LEFTPRONATIONID"] != null)
                        {
                            LeftPronationId = Convert.ToInt32(dreader["LEFTPRONATIONID"]);

                        }
                        else
                        {
                            LeftPronationId = 0;
                        }

                        if (dreader["LEFTGAITID"] != DBNull.Value && dreader["LEFTGAITID"] != null)
                        {
                            LeftGaitId = Convert.ToInt32(dreader["LEFTGAITID"]);

                        }
                        else
                        {
                            LeftGaitId = 0;
                        }

                        if (dreader["LEFTGENERALFOOTMOTIONID"] != DBNull.Value && dreader["LEFTGENERALFOOTMOTIONID"] != null)
                        {
                            LeftGeneralFootMotionId = Convert.ToInt32(dreader["LEFTGENERALFOOTMOTIONID"]);

                        }
                        else
                        {
                            LeftGeneralFootMotionId = 0;
                        }

                        if (dreader["LEFTFOREFOOTVARUSID"] != DBNull.Value && dreader["LEFTFOREFOOTVARUSID"] != null)
                        {
                            LeftForeFootVarusId = Convert.ToInt32(dreader["LEFTFOREFOOTVARUSID"]);
                        }
                        else
                        {
                            LeftForeFootVarusId = 0;
                        }

                        if (dreader["LEFTFOREFOOTVALGUSID"] != DBNull.Value && dreader["LEFTFOREFOOTVALGUSID"] != null)
                        {
                            LeftForeFootValgusId = Convert.ToInt32(dreader["LEFTFOREFOOTVALGUSID"]);

                        }
                        else
                        {
                            LeftForeFootValgusId = 0;
                        }

                        // Right-side ids follow the same NULL-to-0 rule as the left-side ones
                        // above, one property per column.
                        if (dreader["RIGHTANKLEID"] != DBNull.Value && dreader["RIGHTANKLEID"] != null)
                        {
                            RightAnkleId = Convert.ToInt32(dreader["RIGHTANKLEID"]);

                        }
                        else
                        {
                            RightAnkleId = 0;
                        }

                        if (dreader["RIGHTARCHHEIGHTWBID"] != DBNull.Value && dreader["RIGHTARCHHEIGHTWBID"] != null)
                        {
                            RightArchHeightWBId = Convert.ToInt32(dreader["RIGHTARCHHEIGHTWBID"]);
                        }
                        else
                        {
                            RightArchHeightWBId = 0;
                        }

                        if (dreader["RIGHTSUPINATIONID"] != DBNull.Value && dreader["RIGHTSUPINATIONID"] != null)
                        {
                            RightSupinationId = Convert.ToInt32(dreader["RIGHTSUPINATIONID"]);
                        }
                        else
                        {
                            RightSupinationId = 0;
                        }

                        if (dreader["RIGHTARCHHEIGHTNWBID"] != DBNull.Value && dreader["RIGHTARCHHEIGHTNWBID"] != null)
                        {
                            RightArchHeightNWBId = Convert.ToInt32(dreader["RIGHTARCHHEIGHTNWBID"]);

                        }
                        else
                        {
                            RightArchHeightNWBId = 0;
                        }

                        if (dreader["RIGHTPRONATIONID"] != DBNull.Value && dreader["RIGHTPRONATIONID"] != null)
                        {
                            RightPronationId = Convert.ToInt32(dreader["RIGHTPRONATIONID"]);

                        }
                        else
                        {
                            RightPronationId = 0;
                        }

                        if (dreader["RIGHTGAITID"] != DBNull.Value && dreader["RIGHTGAITID"] != null)
                        {
                            RightGaitId = Convert.ToInt32(dreader["RIGHTGAITID"]);

                        }
                        else
                        {
                            RightGaitId = 0;
                        }

                        if (dreader["RIGHTGENERALFOOTMOTIONID"] != DBNull.Value && dreader["RIGHTGENERALFOOTMOTIONID"] != null)
                        {
                            RightGeneralFootMotionId = Convert.ToInt32(dreader["RIGHTGENERALFOOTMOTIONID"]);

                        }
                        else
                        {
                            RightGeneralFootMotionId = 0;
                        }

                        if (dreader["RIGHTFOREFOOTVARUSID"] != DBNull.Value && dreader["RIGHTFOREFOOTVARUSID"] != null)
                        {
                            RightForeFootVarusId = Convert.ToInt32(dreader["RIGHTFOREFOOTVARUSID"]);

                        }
                        else
                        {
                            RightForeFootVarusId = 0;
                        }

                        if (dreader["RIGHTFOREFOOTVALGUSID"] != DBNull.Value && dreader["RIGHTFOREFOOTVALGUSID"] != null)
                        {
                            RightForeFootValgusId = Convert.ToInt32(dreader["RIGHTFOREFOOTVALGUSID"]);

                        }
                        else
                        {
                            RightForeFootValgusId = 0;
                        }
                        // True is returned only after every property above has been assigned, so a
                        // true result means the whole row was copied.
                        return true;
                    }
                    return false;
                }
            }
            catch (SqlException ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                // Only the message survives the rethrow. Callers get a plain Exception without the
                // original type or stack trace; the full exception is logged first.
                throw new Exception(ex.Message);
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                // Same handling as above for every other exception, including the cast failure on
                // a NULL CREATEDDATE.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Guarded because dreader is null if no reader was ever created on this instance,
                // and it is usually already closed by the using block.
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }

                // Runs on every path, including when Open or ExecuteReader throws.
                command.Connection.Close();
            }
        }

        /// <summary>
        /// Uses the same procedure and parameter as SelectOne but returns HelperDAC's DataSet
        /// instead of filling properties. Callers therefore get every row the procedure returns,
        /// with NULLs kept as DBNull.
        /// </summary>
        public System.Data.DataSet SelectOneDS()
        {
            FbParameter[] SelectOneParameters = new FbParameter[1];

            SelectOneParameters[0] = new FbParameter("@SCANIDD", FbDbType.VarChar, 50);
            SelectOneParameters[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spExaminationSelectOne", SelectOneParameters);
        }

        /// <summary>
        /// Passes null for the parameter array when the procedure takes no input; HelperDAC must
        /// accept that.
        /// </summary>
        public System.Data.DataSet SelectAll()
        {
            return HelperDAC.ExecSPWithParameters("spExaminationSelectAll", null);
        }

        /// <summary>
        /// This method and the three below share one shape: one ScanId parameter, a named
        /// procedure, and HelperDAC's DataSet back. Only the procedure and the spelling of the
        /// parameter name differ.
        /// </summary>
        public System.Data.DataSet DataSelectOne()
        {
            FbParameter[] SelectOneParameters = new FbParameter[1];

            SelectOneParameters[0] = new FbParameter("@ScannId", FbDbType.VarChar, 50);
            SelectOneParameters[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spExaminationAllDataSelectOne", SelectOneParameters);
        }

        public System.Data.DataSet ReportSelectOne()
        {
            FbParameter[] SelectOneParameters = new FbParameter[1];

            SelectOneParameters[0] = new FbParameter("@SCANIDD", FbDbType.VarChar, 50);
            SelectOneParameters[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spExaminationReportSelectOne", SelectOneParameters);
        }

        /// <summary>
        /// Side-specific lookup for ScanId; RightExplanationSelectOne below does the same with its
        /// own procedure.
        /// </summary>
        public System.Data.DataSet LeftExplanationSelecOne()
        {
            FbParameter[] SelectOneParameters = new FbParameter[1];

            SelectOneParameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50);
            SelectOneParameters[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spLeftExplanationSelectOne", SelectOneParameters);
        }

        public System.Data.DataSet RightExplanationSelectOne()
        {
            FbParameter[] SelectOneParameters = new FbParameter[1];

            SelectOneParameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50);
            SelectOneParameters[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spRightExplanationSelectOne", SelectOneParameters);
        }
    }
}
