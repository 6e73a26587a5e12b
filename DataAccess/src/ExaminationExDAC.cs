/*
 * Reads and writes an examination and its foot detail rows through Firebird stored procedures,
 * using the inherited model properties as both input and output. The examination row is keyed by
 * ScanId for update, delete and both select methods, while detail rows are created under a fresh
 * GUID and updated by Id. SelectOne builds its own command and fills the object's properties from
 * the first returned row; the other methods pass parameter arrays to HelperDAC helpers and return
 * their result unchanged. Errors are handled two ways: SelectOne logs and rethrows,
 * InsertDetailOne logs and returns an empty string.
 */
using System;
using System.Data;

using FirebirdSql.Data.FirebirdClient;

using welvario.logger;
using Model;

namespace DataAccess
{
    public class ExaminationExDAC : Model.ExaminationExInfo
    {
        /// <summary>
        /// The reader is a field rather than a local, so it outlives a call; SelectOne's finally
        /// block closes it, and the IsClosed check there copes with a reader left over from an
        /// earlier call.
        /// </summary>
        FbDataReader dreader;
        public ExaminationExDAC()
        {
        }
        public ExaminationExDAC(ExaminationExInfo info)
            : base(info)
        {
        }

        public int InsertOne()
        {
            // The new ID lives only in this local and is not copied to Id, so after InsertOne the
            // object cannot address the row by Id; later calls on this class find it through
            // ScanId.
            string id = Guid.NewGuid().ToString();
            FbParameter[] parameters = {
							       new FbParameter("@ID",FbDbType.VarChar,50),
							       new FbParameter("@SCANID",FbDbType.VarChar,50),
							       new FbParameter("@LEFTID",FbDbType.VarChar,50),
							       new FbParameter("@RIGHTID",FbDbType.VarChar,50),
							       new FbParameter("@CHIEFCOMPLAINTID",FbDbType.Integer),
							       new FbParameter("@NOTE",FbDbType.Text)};
            
            parameters[0].Value = id;
            parameters[1].Value = this.ScanId;
            parameters[2].Value = this.LeftId;
            parameters[3].Value = this.RightId;
            parameters[4].Value = this.ChiefComplaintId;
            parameters[5].Value = this.Note;
            // Returns whatever HelperDAC.ExecSPNonQueryWithParameters reports for the procedure;
            // the positional Value assignments above must stay in the same order as the array
            // declarations.
            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationExInsertOne", parameters,true);

        }

        public int UpdateOne()
        {
            // Only ScanId, ChiefComplaintId and Note are sent, with ScanId picking the row, so
            // LeftId, RightId and the detail values are not changed by this call.
            FbParameter[] parameters = {
                            new FbParameter("@ScanIdd",FbDbType.VarChar,50),
		                    new FbParameter("@ChiefComplaintIdd",FbDbType.Integer),
                            new FbParameter("@Notee",FbDbType.Text)};

            parameters[0].Value = this.ScanId;
            parameters[1].Value = this.ChiefComplaintId;
            parameters[2].Value = this.Note;
            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationExUpdateOne", parameters,true);
        }

        public int DeleteOne()
        {
            // Deletes by ScanId alone; no other property is sent.
            FbParameter[] parameters = { new FbParameter("@ScanId",FbDbType.VarChar,50)	};
            parameters[0].Value = ScanId;
            return HelperDAC.ExecSPNonQueryWithParameters("spExaminationExDeleteOne", parameters,true);
        }

        /// <summary>
        /// Fills this object from the first row of spExaminationExSelectOne for ScanId and returns
        /// true, or returns false with the properties untouched when no row comes back.
        /// </summary>
        public bool SelectOne()
        {
            FbCommand cmd = new FbCommand();
            // Open below is called on cmd.Connection directly, so this call has to have attached a
            // connection to cmd.
            HelperDAC.CreateCommand(cmd, "spExaminationExSelectOne",true);
            cmd.Parameters.Add("@SCANIDD", FbDbType.VarChar, 50).Value = ScanId;

            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                // Only the first row is read; any further rows the procedure returns are ignored.
                if (dreader.Read())
                {
                    // Convert.ToString turns a NULL column into an empty string, so these text
                    // properties are not set to null here; for example a NULL NOTE gives Note ==
                    // "".
                    Id = Convert.ToString(dreader["ID"]);
                    Note = Convert.ToString(dreader["NOTE"]);

                    ChiefComplaint = Convert.ToString(dreader["CHIEFCOMPLAINT"]);
                    // CREATEDDATE has no NULL check: a NULL there makes Convert.ToDateTime throw
                    // InvalidCastException, which ends in the general catch while the properties
                    // assigned above it stay changed.
                    CreatedDate = Convert.ToDateTime(dreader["CREATEDDATE"]);
                    LeftId = Convert.ToString(dreader["LEFTID"]);
                    // The numbered columns L1 to L9, and R1 to R9 below, carry the text of each
                    // left or right measurement, matched to properties in the order written here.
                    LBigToeDorsiflexion = Convert.ToString(dreader["L1"]);
                    LOnestRayPosition = Convert.ToString(dreader["L2"]);
                    LOnestRayMovement = Convert.ToString(dreader["L3"]);
                    LForefootROM = Convert.ToString(dreader["L4"]);
                    LMidfootROM = Convert.ToString(dreader["L5"]);
                    LArchHeightNonWeightbearing = Convert.ToString(dreader["L6"]);
                    LAnkleDorsiflexion = Convert.ToString(dreader["L7"]);
                    LStaticPositionofKnee = Convert.ToString(dreader["L8"]);
                    LTypeofshoeworn = Convert.ToString(dreader["L9"]);


                    RightId = Convert.ToString(dreader["RIGHTID"]);
                    RBigToeDorsiflexion = Convert.ToString(dreader["R1"]);
                    ROnestRayPosition = Convert.ToString(dreader["R2"]);
                    ROnestRayMovement = Convert.ToString(dreader["R3"]);
                    RForefootROM = Convert.ToString(dreader["R4"]);
                    RMidfootROM = Convert.ToString(dreader["R5"]);
                    RArchHeightNonWeightbearing = Convert.ToString(dreader["R6"]);
                    RAnkleDorsiflexion = Convert.ToString(dreader["R7"]);
                    RStaticPositionofKnee = Convert.ToString(dreader["R8"]);
                    RTypeofshoeworn = Convert.ToString(dreader["R9"]);

                    // Each lookup ID falls back to 0 when its column is NULL, e.g. a NULL
                    // LFOREFOOTROMID gives LForefootROMID = 0 while a NULL L4 gives LForefootROM =
                    // ""; a non-numeric value makes Convert.ToInt32 throw.
                    if (dreader["CHIEFCOMPLAINTID"] != null && dreader["CHIEFCOMPLAINTID"] != DBNull.Value)
                        ChiefComplaintId = Convert.ToInt32(dreader["CHIEFCOMPLAINTID"]);
                    else ChiefComplaintId = 0;

                    if (dreader["LBIGTOEDORSIFLEXIONID"] != null && dreader["LBIGTOEDORSIFLEXIONID"] != DBNull.Value)
                        LBigToeDorsiflexionID = Convert.ToInt32(dreader["LBIGTOEDORSIFLEXIONID"]);
                    else LBigToeDorsiflexionID = 0;

                    if (dreader["LONESTRAYPOSITIONID"] != null && dreader["LONESTRAYPOSITIONID"] != DBNull.Value)
                        LOnestRayPositionID = Convert.ToInt32(dreader["LONESTRAYPOSITIONID"]);
                    else LOnestRayPositionID = 0;

                    if (dreader["LONESTRAYMOVEMENTID"] != null && dreader["LONESTRAYMOVEMENTID"] != DBNull.Value)
                        LOnestRayMovementID = Convert.ToInt32(dreader["LONESTRAYMOVEMENTID"]);
                    else LOnestRayMovementID = 0;

                    if (dreader["LFOREFOOTROMID"] != null && dreader["LFOREFOOTROMID"] != DBNull.Value)
                        LForefootROMID = Convert.ToInt32(dreader["LFOREFOOTROMID"]);
                    else LForefootROMID = 0;

                    if (dreader["LMIDFOOTROMID"] != null && dreader["LMIDFOOTROMID"] != DBNull.Value)
                        LMidfootROMID = Convert.ToInt32(dreader["LMIDFOOTROMID"]);
                    else LMidfootROMID = 0;

                    if (dreader["LARCHHEIGHTNONWEIGHTBEARINGID"] != null && dreader["LARCHHEIGHTNONWEIGHTBEARINGID"] != DBNull.Value)
                        LArchHeightNonWeightbearingID = Convert.ToInt32(dreader["LARCHHEIGHTNONWEIGHTBEARINGID"]);
                    else LArchHeightNonWeightbearingID = 0;

                    if (dreader["LANKLEDORSIFLEXIONID"] != null && dreader["LANKLEDORSIFLEXIONID"] != DBNull.Value)
                        LAnkleDorsiflexionID = Convert.ToInt32(dreader["LANKLEDORSIFLEXIONID"]);
                    else LAnkleDorsiflexionID = 0;


                    if (dreader["LSTATICPOSITIONOFKNEEID"] != null && dreader["LSTATICPOSITIONOFKNEEID"] != DBNull.Value)
                        LStaticPositionofKneeID = Convert.ToInt32(dreader["LSTATICPOSITIONOFKNEEID"]);
                    else LStaticPositionofKneeID = 0;

                    if (dreader["LTYPEOFSHOEWORNID"] != null && dreader["LTYPEOFSHOEWORNID"] != DBNull.Value)
                        LTypeofshoewornID = Convert.ToInt32(dreader["LTYPEOFSHOEWORNID"]);
                    else LTypeofshoewornID = 0;

                    if (dreader["RBIGTOEDORSIFLEXIONID"] != null && dreader["RBIGTOEDORSIFLEXIONID"] != DBNull.Value)
                        RBigToeDorsiflexionID = Convert.ToInt32(dreader["RBIGTOEDORSIFLEXIONID"]);
                    else RBigToeDorsiflexionID = 0;

                    if (dreader["RONESTRAYPOSITIONID"] != null && dreader["RONESTRAYPOSITIONID"] != DBNull.Value)
                        ROnestRayPositionID = Convert.ToInt32(dreader["RONESTRAYPOSITIONID"]);
                    else ROnestRayPositionID = 0;

                    if (dreader["RONESTRAYMOVEMENTID"] != null && dreader["RONESTRAYMOVEMENTID"] != DBNull.Value)
                        ROnestRayMovementID = Convert.ToInt32(dreader["RONESTRAYMOVEMENTID"]);
                    else ROnestRayMovementID = 0;

                    if (dreader["RFOREFOOTROMID"] != null && dreader["RFOREFOOTROMID"] != DBNull.Value)
                        RForefootROMID = Convert.ToInt32(dreader["RFOREFOOTROMID"]);
                    else RForefootROMID = 0;

                    if (dreader["RMIDFOOTROMID"] != null && dreader["RMIDFOOTROMID"] != DBNull.Value)
                        RMidfootROMID = Convert.ToInt32(dreader["RMIDFOOTROMID"]);
                    else RMidfootROMID = 0;

                    if (dreader["RARCHHEIGHTNONWEIGHTBEARINGID"] != null && dreader["RARCHHEIGHTNONWEIGHTBEARINGID"] != DBNull.Value)
                        RArchHeightNonWeightbearingID = Convert.ToInt32(dreader["RARCHHEIGHTNONWEIGHTBEARINGID"]);
                    else RArchHeightNonWeightbearingID = 0;

                    if (dreader["RANKLEDORSIFLEXIONID"] != null && dreader["RANKLEDORSIFLEXIONID"] != DBNull.Value)
                        RAnkleDorsiflexionID = Convert.ToInt32(dreader["RANKLEDORSIFLEXIONID"]);
                    else RAnkleDorsiflexionID = 0;


                    if (dreader["RSTATICPOSITIONOFKNEEID"] != null && dreader["RSTATICPOSITIONOFKNEEID"] != DBNull.Value)
                        RStaticPositionofKneeID = Convert.ToInt32(dreader["RSTATICPOSITIONOFKNEEID"]);
                    else RStaticPositionofKneeID = 0;

                    if (dreader["RTYPEOFSHOEWORNID"] != null && dreader["RTYPEOFSHOEWORNID"] != DBNull.Value)
                        RTypeofshoewornID = Convert.ToInt32(dreader["RTYPEOFSHOEWORNID"]);
                    else RTypeofshoewornID = 0;


                    return true;
                }
                return false;
            }
            catch (System.Data.SqlClient.SqlException exp)
            {
                // Logs the original exception, then throws a new plain Exception carrying only its
                // message, so callers lose the original type, inner exception and stack trace.
                LoggerAsync.Current.LogError(exp);
                throw new Exception(exp.Message);

            }
            catch (Exception exp)
            {
                // Same handling as above for every other failure, including a failed Open and
                // conversion errors from the mapping.
                LoggerAsync.Current.LogError(exp);
                throw new Exception(exp.Message);
            }
            finally
            {
                // The reader is closed before the connection; the null check covers a failure
                // before any ExecuteReader has assigned the field.
                if(dreader != null && !dreader.IsClosed)
                    dreader.Close();
                // Runs on every path, including the returns inside try, so each SelectOne call
                // releases its connection.
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Inserts one detail row from the side-neutral properties (BigToeDorsiflexionID and the
        /// rest, not the L or R ones) under a new GUID and returns that GUID, or an empty string
        /// after logging if anything fails, so callers must test for "" rather than catch.
        /// </summary>
        public string InsertDetailOne()
        {
            string id = Guid.NewGuid().ToString();
            FbCommand cmd = new FbCommand();
            HelperDAC.CreateCommand(cmd, "spExaminationExDetailsInsertOne",true);
            cmd.Parameters.Add("@ID", FbDbType.VarChar, 50).Value = id;
            cmd.Parameters.Add("@BIGTOEDORSIFLEXION", FbDbType.Integer).Value = this.BigToeDorsiflexionID;
            cmd.Parameters.Add("@ONESTRAYPOSITION", FbDbType.Integer).Value = this.OnestRayPositionID;
            cmd.Parameters.Add("@ONESTRAYMOVEMENT", FbDbType.Integer).Value = this.OnestRayMovementID;
            cmd.Parameters.Add("@FOREFOOTROM", FbDbType.Integer).Value = this.ForefootROMID;
            cmd.Parameters.Add("@MIDFOOTROM", FbDbType.Integer).Value = this.MidfootROMID;
            cmd.Parameters.Add("@ARCHHEIGHTNONWEIGHTBEARING", FbDbType.Integer).Value = this.ArchHeightNonWeightbearingID;
            cmd.Parameters.Add("@ANKLEDORSIFLEXION", FbDbType.Integer).Value = this.AnkleDorsiflexionID;
            cmd.Parameters.Add("@STATICPOSITIONOFKNEE", FbDbType.Integer).Value = this.StaticPositionofKneeID;
            cmd.Parameters.Add("@TYPEOFSHOEWORN", FbDbType.Integer).Value = this.TypeofshoewornID;

            try
            {
                cmd.Connection.Open();
                cmd.ExecuteNonQuery();
                // The GUID is returned only after ExecuteNonQuery completes without throwing; its
                // row count is not checked.
                return id;
            }
            catch (Exception exp)
            {
                LoggerAsync.Current.LogError(exp);
                return "";
            }
            finally
            {
                // Closes the connection whether the insert succeeded or the catch returned "".
                cmd.Connection.Close();
            }
        }
        /// <summary>
        /// Sends Id first to identify the detail row, then all nine side-neutral values, replacing
        /// each of them; returns HelperDAC's result unchanged.
        /// </summary>
        public int UpdateDetailOne()
        {
            FbParameter[] myparams = {
									  new FbParameter("@Id",FbDbType.VarChar,50),
									  new FbParameter("@BIGTOEDORSIFLEXION",FbDbType.Integer),
									  new FbParameter("@ONESTRAYPOSITION",FbDbType.Integer),
									  new FbParameter("@ONESTRAYMOVEMENT",FbDbType.Integer),
				new FbParameter("@FOREFOOTROM",FbDbType.Integer),
				new FbParameter("@MIDFOOTROM",FbDbType.Integer),
				new FbParameter("@ARCHHEIGHTNONWEIGHTBEARING",FbDbType.Integer),
				new FbParameter("@ANKLEDORSIFLEXION",FbDbType.Integer),
				new FbParameter("@STATICPOSITIONOFKNEE",FbDbType.Integer),
				new FbParameter("@TYPEOFSHOEWORN",FbDbType.Integer),
			};

            // Array positions 0 to 9 must line up with the parameter declarations above; moving
            // one declaration without its assignment sends a value under the wrong name.
            myparams[0].Value = this.Id;
            myparams[1].Value = this.BigToeDorsiflexionID;
            myparams[2].Value = this.OnestRayPositionID;
            myparams[3].Value = this.OnestRayMovementID;
            myparams[4].Value = this.ForefootROMID;
            myparams[5].Value = this.MidfootROMID;
            myparams[6].Value = this.ArchHeightNonWeightbearingID;
            myparams[7].Value = this.AnkleDorsiflexionID;
            myparams[8].Value = this.StaticPositionofKneeID;
            myparams[9].Value = this.TypeofshoewornID;

            var row = HelperDAC.ExecSPNonQueryWithParameters("spExaminationExDetailsUpdateOne", myparams,true);
            return row;

        }
        /// <summary>
        /// Runs the same procedure and parameter as SelectOne but returns the raw DataSet instead
        /// of filling properties, so nothing on this object changes.
        /// </summary>
        public DataSet SelectOneDS()
        {
            FbParameter[] myparams = { new FbParameter("@SCANIDD", FbDbType.VarChar, 50) };
            myparams[0].Value = ScanId;
            var ds = HelperDAC.ExecSPWithParameters("spExaminationExSelectOne", myparams,true);
            return ds;
        }

        /// <summary>
        /// Same ScanId key as SelectOneDS, against spExaminationExReportSelectOne; the DataSet
        /// comes back from HelperDAC unchanged.
        /// </summary>
        public DataSet ReportExSelectOne()
        {
            FbParameter[] myparams = { new FbParameter("@SCANIDD", FbDbType.VarChar, 50) };
            myparams[0].Value = ScanId;
            var ds = HelperDAC.ExecSPWithParameters("spExaminationExReportSelectOne", myparams,true);
            return ds;
        }
    }
}
