/*
 * Moves one patient record between a PatientInfo snapshot and SQL Server stored procedures. The
 * constructor copies every public property of the given info into this object. Each method then
 * copies those properties into command parameters, or, in SelectOne, writes result columns back
 * into them. InsertOne and SelectOne build, open and close their own SqlCommand; UpdateOne,
 * UpdateLastScannedDate, DeleteOne and SelectAll pass a parameter array to HelperDAC instead.
 * Values loaded by SelectOne stay on this object until a caller copies them out, as Patient.Load
 * does with Clone.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using GSImportController.DataAccess;

namespace GSImportController.Model
{
    /// <summary>
    /// Summary description for PatientDAC.
    /// This class inherits from Patient info, but maintains all the data acess functions.
    /// </summary>
    public class PatientDAC:PatientInfo
    {
        /// <summary>
        /// Reader used only by SelectOne, which opens it and closes it in its finally block within
        /// the same call.
        /// </summary>
        private SqlDataReader _dreader; 

        #region Constructors

        /// <summary>
        /// Runs PatientInfo's copy constructor, so this object starts as a reflection copy of info.
        /// Later changes made here, including those from SelectOne, do not reach info.
        /// </summary>
        public PatientDAC(PatientInfo info)
            :
            base(info)
        {
        }

        #endregion

        #region Member Functions

        /// <summary>
        /// Insert new Patient into Patient
        /// </summary>
        /// <returns>Returns string id of new Patient</returns>
        public string InsertOne()
        {
            // Filled only after the procedure has run and the reader is closed; it is returned as
            // is.
            string patientId = "";
            SqlDataReader dreader = null;

            // The code relies on CreateCommand having given comm a connection, since
            // comm.Connection is opened below without a null check.
            SqlCommand comm = new SqlCommand();
            HelperDAC.CreateCommand(comm, "spPatientInsertOne");
            comm.Parameters.Add("@DoctorId", SqlDbType.NVarChar, 50).Value = DoctorId;
            comm.Parameters.Add("@Note", SqlDbType.NText).Value = Note;
            comm.Parameters.Add("@FirstName", SqlDbType.NVarChar, 50).Value = FirstName;            
            comm.Parameters.Add("@LastName", SqlDbType.NVarChar, 50).Value = LastName;
            comm.Parameters.Add("@Salutation", SqlDbType.NVarChar, 5).Value = Salutation;
            comm.Parameters.Add("@Gender", SqlDbType.Char, 1).Value = Gender;
            comm.Parameters.Add("@Occupation", SqlDbType.NVarChar, 50).Value = Occupation;
            comm.Parameters.Add("@Line1", SqlDbType.NVarChar, 50).Value = Line1;
            comm.Parameters.Add("@Line2", SqlDbType.NVarChar, 50).Value = Line2;
            comm.Parameters.Add("@Line3", SqlDbType.NVarChar, 50).Value = Line3;
            comm.Parameters.Add("@Country", SqlDbType.NVarChar, 50).Value = Country;
            comm.Parameters.Add("@StateOrProvince", SqlDbType.NVarChar, 50).Value = StateOrProvince;
            comm.Parameters.Add("@City", SqlDbType.NVarChar, 50).Value = City;
            comm.Parameters.Add("@PostalCode", SqlDbType.NVarChar, 50).Value = PostalCode;
            comm.Parameters.Add("@Phone", SqlDbType.NVarChar, 50).Value = Phone;
            comm.Parameters.Add("@Email", SqlDbType.NVarChar, 50).Value = Email;
            comm.Parameters.Add("@Cell", SqlDbType.NVarChar, 50).Value = Cell;
            comm.Parameters.Add("@Fax", SqlDbType.NVarChar, 50).Value = Fax;
            // ShoeSizeId is an int but goes in as SmallInt, so its value must lie in -32768 to
            // 32767.
            comm.Parameters.Add("@ShoeSizeId", SqlDbType.SmallInt).Value = ShoeSizeId;
            comm.Parameters.Add("@Weight", SqlDbType.Float).Value = Weight;
            comm.Parameters.Add("@DOB", SqlDbType.DateTime).Value = DOB;
            // CreatedDate is sent only here; UpdateOne has no created-date parameter.
            comm.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = CreatedDate;
            comm.Parameters.Add("@Insurance", SqlDbType.NVarChar, 50).Value = Insurance;

            // The new id comes back through this Output parameter of size 50 and is read from
            // pid.Value after execution. A DBNull result becomes an empty string through ToString.
            SqlParameter pid = new SqlParameter("@PatientId", SqlDbType.NVarChar, 50);
            pid.Direction = ParameterDirection.Output;
            pid.Value = String.Empty;
            comm.Parameters.Add(pid);

            try
            {
                comm.Connection.Open();
                // ExecuteReader is used instead of ExecuteNonQuery. Output parameter values are
                // only guaranteed once the reader is closed, so the reader is closed before pid
                // is read.
                dreader = comm.ExecuteReader();
                dreader.Close();
                patientId = pid.Value.ToString();

                return patientId;
            }
            finally
            {
                // On the normal path the reader was already closed above. This branch matters only
                // when an exception struck between ExecuteReader and that Close. The connection is
                // closed on every path.
                if (dreader != null)
                    if (!dreader.IsClosed)
                        dreader.Close();
                comm.Connection.Close();
            }
        }

        /// <summary>
        /// Updates information of Patient
        /// </summary>
        /// <returns>Update Count</returns>
        public int UpdateOne()
        {

            // The array length must equal the number of slots filled below; a slot left unset
            // would be a null entry in the array handed to the helper.
            SqlParameter[] prams = new SqlParameter[22];

            // PatientId picks the row to change. CreatedDate and LastScannedDate are not sent; the
            // scan date has its own method.
            prams[0] = new SqlParameter("@PatientId", SqlDbType.NVarChar, 50);
            prams[0].Value = PatientId;

            prams[1] = new SqlParameter("@Note", SqlDbType.NText);
            prams[1].Value = Note;

            prams[2] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 50);
            prams[2].Value = FirstName;

                        
            prams[3] = new SqlParameter("@LastName", SqlDbType.NVarChar, 50);
            prams[3].Value = LastName;

            prams[4] = new SqlParameter("@Salutation", SqlDbType.NVarChar, 5);
            prams[4].Value = Salutation;

            prams[5] = new SqlParameter("@Gender", SqlDbType.Char, 1);
            prams[5].Value = Gender;

            prams[6] = new SqlParameter("@Occupation", SqlDbType.NVarChar, 50);
            prams[6].Value = Occupation;

            prams[7] = new SqlParameter("@Line1", SqlDbType.NVarChar, 50);
            prams[7].Value = Line1;

            prams[8] = new SqlParameter("@Line2", SqlDbType.NVarChar, 50);
            prams[8].Value = Line2;

            prams[9] = new SqlParameter("@Line3", SqlDbType.NVarChar, 50);
            prams[9].Value = Line3;

            prams[10] = new SqlParameter("@Country", SqlDbType.NVarChar, 50);
            prams[10].Value = Country;

            prams[11] = new SqlParameter("@StateOrProvince", SqlDbType.NVarChar, 50);
            prams[11].Value = StateOrProvince;

            prams[12] = new SqlParameter("@City", SqlDbType.NVarChar, 50);
            prams[12].Value = City;

            prams[13] = new SqlParameter("@PostalCode", SqlDbType.NVarChar, 50);
            prams[13].Value = PostalCode;

            prams[14] = new SqlParameter("@Phone", SqlDbType.NVarChar, 50);
            prams[14].Value = Phone;

            prams[15] = new SqlParameter("@Email", SqlDbType.NVarChar, 50);
            prams[15].Value = Email;

            prams[16] = new SqlParameter("@Cell", SqlDbType.NVarChar, 50);
            prams[16].Value = Cell;

            prams[17] = new SqlParameter("@Fax", SqlDbType.NVarChar, 50);
            prams[17].Value = Fax;

            prams[18] = new SqlParameter("@ShoeSizeId", SqlDbType.SmallInt);
            prams[18].Value = ShoeSizeId;

            prams[19] = new SqlParameter("@Weight", SqlDbType.Float);
            prams[19].Value = Weight;

            prams[20] = new SqlParameter("@DOB", SqlDbType.DateTime);
            prams[20].Value = DOB;

            prams[21] = new SqlParameter("@Insurance", SqlDbType.NVarChar, 50);
            prams[21].Value = Insurance;

           // Patient.Modify treats any count above zero as success, so 0 means no row matched
           // PatientId.
           return HelperDAC.ExecSPNonQueryWithParameters("spPatientUpdateOne", prams);
        }

        /// <summary>
        /// Updates the last scanned date to database.
        /// </summary>
        public int UpdateLastScannedDate()
        {
            // Only the id and the scan date are sent, so this touches none of the fields UpdateOne
            // writes.
            SqlParameter[] prams = new SqlParameter[2];

            prams[0] = new SqlParameter("@PatientId", SqlDbType.NVarChar, 50);
            prams[0].Value = PatientId;

            prams[1] = new SqlParameter("@LastScannedDate", SqlDbType.DateTime);
            prams[1].Value = LastScannedDate;

            return HelperDAC.ExecSPNonQueryWithParameters("spPatientUpdateLastScannedDate", prams);
        }

        /// <summary>
        /// Deletes information of Patient
        /// </summary>
        /// <returns>Delete Count</returns>
        public int DeleteOne()
        {
            // Only PatientId is sent; every other property plays no part in the delete.
            SqlParameter[] prams = new SqlParameter[1];

            prams[0] = new SqlParameter("@PatientId", SqlDbType.NVarChar, 50);
            prams[0].Value = PatientId;

            // Patient.Remove reports success when this count is above zero.
            return HelperDAC.ExecSPNonQueryWithParameters("spPatientDeleteOne", prams);
        }

        /// <summary>
        /// Gets Information of one Patient
        /// </summary>
        public Boolean SelectOne()
        {
            SqlCommand comm = new SqlCommand();
            // The lookup uses PatientId alone; the row's columns then overwrite this object's
            // properties.
            HelperDAC.CreateCommand(comm, "spPatientSelectOne");
            comm.Parameters.Add("@PatientId", SqlDbType.NVarChar, 50).Value = PatientId;

            try
            {
                comm.Connection.Open();
                _dreader = comm.ExecuteReader();
                // Only the first row is read. With no row the method returns false and leaves
                // every property as the constructor copied it.
                if (_dreader.Read())
                {
                    // DBNull.ToString yields an empty string, so NULL text columns come back as ""
                    // rather than null.
                    FirstName = _dreader["FirstName"].ToString();
                    LastName = _dreader["LastName"].ToString();
                    DoctorId = _dreader["DoctorId"].ToString();
                    Salutation = _dreader["Salutation"].ToString();
                    // DateOfBirth and Weight are converted without a DBNull check. A NULL in
                    // either makes Convert throw, and the catch below rewraps that exception.
                    DOB = Convert.ToDateTime(_dreader["DateOfBirth"]);
                    // SQL float arrives as a double and is narrowed to float. For example, 72.5
                    // converts exactly, while a value with more digits than a float holds is
                    // rounded.
                    Weight = (float)Convert.ToDouble(_dreader["Weight"]);
                    // When ShoeSizeId is NULL, the property keeps the value copied from the
                    // caller's info. CreatedDate and LastScannedDate below behave the same way.
                    if (_dreader["ShoeSizeId"] != DBNull.Value)
                    {
                        ShoeSizeId = (Convert.ToInt16(_dreader["ShoeSizeId"]));
                    }
                    
                    Gender = _dreader["Gender"].ToString();
                    Line1 = _dreader["Line1"].ToString();
                    Line2 = _dreader["Line2"].ToString();
                    Line3 = _dreader["Line3"].ToString();

                    PostalCode = _dreader["PostalCode"].ToString();
                    City = _dreader["City"].ToString();
                    Country = _dreader["Country"].ToString();
                    StateOrProvince = _dreader["StateOrProvince"].ToString();

                    Phone = _dreader["Phone"].ToString();
                    Cell = _dreader["Cell"].ToString();
                    Fax = _dreader["Fax"].ToString();
                    Occupation = _dreader["Occupation"].ToString();
                    Note = _dreader["Note"].ToString();
                    Insurance = _dreader["Insurance"].ToString();

                    if (_dreader["CreatedDate"] != DBNull.Value) 
                        CreatedDate = Convert.ToDateTime(_dreader["CreatedDate"]);
                    //last scanned date.
                    if (_dreader["LastScannedDate"] != DBNull.Value)
                        LastScannedDate = Convert.ToDateTime(_dreader["LastScannedDate"]);
                    Email = _dreader["Email"].ToString();

                    //new shoe information.
                    USSizes = _dreader["USSizes"].ToString();
                    EURSizes = _dreader["EURSizes"].ToString();
                    UKSizes = _dreader["UKSizes"].ToString();
                    AUSSizes = _dreader["AUSSizes"].ToString();
                    ShoeSizeGender = _dreader["ShoeSizeGender"].ToString();

                    // FullName and the size strings are only read here; no insert or update method
                    // sends them.
                    FullName = _dreader["FullName"].ToString();
                    // Returning inside try still runs finally, so the reader and connection are
                    // closed before the caller sees true.
                    return true;
                }

                return false;
            }
            catch (Exception exp)
            {
                // Only the message is carried over, so callers get a plain Exception, not a
                // SqlException, and cannot catch by the original type.
                throw new Exception(exp.Message);
            }
            finally
            {
                // Same cleanup as InsertOne: close the reader if still open, then close the
                // connection on every path.
                if (_dreader != null)
                    if (!_dreader.IsClosed)
                        _dreader.Close();
                comm.Connection.Close();
            }
        }

        /// <summary>
        /// Select all Patient
        /// </summary>
        /// <returns></returns>
        public DataSet SelectAll()
        {

            // The only parameter sent is DoctorId; no other property of this object affects the
            // query.
            SqlParameter[] prams = new SqlParameter[1];
            prams[0] = new SqlParameter("@DoctorId", SqlDbType.NVarChar, 50);
            prams[0].Value = DoctorId;
            return HelperDAC.ExecSPWithParameters("spPatientSelectAll", prams);
        }

        #endregion        
    }
}
