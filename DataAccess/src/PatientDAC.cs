/*
 * Moves one patient record between the inherited PatientInfo properties and a Firebird database
 * through stored procedures. InsertOne and SelectOne build an FbCommand through
 * HelperDAC.CreateCommand and open and close its connection themselves. The update, delete and
 * list methods fill a parameter array and pass it to a HelperDAC execution helper. Each method
 * reads its inputs from the properties of this same object, and SelectOne writes its results back
 * into them, so callers set PatientId, DoctorId or the full field set before calling.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Model;
using FirebirdSql.Data.FirebirdClient;
using welvario.logger;
namespace DataAccess
{
    /// <summary>
    /// Inherits every patient field from PatientInfo and adds the database operations, so one
    /// instance carries both the data and the calls that persist it.
    /// </summary>
    public class PatientDAC : PatientInfo
    {
        /// <summary>
        /// Holds the reader that SelectOne opens, so the finally block there can close it; no other
        /// method here uses it.
        /// </summary>
        FbDataReader dreader;

        public PatientDAC()
        {
        }

        /// <summary>
        /// Passes an existing PatientInfo to the base constructor, so a filled model can be saved
        /// or reloaded without copying its fields by hand.
        /// </summary>
        public PatientDAC(PatientInfo info) : base(info)
        {
          
        }

        /// <summary>
        /// Creates a patient row and returns the new patient id, or an empty string if any step
        /// throws.
        /// </summary>
        public string InsertOne()
        {
            // The id is generated here rather than read from PatientId, so any PatientId already
            // on the object is ignored and only the returned string identifies the new row.
            string SmsReqTempId = Guid.NewGuid().ToString();
            // A separate new GUID is sent as the language id, so each inserted patient gets its
            // own language key alongside the patient key.
            string langId = Guid.NewGuid().ToString();
            FbCommand cmd = new FbCommand();
            // The code expects this helper to attach a connection to cmd, because cmd.Connection
            // is opened below without being assigned here.
            HelperDAC.CreateCommand(cmd, "spPatientInsertOne", true);

            cmd.Parameters.Add("@PATIENTID", FbDbType.VarChar, 38).Value = SmsReqTempId;
            cmd.Parameters.Add("@PATIENTLANGUAGEID", FbDbType.VarChar, 38).Value = langId;
            cmd.Parameters.Add("@DOCTORID", FbDbType.VarChar, 50).Value = DoctorId;
            cmd.Parameters.Add("@SALUTATION", FbDbType.VarChar, 5).Value = Salutation;
            cmd.Parameters.Add("@FIRSTNAME", FbDbType.VarChar, 50).Value = FirstName;
            cmd.Parameters.Add("@LASTNAME", FbDbType.VarChar, 50).Value = LastName;
            cmd.Parameters.Add("@DOB", FbDbType.TimeStamp).Value = DOB;
            cmd.Parameters.Add("@WEIGHT", FbDbType.Float).Value = Weight;
            cmd.Parameters.Add("@SHOESIZEID", FbDbType.SmallInt).Value = ShoeSizeId;
            cmd.Parameters.Add("@GENDER", FbDbType.Char, 1).Value = Gender;
            cmd.Parameters.Add("@NOTE", FbDbType.Text).Value = Note;
            cmd.Parameters.Add("@CREATEDDATE", FbDbType.TimeStamp).Value = CreatedDate;
            cmd.Parameters.Add("@OCCUPATION", FbDbType.VarChar, 50).Value = Occupation;
            cmd.Parameters.Add("@LINE1", FbDbType.VarChar, 50).Value = Line1;
            cmd.Parameters.Add("@LINE2", FbDbType.VarChar, 50).Value = Line2;
            cmd.Parameters.Add("@LINE3", FbDbType.VarChar, 50).Value = Line3;
            cmd.Parameters.Add("@COUNTRY", FbDbType.VarChar, 50).Value = Country;
            cmd.Parameters.Add("@STATEORPROVINCE", FbDbType.VarChar, 50).Value = StateOrProvince;
            cmd.Parameters.Add("@CITY", FbDbType.VarChar, 50).Value = City;
            cmd.Parameters.Add("@POSTALCODE", FbDbType.VarChar, 50).Value = PostalCode;
            cmd.Parameters.Add("@PHONE", FbDbType.VarChar, 50).Value = Phone;
            cmd.Parameters.Add("@CELL", FbDbType.VarChar, 50).Value = Cell;
            cmd.Parameters.Add("@FAX", FbDbType.VarChar, 50).Value = Fax;
            cmd.Parameters.Add("@EMAIL", FbDbType.VarChar, 50).Value = Email;
            cmd.Parameters.Add("@INSURANCE", FbDbType.VarChar, 50).Value = Insurance;
            try
            {
                // The connection is opened only after all 25 parameters are added, so a failure
                // while building parameters never leaves a connection open.
                cmd.Connection.Open();

                cmd.ExecuteNonQuery();

                // The patient id is returned only after ExecuteNonQuery completes without
                // throwing.
                return SmsReqTempId;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                // Callers must test for this empty string, since the exception is logged here and
                // not passed on.
                return "";
            }
            finally
            {
                if (cmd != null) { cmd.Connection.Close(); }
                cmd.Connection.Close();
            }

        }

        /// <summary>
        /// Sends the editable patient fields to the update procedure and returns whatever count
        /// HelperDAC reports; DoctorId is not among the parameters, so it is not passed to the
        /// procedure.
        /// </summary>
        public int UpdateOne()
        {
            // The array length must match the 24 indexes filled below, from 0 to 23; a slot left
            // unset would stay null.
            FbParameter[] parameters = new FbParameter[24];
          
            // Every update generates a fresh language id, so the procedure receives a different
            // value on each call even when no field has changed.
            string langId = Guid.NewGuid().ToString();
            parameters[0] = new FbParameter("@PATIENTID", FbDbType.VarChar, 38);
            parameters[0].Value = PatientId;
            parameters[1] = new FbParameter("@PATIENTLANGUAGEID", FbDbType.VarChar, 38);
            parameters[1].Value = langId;

            parameters[2] = new FbParameter("@SALUTATION", FbDbType.VarChar, 5);
            parameters[2].Value = Salutation;
            parameters[3] = new FbParameter("@FIRSTNAME", FbDbType.VarChar, 50);
            parameters[3].Value = FirstName;
            parameters[4] = new FbParameter("@LASTNAME", FbDbType.VarChar, 50);
            parameters[4].Value = LastName;
            parameters[5] = new FbParameter("@DOB", FbDbType.TimeStamp);
            parameters[5].Value = DOB;
            parameters[6] = new FbParameter("@WEIGHT", FbDbType.Float);
            parameters[6].Value = Weight;
            parameters[7] = new FbParameter("@SHOESIZEID", FbDbType.SmallInt);
            parameters[7].Value = ShoeSizeId;
            parameters[8] = new FbParameter("@GENDER", FbDbType.Char, 1);
            parameters[8].Value = Gender;
            parameters[9] = new FbParameter("@NOTE", FbDbType.Text);
            parameters[9].Value = Note;
            parameters[10] = new FbParameter("@CREATEDDATE", FbDbType.TimeStamp);
            parameters[10].Value = CreatedDate;
            parameters[11] = new FbParameter("@OCCUPATION", FbDbType.VarChar, 50);
            parameters[11].Value = Occupation;
            parameters[12] = new FbParameter("@LINE1", FbDbType.VarChar, 50);
            parameters[12].Value = Line1;
            parameters[13] = new FbParameter("@LINE2", FbDbType.VarChar, 50);
            parameters[13].Value = Line2;
            parameters[14] = new FbParameter("@LINE3", FbDbType.VarChar, 50);
            parameters[14].Value = Line3;
            parameters[15] = new FbParameter("@COUNTRY", FbDbType.VarChar, 50);
            parameters[15].Value = Country;
            parameters[16] = new FbParameter("@STATEORPROVINCE", FbDbType.VarChar, 50);
            parameters[16].Value = StateOrProvince;
            parameters[17] = new FbParameter("@CITY", FbDbType.VarChar, 50);
            parameters[17].Value = City;
            parameters[18] = new FbParameter("@POSTALCODE", FbDbType.VarChar, 50);
            parameters[18].Value = PostalCode;
            parameters[19] = new FbParameter("@PHONE", FbDbType.VarChar, 50);
            parameters[19].Value = Phone;
            parameters[20] = new FbParameter("@CELL", FbDbType.VarChar, 50);
            parameters[20].Value = Cell;
            parameters[21] = new FbParameter("@FAX", FbDbType.VarChar, 50);
            parameters[21].Value = Fax;
            parameters[22] = new FbParameter("@EMAIL", FbDbType.VarChar, 50);
            parameters[22].Value = Email;
            parameters[23] = new FbParameter("@INSURANCE", FbDbType.VarChar, 50);
            parameters[23].Value = Insurance;
            // Runs the update procedure with the array built above.
            return HelperDAC.ExecSPNonQueryWithParameters("spPatientUpdateOne", parameters, true);
        }

        /// <summary>
        /// Writes only LastScannedDate for the row given by PatientId, leaving every other patient
        /// column out of the call.
        /// </summary>
        public int UpdateLastScannedDate()
        {
            FbParameter[] parameters = new FbParameter[2];
            parameters[0] = new FbParameter("@PatId", FbDbType.VarChar, 50);
            parameters[0].Value = PatientId; 
            parameters[1] = new FbParameter("@LastScanDate", FbDbType.TimeStamp);
            parameters[1].Value = LastScannedDate;
            return HelperDAC.ExecSPNonQueryWithParameters("spPatientUpdateLastScannedDate", parameters, true);
        }


        /// <summary>
        /// Deletes the row whose id is in PatientId and returns the count reported by HelperDAC.
        /// </summary>
        public int DeleteOne()
        {
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@PatientIdd", FbDbType.VarChar, 50);
            parameters[0].Value = PatientId;
            return HelperDAC.ExecSPNonQueryWithParameters("spPatientDeleteOne", parameters, true);
        }

        /// <summary>
        /// Loads the row for PatientId into this object's properties and returns true, or returns
        /// false when the procedure yields no row.
        /// </summary>
        public bool SelectOne()
        {

            FbCommand cmd = new FbCommand();
            HelperDAC.CreateCommand(cmd, "spPatientSelectOne", true);
            cmd.Parameters.Add("@PatId", FbDbType.VarChar, 50).Value = PatientId;

          
            try
            {

                cmd.Connection.Open();
                // The reader is stored in the field instead of a local so the finally block can
                // see it even if ExecuteReader throws.
                dreader = cmd.ExecuteReader();
                // Only the first row is read; any further rows are ignored.
                if (dreader.Read())
                {
                    FirstName = dreader["FirstName"].ToString();
                    LastName = dreader["LastName"].ToString();
                    DoctorId = dreader["DoctorId"].ToString();
                    Salutation = dreader["Salutation"].ToString();
                    // DateOfBirth has no DBNull check, so a null value makes Convert.ToDateTime
                    // throw and the call ends in the generic catch below.
                    DOB = Convert.ToDateTime(dreader["DateOfBirth"]);
                    // Weight is read as a double and narrowed to float, for example 72.5 stays
                    // 72.5, while a null Weight throws like DateOfBirth.
                    Weight = (float)Convert.ToDouble(dreader["Weight"]);
                    // When ShoeSizeId is null the property keeps its previous value instead of
                    // being reset.
                    if (dreader["ShoeSizeId"] != DBNull.Value)
                    {
                        ShoeSizeId = Convert.ToInt16(dreader["ShoeSizeId"]);
                    }
                    Gender = dreader["Gender"].ToString();
                    Line1 = dreader["Line1"].ToString();
                    Line2 = dreader["Line2"].ToString();
                    Line3 = dreader["Line3"].ToString();
                    PostalCode = dreader["PostalCode"].ToString();
                    City = dreader["City"].ToString();
                    Country = dreader["Country"].ToString();
                    StateOrProvince = dreader["StateOrProvince"].ToString();
                    Phone = dreader["Phone"].ToString();
                    Cell = dreader["Cell"].ToString();
                    Fax = dreader["Fax"].ToString();
                    Occupation = dreader["Occupation"].ToString();
                    Note = dreader["Note"].ToString();
                    Insurance = dreader["Insurance"].ToString();
                    // CreatedDate and LastScannedDate follow the same rule, so a reused instance
                    // can keep stale dates from an earlier load.
                    if (dreader["CreatedDate"] != DBNull.Value) { CreatedDate = Convert.ToDateTime(dreader["CreatedDate"]); }
                    if (dreader["LastScannedDate"] != DBNull.Value) { LastScannedDate = Convert.ToDateTime(dreader["LastScannedDate"]); }
                    Email = dreader["Email"].ToString();
                    USSizes = dreader["USSizes"].ToString();
                    EURSizes = dreader["EURSizes"].ToString();
                    UKSizes = dreader["UKSizes"].ToString();
                    AUSSizes = dreader["AUSSizes"].ToString();
                    ShoeSizeGender = dreader["ShoeSizeGender"].ToString();
                    FullName = dreader["FullName"].ToString();
                    return true;
                }


                // No matching row leaves every property as it was before the call.
                return false;


            }
            catch (SqlException exSql)
            {
                // After logging, a new plain Exception carrying only the message is thrown, so
                // callers lose the original exception type and stack trace.
                LoggerAsync.Current.LogError(exSql);
                throw new Exception(exSql.Message);
            }
            catch (Exception ex)
            {
                // Any other failure, including a conversion error on a null column, is logged and
                // rethrown the same way.
                LoggerAsync.Current.LogError(ex);
                throw new Exception(ex.Message);
            }
            finally
            {
                // The reader is closed before the connection, and only if it was opened and is
                // still open.
                if (dreader != null && !dreader.IsClosed) { dreader.Close(); }
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Returns a DataSet from HelperDAC holding the result of spPatientSelectAll for the doctor
        /// in DoctorId; no other filter is sent.
        /// </summary>
        public DataSet SelectAll()
        {

            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@DocId", FbDbType.VarChar, 50);
            parameters[0].Value = DoctorId;
            return HelperDAC.ExecSPWithParameters("spPatientSelectAll", parameters, true);

        }


    }
}
