/*
 * Reads and writes one doctor's settings row through Firebird stored procedures, using the
 * settings properties that SettingsDAC inherits from SettingsInfo as both input and output.
 * InsertOne and UpdateOne copy those properties into procedure parameters. DeleteOne keys on
 * DoctorId alone. SelectOne fills the properties from the first returned row and substitutes fixed
 * defaults for null columns. SelectAll returns every row as a DataSet without reading or changing
 * the object's properties, while the single-row calls all need DoctorId set first.
 */
using FirebirdSql.Data.FirebirdClient;
using Model;
using System;
using System.Data;
using System.Data.SqlClient;
using welvario.logger;

namespace DataAccess
{
    public class SettingsDAC : SettingsInfo
    {
        /// <summary>
        /// Set only by SelectOne. The finally block tests it for null because ExecuteReader can
        /// throw before it is assigned. It tests IsClosed because on a later call it may still hold
        /// the reader closed by an earlier one.
        /// </summary>
        private FbDataReader dreader;

        public SettingsDAC() { }
        /// <summary>
        /// Lets a caller wrap an existing SettingsInfo so its values can be saved or reloaded; how
        /// the values are taken over is decided by the base constructor.
        /// </summary>
        public SettingsDAC(SettingsInfo info) : base(info) { }

        /// <summary>
        /// Builds 19 named parameters and returns whatever HelperDAC.ExecSPNonQueryWithParameters
        /// returns for spSettingsInsertOne; the same helper and flag serve UpdateOne and DeleteOne.
        /// </summary>
        public int InsertOne()
        {
            // The default Guid string is 36 characters, so it fits the 50-character VarChar
            // parameter below.
            string resourceMappingId = Guid.NewGuid().ToString();
            FbParameter[] parameters = new FbParameter[19];
            parameters[0] = new FbParameter("@DOCTORID", FbDbType.VarChar, 50) { Value = DoctorId };
            // Every call sends a new GUID as the language mapping id; the procedure inserts the
            // user's row or, when the user has one, replaces it (UpdateOne sends no id).
            parameters[1] = new FbParameter("@LANGUAGEMAPPINGID", FbDbType.VarChar, 50) { Value = resourceMappingId };
            parameters[2] = new FbParameter("@LENGTHUNIT", FbDbType.SmallInt) { Value = LengthUnit };
            parameters[3] = new FbParameter("@WEIGHTUNIT", FbDbType.SmallInt) { Value = WeightUnit };
            parameters[4] = new FbParameter("@SHOESIZEUNIT", FbDbType.SmallInt) { Value = ShoeSizeUnit };
            parameters[5] = new FbParameter("@HASVOICE", FbDbType.Boolean) { Value = HasVoice };
            parameters[6] = new FbParameter("@SCANAUTOSAVE", FbDbType.Boolean) { Value = ScanAutoSave };
            parameters[7] = new FbParameter("@DOSTATIC", FbDbType.Boolean) { Value = DoStatic };
            parameters[8] = new FbParameter("@DOPOSTURAL", FbDbType.Boolean) { Value = DoPostural };
            parameters[9] = new FbParameter("@RTSPEED", FbDbType.SmallInt) { Value = RTSpeed };
            parameters[10] = new FbParameter("@PATIENTSORTMODE", FbDbType.SmallInt) { Value = PatientSortMode };
            parameters[11] = new FbParameter("@PATIENTINFOOPTION", FbDbType.SmallInt) { Value = PatientInfoOption };
            parameters[12] = new FbParameter("@ARCHITECHDEFAULTVIEW", FbDbType.SmallInt) { Value = ArchitechDefaultView };
            parameters[13] = new FbParameter("@SHOWNAVIGATIONPANE", FbDbType.Boolean) { Value = ShowNavigationPane };
            parameters[14] = new FbParameter("@HASGAITSCAN", FbDbType.Boolean) { Value = HasGaitScan };
            parameters[15] = new FbParameter("@HASARCHITECH", FbDbType.Boolean) { Value = HasArchitech };
            // The parameter Size is taken from ResourceDisplayOrder.Length, so a null
            // ResourceDisplayOrder throws here, before the procedure runs.
            parameters[16] = new FbParameter("@RESOURCEDISPLAYORDER", FbDbType.VarChar) { Value = ResourceDisplayOrder, Size = ResourceDisplayOrder.Length };
            parameters[17] = new FbParameter("@PROMPTONEXIT", FbDbType.Boolean) { Value = PromptOnExit };
            parameters[18] = new FbParameter("@ISSHOWADDMODSINONEVIEW", FbDbType.Boolean) { Value = IsShowAddModsInOneView };

            int success = HelperDAC.ExecSPNonQueryWithParameters("spSettingsInsertOne", parameters, true);
            return success;
        }

        public int UpdateOne()
        {
            FbParameter[] parameters = new FbParameter[18];

            parameters[0] = new FbParameter("@DoctorId", FbDbType.VarChar, 50) { Value = DoctorId };
            parameters[1] = new FbParameter("@LENGTHUNIT", FbDbType.SmallInt) { Value = LengthUnit };
            parameters[2] = new FbParameter("@WEIGHTUNIT", FbDbType.SmallInt) { Value = WeightUnit };
            parameters[3] = new FbParameter("@SHOESIZEUNIT", FbDbType.SmallInt) { Value = ShoeSizeUnit };
            parameters[4] = new FbParameter("@HASVOICE", FbDbType.Boolean) { Value = HasVoice };
            parameters[5] = new FbParameter("@SCANAUTOSAVE", FbDbType.Boolean) { Value = ScanAutoSave };
            parameters[6] = new FbParameter("@DOSTATIC", FbDbType.Boolean) { Value = DoStatic };
            parameters[7] = new FbParameter("@DOPOSTURAL", FbDbType.Boolean) { Value = DoPostural };
            parameters[8] = new FbParameter("@RTSPEED", FbDbType.SmallInt) { Value = RTSpeed };
            parameters[9] = new FbParameter("@PATIENTSORTMODE", FbDbType.SmallInt) { Value = PatientSortMode };
            parameters[10] = new FbParameter("@PATIENTINFOOPTION", FbDbType.SmallInt) { Value = PatientInfoOption };
            parameters[11] = new FbParameter("@ARCHITECHDEFAULTVIEW", FbDbType.SmallInt) { Value = ArchitechDefaultView };
            parameters[12] = new FbParameter("@SHOWNAVIGATIONPANE", FbDbType.Boolean) { Value = ShowNavigationPane };
            parameters[13] = new FbParameter("@HASGAITSCAN", FbDbType.Boolean) { Value = HasGaitScan };
            parameters[14] = new FbParameter("@HASARCHITECH", FbDbType.Boolean) { Value = HasArchitech };
            // Same rule as in InsertOne: a null ResourceDisplayOrder throws while sizing this
            // parameter.
            parameters[15] = new FbParameter("@RESOURCEDISPLAYORDER", FbDbType.VarChar) { Value = ResourceDisplayOrder, Size = ResourceDisplayOrder.Length };
            parameters[16] = new FbParameter("@ISSHOWADDMODSINONEVIEW", FbDbType.Boolean) { Value = IsShowAddModsInOneView };
            parameters[17] = new FbParameter("@PROMPTONEXIT", FbDbType.Boolean) { Value = PromptOnExit };

            int success = HelperDAC.ExecSPNonQueryWithParameters("spSettingsUpdateOne", parameters, true);
            return success;
        }
        public int DeleteOne()
        {
            FbParameter[] parameters = new FbParameter[1];
            parameters[0] = new FbParameter("@DocId", FbDbType.VarChar, 50) { Value = DoctorId };

            int success = HelperDAC.ExecSPNonQueryWithParameters("spSettingsDeleteOne", parameters, true);
            return success;
        }
        /// <summary>
        /// Returns true after loading the first row into this object, or false when the procedure
        /// yields no row, in which case every property keeps its previous value.
        /// </summary>
        public bool SelectOne()
        {
            FbCommand cmd = new FbCommand();
            // cmd.Connection is opened below without a null check, so this helper must attach a
            // connection to the command.
            HelperDAC.CreateCommand(cmd, "spSettingsSelectOne", true);
            cmd.Parameters.Add("@DocId", FbDbType.VarChar, 50).Value = DoctorId;
            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();

                // Only the first row is read; any further rows are ignored and discarded when the
                // reader closes.
                if (dreader.Read())
                {
                    //order of columns doesn't matter
                    if (dreader["CreatedDate"] != DBNull.Value)
                        CreatedDate = Convert.ToDateTime(dreader["CreatedDate"]);
                    else
                        CreatedDate = DateTime.Now;

                    if (dreader["DeletionCode"] != DBNull.Value)
                        DeletionCode = Convert.ToInt16(dreader["DeletionCode"]);
                    else
                        DeletionCode = 0;

                    // Each nullable column falls back to its own default rather than zero: a null
                    // PatientSortMode becomes 2, a null RTSpeed 3, and a null LengthUnit 1, so a
                    // row stored with nulls reads back with these values.
                    if (dreader["ArchitechDefaultView"] != DBNull.Value)
                        ArchitechDefaultView = Convert.ToInt16(dreader["ArchitechDefaultView"]);
                    else
                        ArchitechDefaultView = 1;

                    if (dreader["PatientInfoOption"] != DBNull.Value)
                        PatientInfoOption = Convert.ToInt16(dreader["PatientInfoOption"]);
                    else
                        PatientInfoOption = 0;

                    if (dreader["PatientSortMode"] != DBNull.Value)
                        PatientSortMode = Convert.ToInt16(dreader["PatientSortMode"]);
                    else
                        PatientSortMode = 2;

                    if (dreader["RTSpeed"] != DBNull.Value)
                        RTSpeed = Convert.ToInt16(dreader["RTSpeed"]);
                    else
                        RTSpeed = 3;

                    // Id has no default, so a null Id leaves whatever value the object already
                    // held; a value above 32767 makes Convert.ToInt16 throw an OverflowException,
                    // which the general handler logs and rethrows.
                    if (dreader["Id"] != DBNull.Value)
                        Id = Convert.ToInt16(dreader["Id"]);

                    if (dreader["LengthUnit"] != DBNull.Value)
                        LengthUnit = Convert.ToInt16(dreader["LengthUnit"]);
                    else
                        LengthUnit = 1;

                    if (dreader["WeightUnit"] != DBNull.Value)
                        WeightUnit = Convert.ToInt16(dreader["WeightUnit"]);
                    else
                        WeightUnit = 1;

                    if (dreader["ShoeSizeUnit"] != DBNull.Value)
                        ShoeSizeUnit = Convert.ToInt16(dreader["ShoeSizeUnit"]);
                    else
                        ShoeSizeUnit = 3;

                    // Null boolean flags default to true here and in the flags that follow, with
                    // IsShowAddModsInOneView as the one exception.
                    if (dreader["HasVoice"] != DBNull.Value)
                        HasVoice = Convert.ToBoolean(dreader["HasVoice"]);
                    else
                        HasVoice = true;

                    if (dreader["ScanAutoSave"] != DBNull.Value)
                        ScanAutoSave = Convert.ToBoolean(dreader["ScanAutoSave"]);
                    else
                        ScanAutoSave = true;

                    if (dreader["DoStatic"] != DBNull.Value)
                        DoStatic = Convert.ToBoolean(dreader["DoStatic"]);
                    else
                        DoStatic = true;

                    if (dreader["DoPostural"] != DBNull.Value)
                        DoPostural = Convert.ToBoolean(dreader["DoPostural"]);
                    else
                        DoPostural = true;

                    if (dreader["ShowNavigationPane"] != DBNull.Value)
                        ShowNavigationPane = Convert.ToBoolean(dreader["ShowNavigationPane"]);
                    else
                        ShowNavigationPane = true;

                    if (dreader["HasGaitScan"] != DBNull.Value)
                        HasGaitScan = Convert.ToBoolean(dreader["HasGaitScan"]);
                    else
                        HasGaitScan = true;

                    if (dreader["PromptOnExit"] != DBNull.Value)
                        PromptOnExit = Convert.ToBoolean(dreader["PromptOnExit"]);
                    else
                        PromptOnExit = true;

                    if (dreader["HasArchitech"] != DBNull.Value)
                        HasArchitech = Convert.ToBoolean(dreader["HasArchitech"]);
                    else
                        HasArchitech = true;

                    // No null check is needed: a DBNull value converts to an empty string, which
                    // also keeps the Length call in InsertOne and UpdateOne from throwing after a
                    // reload.
                    ResourceDisplayOrder = dreader["ResourceDisplayOrder"].ToString();

                    // Unlike the other flags, a null here defaults to false.
                    if (dreader["IsShowAddModsInOneView"] != DBNull.Value)
                        IsShowAddModsInOneView = Convert.ToBoolean(dreader["IsShowAddModsInOneView"]);
                    else
                        IsShowAddModsInOneView = false;

                    return true;
                }
                else
                    return false;
            }
            catch (System.Data.SqlClient.SqlException x)
            {
                // Both handlers log the error and then throw a new Exception holding only the
                // message, so callers receive neither the original exception type nor an inner
                // exception.
                LoggerAsync.Current.LogError(x);
                throw new Exception(x.Message);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs on both return paths and after a throw; the reader is closed before its
                // connection.
                if (dreader != null && !dreader.IsClosed)
                    dreader.Close();
                cmd.Connection.Close();
            }
        }
        /// <summary>
        /// Passes no parameters and hands the helper's DataSet straight back; no properties of this
        /// object are read or set.
        /// </summary>
        public DataSet SelectAll()
        {
            DataSet tempDS;
            tempDS = HelperDAC.ExecSPWithParameters("spSettingsSelectAll", null, true);

            return tempDS;
        }
    }
}
