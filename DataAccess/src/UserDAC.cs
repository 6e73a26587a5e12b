/*
 * Moves a user record between its inherited UserInfo properties and Firebird stored procedures.
 * Each method reads its key values from the object's own properties, binds them as typed
 * parameters, runs one procedure, and for lookups and recovery writes the results back into the
 * same properties. A caller therefore sets the key (user name and password, UserId, or email)
 * before the call and reads the other properties afterwards. Insert, select and recovery methods
 * build and open their own command and close the connection in finally. Update, delete and change
 * methods pass a parameter array to HelperDAC.ExecSPNonQueryWithParameters and return its integer.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DataAccess;
using Model;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using welvario.logger;
using FirebirdSql.Data.FirebirdClient;

namespace DataAccess
{
    /// <summary>
    /// Inherits UserInfo, so the data record and its persistence logic are the same object, and
    /// every method reads and overwrites this instance's properties.
    /// </summary>
    public class UserDAC : UserInfo
    {
        /// <summary>
        /// Kept as a field rather than a local, so the finally blocks check for null and IsClosed
        /// and close it only when a reader is still open.
        /// </summary>
        private FbDataReader dreader;

        public UserDAC()
        {

        }

        /// <summary>
        /// Passes an existing UserInfo to the base constructor so a populated record can be
        /// persisted or refreshed without setting each property again.
        /// </summary>
        public UserDAC(UserInfo info) : base(info)
        {

        }

        public string InsertOne()
        {
            FbCommand sqlcmd = new FbCommand();
            // The id is generated on the client. Guid.ToString() gives 36 characters, which fits
            // the 38-character @UserId parameter. It is assigned to this.UserId only after the
            // procedure reports success.
            string userId = Guid.NewGuid().ToString();
            // CreateCommand must attach a connection to sqlcmd, because the try block opens
            // sqlcmd.Connection directly.
            HelperDAC.CreateCommand(sqlcmd, "spUserInsertOne", true);

            sqlcmd.Parameters.Add("@UserName", FbDbType.VarChar, 50).Value = UserName;
            sqlcmd.Parameters.Add("@PASSWORD", FbDbType.VarChar, 50).Value = Password;
            sqlcmd.Parameters.Add("@Salutation", FbDbType.VarChar, 5).Value = Salutation;
            sqlcmd.Parameters.Add("@FirstName", FbDbType.VarChar, 50).Value = FirstName;
            sqlcmd.Parameters.Add("@LastName", FbDbType.VarChar, 50).Value = LastName;
            sqlcmd.Parameters.Add("@Gender", FbDbType.Char, 1).Value = Gender;
            sqlcmd.Parameters.Add("@CREATEDDATE", FbDbType.TimeStamp).Value = CreatedDate;
            sqlcmd.Parameters.Add("@Profession", FbDbType.VarChar, 50).Value = Profession;
            sqlcmd.Parameters.Add("@Line1", FbDbType.VarChar, 50).Value = Line1;
            sqlcmd.Parameters.Add("@Line2", FbDbType.VarChar, 50).Value = Line2;
            sqlcmd.Parameters.Add("@Line3", FbDbType.VarChar, 50).Value = Line3;
            sqlcmd.Parameters.Add("@Country", FbDbType.VarChar, 50).Value = Country;
            sqlcmd.Parameters.Add("@StateOrProvince", FbDbType.VarChar, 50).Value = StateOrProvince;
            sqlcmd.Parameters.Add("@City", FbDbType.VarChar, 50).Value = City;
            sqlcmd.Parameters.Add("@PostalCode", FbDbType.VarChar, 50).Value = PostalCode;
            sqlcmd.Parameters.Add("@Phone1", FbDbType.VarChar, 50).Value = Phone1;
            sqlcmd.Parameters.Add("@Phone2", FbDbType.VarChar, 50).Value = Phone2;
            sqlcmd.Parameters.Add("@Cell", FbDbType.VarChar, 50).Value = Cell;
            sqlcmd.Parameters.Add("@Fax", FbDbType.VarChar, 50).Value = Fax;
            sqlcmd.Parameters.Add("@EmailAddress1", FbDbType.VarChar, 50).Value = EmailAddress1;
            sqlcmd.Parameters.Add("@EmailAddress2", FbDbType.VarChar, 50).Value = EmailAddress2;
            sqlcmd.Parameters.Add("@AccountNumber", FbDbType.VarChar, 10).Value = AccountNumber;
            sqlcmd.Parameters.Add("@AccessType", FbDbType.Char, 1).Value = AccessType;
            // Unlike the other string parameters, Clinic is bound without a size.
            sqlcmd.Parameters.Add("@Clinic", FbDbType.VarChar).Value = Clinic;
            sqlcmd.Parameters.Add("@UserId", FbDbType.VarChar, 38).Value = userId;

            // The procedure's return value is the only success signal this method reads.
            var result = sqlcmd.Parameters.Add("@RESULT", FbDbType.Integer);
            result.Direction = ParameterDirection.ReturnValue;

            try
            {
                sqlcmd.Connection.Open();
                sqlcmd.ExecuteNonQuery();
                // Convert.ToInt32 turns a null Value into 0, so a missing return value takes the
                // success branch. Only exactly -1 is treated as a duplicate username or email.
                var iresult = Convert.ToInt32(result.Value);
                if (iresult != -1)
                {
                    // If the insert fails, the previous UserId is left unchanged.
                    this.UserId = userId;
                    return "Saved Successfully";
                }
                return "User with same username or email already exist.";
            }
            catch (Exception ex)
            {
                // Exceptions do not reach the caller here. They are logged and turned into a
                // message string, so callers must compare the returned text to detect failure.
                LoggerAsync.Current.LogError(ex);
                return "Unable to save please try again.";
            }
            finally
            {
                // Runs on both the return paths and the exception path, so the connection is
                // closed whichever message is returned.
                sqlcmd.Connection.Close();
            }
        }
        /// <summary>
        /// Sends 22 parameters keyed by UserId. UserName, Password and CreatedDate are not
        /// included, so this call does not pass them. Sizes differ from InsertOne: PostalCode is 15
        /// here and Clinic is 100.
        /// </summary>
        public int UpdateOne()
        {
            FbParameter[] FbPars = new FbParameter[22];
            FbPars[0] = new FbParameter("@UserId", FbDbType.Char, 38) { Value = this.UserId };
            FbPars[1] = new FbParameter("@Salutation", FbDbType.VarChar, 5) { Value = this.Salutation };
            FbPars[2] = new FbParameter("@FirstName", FbDbType.VarChar, 50) { Value = this.FirstName };
            FbPars[3] = new FbParameter("@LastName", FbDbType.VarChar, 50) { Value = this.LastName };
            FbPars[4] = new FbParameter("@Gender", FbDbType.Char, 1) { Value = this.Gender };
            FbPars[5] = new FbParameter("@Profession", FbDbType.VarChar, 50) { Value = this.Profession };
            FbPars[6] = new FbParameter("@Line1", FbDbType.VarChar, 50) { Value = this.Line1 };
            FbPars[7] = new FbParameter("@Line2", FbDbType.VarChar, 50) { Value = this.Line2 };
            FbPars[8] = new FbParameter("@Line3", FbDbType.VarChar, 50) { Value = this.Line3 };
            FbPars[9] = new FbParameter("@Country", FbDbType.VarChar, 50) { Value = this.Country };
            FbPars[10] = new FbParameter("@StateOrProvince", FbDbType.VarChar, 50) { Value = this.StateOrProvince };
            FbPars[11] = new FbParameter("@City", FbDbType.VarChar, 50) { Value = this.City };
            FbPars[12] = new FbParameter("@PostalCode", FbDbType.VarChar, 15) { Value = this.PostalCode };
            FbPars[13] = new FbParameter("@Phone1", FbDbType.VarChar, 50) { Value = this.Phone1 };
            FbPars[14] = new FbParameter("@Phone2", FbDbType.VarChar, 50) { Value = this.Phone2 };
            FbPars[15] = new FbParameter("@Cell", FbDbType.VarChar, 50) { Value = this.Cell };
            FbPars[16] = new FbParameter("@Fax", FbDbType.VarChar, 50) { Value = this.Fax };
            FbPars[17] = new FbParameter("@EmailAddress1", FbDbType.VarChar, 50) { Value = this.EmailAddress1 };
            FbPars[18] = new FbParameter("@EmailAddress2", FbDbType.VarChar, 50) { Value = this.EmailAddress2 };
            FbPars[19] = new FbParameter("@AccountNumber", FbDbType.VarChar, 10) { Value = this.AccountNumber };
            FbPars[20] = new FbParameter("@AccessType", FbDbType.Char, 1) { Value = this.AccessType };
            FbPars[21] = new FbParameter("@Clinic", FbDbType.VarChar, 100) { Value = this.Clinic };

            // The integer comes straight from the helper, and its meaning is decided there.
            return HelperDAC.ExecSPNonQueryWithParameters("spUserUpdateOne", FbPars, true);

        }

        public int DeleteOne()
        {

            FbParameter[] FbPars = new FbParameter[1];
            FbPars[0] = new FbParameter("@UId", FbDbType.VarChar, 50) { Value = this.UserId };

            return HelperDAC.ExecSPNonQueryWithParameters("spUserDeleteOne", FbPars, true);
        }

        /// <summary>
        /// Looks up a user by UserName and Password. Only the first returned row is read. When
        /// there is no row it returns false and leaves every property as it was.
        /// </summary>
        public bool SelectOne()
        {
            FbCommand sqlcmd = new FbCommand();
            HelperDAC.CreateCommand(sqlcmd, "spUserSelectOne", true);
            sqlcmd.Parameters.Add("@UName", FbDbType.VarChar, 50).Value = UserName;
            sqlcmd.Parameters.Add("@Pwd", FbDbType.VarChar, 50).Value = Password;

            try
            {
                sqlcmd.Connection.Open();
                dreader = sqlcmd.ExecuteReader();
                if (dreader.Read())
                {
                    // Indexer ToString() turns a DBNull column into an empty string, so nullable
                    // text columns arrive as "" rather than null.
                    this.UserId = dreader["UserId"].ToString();
                    this.FirstName = dreader["FirstName"].ToString();
                    this.LastName = dreader["LastName"].ToString();
                    this.Salutation = dreader["Salutation"].ToString();
                    this.EmailAddress1 = dreader["EmailAddress1"].ToString();
                    this.EmailAddress2 = dreader["EmailAddress2"].ToString();
                    this.Line1 = dreader["Line1"].ToString();
                    this.Line2 = dreader["Line2"].ToString();
                    this.Line3 = dreader["Line3"].ToString();
                    this.PostalCode = dreader["PostalCode"].ToString();
                    this.City = dreader["City"].ToString();
                    this.Country = dreader["Country"].ToString();
                    this.StateOrProvince = dreader["StateOrProvince"].ToString();
                    this.Phone1 = dreader["Phone1"].ToString();
                    this.Phone2 = dreader["Phone2"].ToString();
                    // Unlike the text columns, Convert.ToDateTime and Convert.ToInt16 at
                    // DeletionCode throw on DBNull. That exception is logged and rethrown by the
                    // handlers below.
                    this.CreatedDate = Convert.ToDateTime(dreader["CreatedDate"]);
                    this.Fax = dreader["Fax"].ToString();
                    this.Cell = dreader["Cell"].ToString();
                    this.Profession = dreader["Profession"].ToString();
                    this.Gender = dreader["Gender"].ToString();
                    this.AccountNumber = dreader["AccountNumber"].ToString();
                    this.AccessType = dreader["AccessType"].ToString();
                    this.DeletionCode = System.Convert.ToInt16(dreader["DeletionCode"]);
                    this.Clinic = dreader["Clinic"].ToString();

                    this.FullName = dreader["FullName"].ToString();
                    this.ActiveLanguage = dreader["ActiveLanguage"].ToString();

                    // Normalises the language. Empty, null, or any value containing "en-" in any
                    // case becomes "en". For example, "EN-GB" becomes "en", "de-DE" is kept, and
                    // "en" stays "en".
                    if (string.IsNullOrEmpty(this.ActiveLanguage) || this.ActiveLanguage.ToLower().Contains("en-"))
                    {
                        this.ActiveLanguage = "en";
                    }

                    return true;
                }
                return false;
            }
            catch (SqlException ex)
            {
                LoggerAsync.Current.LogError(ex);
                // Rethrows as a plain System.Exception holding only the message, so callers cannot
                // catch by the original exception type.
                throw new System.Exception(ex.Message);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                throw new System.Exception(ex.Message);
            }
            finally
            {
                // The reader may be null if ExecuteReader threw before assignment, or may already
                // be closed from an earlier call on this instance. Both cases are skipped.
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                sqlcmd.Connection.Close();
            }
        }

        /// <summary>
        /// Same mapping as SelectOne but keyed by UserId. It also fills UserName and Password, and
        /// it does not read or normalise ActiveLanguage.
        /// </summary>
        public bool SelectOneById()
        {
            FbCommand sqlcmd = new FbCommand();
            HelperDAC.CreateCommand(sqlcmd, "spUserSelectOneById", true);
            sqlcmd.Parameters.Add("@UserId", FbDbType.VarChar, 50).Value = UserId;

            try
            {
                sqlcmd.Connection.Open();
                dreader = sqlcmd.ExecuteReader();
                if (dreader.Read())
                {
                    this.UserName = dreader["UserName"].ToString();
                    this.Password = dreader["Password"].ToString();
                    this.FirstName = dreader["FirstName"].ToString();
                    this.LastName = dreader["LastName"].ToString();
                    this.Salutation = dreader["Salutation"].ToString();
                    this.EmailAddress1 = dreader["EmailAddress1"].ToString();
                    this.EmailAddress2 = dreader["EmailAddress2"].ToString();
                    this.Line1 = dreader["Line1"].ToString();
                    this.Line2 = dreader["Line2"].ToString();
                    this.Line3 = dreader["Line3"].ToString();
                    this.PostalCode = dreader["PostalCode"].ToString();
                    this.City = dreader["City"].ToString();
                    this.Country = dreader["Country"].ToString();
                    this.StateOrProvince = dreader["StateOrProvince"].ToString();
                    this.Phone1 = dreader["Phone1"].ToString();
                    this.Phone2 = dreader["Phone2"].ToString();
                    this.CreatedDate = Convert.ToDateTime(dreader["CreatedDate"]);
                    this.Fax = dreader["Fax"].ToString();
                    this.Cell = dreader["Cell"].ToString();
                    this.Profession = dreader["Profession"].ToString();
                    this.Gender = dreader["Gender"].ToString();
                    this.AccountNumber = dreader["AccountNumber"].ToString();
                    this.AccessType = dreader["AccessType"].ToString();
                    this.DeletionCode = System.Convert.ToInt16(dreader["DeletionCode"]);
                    this.Clinic = dreader["Clinic"].ToString();
                    this.FullName = dreader["FullName"].ToString();

                    return true;
                }
                return false;
            }
            catch (SqlException ex)
            {
                LoggerAsync.Current.LogError(ex);
                throw new System.Exception(ex.Message);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                throw new System.Exception(ex.Message);
            }
            finally
            {
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                sqlcmd.Connection.Close();
            }
        }

        /// <summary>
        /// Passes null for the parameters because the procedure takes none, and returns the
        /// helper's DataSet unchanged.
        /// </summary>
        public DataSet SelectAll()
        {

            return HelperDAC.ExecSPWithParameters("spUserSelectAll", null, true);

        }
        /// <summary>
        /// Identifies the user by the current UserName and sends the current Password property as
        /// the value to store.
        /// </summary>
        public int ChangePassword()
        {
            FbParameter[] FbPars = new FbParameter[2];
            FbPars[0] = new FbParameter("@USERNAME", FbDbType.VarChar, 50) { Value = this.UserName };
            FbPars[1] = new FbParameter("@Password", FbDbType.VarChar, 50) { Value = this.Password };

            return HelperDAC.ExecSPNonQueryWithParameters("spChangePassword", FbPars, true);
        }

        /// <summary>
        /// Looks up by UserName and receives the password, email and display name through output
        /// parameters rather than a result set.
        /// </summary>
        public bool PasswordRecovery()
        {
            FbCommand sqlcmd = new FbCommand();
            HelperDAC.CreateCommand(sqlcmd, "spPasswordRecovery", true);
            sqlcmd.Parameters.Add("@UName", FbDbType.VarChar, 50).Value = UserName;


            FbParameter pword = new FbParameter("@Pword", FbDbType.VarChar, 50);
            pword.Direction = ParameterDirection.Output;
            sqlcmd.Parameters.Add(pword);

            FbParameter emailId = new FbParameter("@EmailId", FbDbType.VarChar, 50);
            emailId.Direction = ParameterDirection.Output;
            sqlcmd.Parameters.Add(emailId);

            // Sized 101, wider than the other outputs, for the returned name.
            FbParameter name = new FbParameter("@Name", FbDbType.VarChar, 101);
            name.Direction = ParameterDirection.Output;
            sqlcmd.Parameters.Add(name);

            try
            {
                sqlcmd.Connection.Open();
                sqlcmd.ExecuteNonQuery();
                // A DBNull output becomes "" through ToString(), which makes the check below
                // return false. The three properties are overwritten even when the method returns
                // false.
                this.Password = pword.Value.ToString();
                this.EmailAddress1 = emailId.Value.ToString();
                this.FullName = name.Value.ToString();
                // A password that is empty or only whitespace counts as not found. For example, "
                // " trims to "" and the method returns false.
                if (this.Password.Trim() != "")
                {
                    return true;
                }
                return false;
            }
            catch (SqlException ex)
            {
                LoggerAsync.Current.LogError(ex);
                throw new System.Exception(ex.Message);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                throw new System.Exception(ex.Message);
            }
            finally
            {
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                sqlcmd.Connection.Close();
            }
        }

        /// <summary>
        /// The mirror of PasswordRecovery: it is keyed by EmailAddress1 and returns the user name
        /// and display name through output parameters.
        /// </summary>
        public bool UserNameRecovery()
        {
            FbCommand sqlcmd = new FbCommand();
            HelperDAC.CreateCommand(sqlcmd, "spUserNameRecovery", true);
            sqlcmd.Parameters.Add("@EMail", FbDbType.VarChar, 50).Value = EmailAddress1;


            // Despite the variable name, this output carries the user name, not a password.
            FbParameter pword = new FbParameter("@UName", FbDbType.VarChar, 50);
            pword.Direction = ParameterDirection.Output;
            sqlcmd.Parameters.Add(pword);

            FbParameter name = new FbParameter("@Name", FbDbType.VarChar, 101);
            name.Direction = ParameterDirection.Output;
            sqlcmd.Parameters.Add(name);

            try
            {
                sqlcmd.Connection.Open();
                sqlcmd.ExecuteNonQuery();
                this.UserName = pword.Value.ToString();
                this.FullName = name.Value.ToString();
                // As in PasswordRecovery, UserName and FullName are already overwritten when this
                // returns false. An empty or whitespace user name means no match.
                if (this.UserName.Trim() != "")
                {
                    return true;
                }
                return false;
            }
            catch (SqlException ex)
            {
                LoggerAsync.Current.LogError(ex);
                throw new System.Exception(ex.Message);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                throw new System.Exception(ex.Message);
            }
            finally
            {
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                sqlcmd.Connection.Close();
            }
        }
        /// <summary>
        /// Keyed by UserId and sends the current UserName and Password together, so both properties
        /// must hold the intended values before the call.
        /// </summary>
        public int ChangeUserNamePassword()
        {
            FbParameter[] FbPars = new FbParameter[3];
            FbPars[0] = new FbParameter("@UserId", FbDbType.VarChar, 50) { Value = this.UserId };
            FbPars[1] = new FbParameter("@UserName", FbDbType.VarChar, 50) { Value = this.UserName };
            FbPars[2] = new FbParameter("@Pword", FbDbType.VarChar, 50) { Value = this.Password };
            return HelperDAC.ExecSPNonQueryWithParameters("spChangeUserNamePassword", FbPars, true);
        }
        /// <summary>
        /// The current UserName identifies the row and NewUserName is the replacement. This method
        /// does not update the UserName property, so after the call the object still holds the old
        /// name.
        /// </summary>
        public int ChangeUserName()
        {
            FbParameter[] FbPars = new FbParameter[2];
            FbPars[0] = new FbParameter("@UserName", FbDbType.VarChar, 50) { Value = this.UserName };
            FbPars[1] = new FbParameter("@NewUserName", FbDbType.VarChar, 50) { Value = this.NewUserName };
            return HelperDAC.ExecSPNonQueryWithParameters("spChangeUserName", FbPars, true);
        }
    }
}
