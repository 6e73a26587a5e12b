/*
 * Saves, deletes and loads legacy order records in a Firebird database through stored procedures,
 * keeping the order's values in the inherited OrderLegacyInfo properties. Each method reads its
 * inputs from those properties. InsertOne sends most fields, DeleteOne and SelectOne key on
 * OrderId, and the two list queries key on DoctorId or PatientId. SelectOne is the only method
 * that writes values back, filling the properties from the first returned row with its own reader
 * and connection handling. The other methods hand a parameter array to HelperDAC and return its
 * result. Callers must set the key property before calling the method that uses it.
 */
using welvario.logger;
using FirebirdSql.Data.FirebirdClient;
using Model;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    /// <summary>
    /// Adds data access to the order model by inheritance, so one object carries both the values
    /// and the calls that move them. Every read and write goes through base properties; the reader
    /// below is the only state of its own.
    /// </summary>
    public class OrderLegacyDAC : OrderLegacyInfo
    {
        #region Variables
        /// <summary>
        /// Reader for SelectOne, kept at class level so the finally block can reach it. Only
        /// SelectOne assigns it, and it is closed there before that method returns or throws.
        /// </summary>
        FbDataReader dreader;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every property at its default, so the caller must set OrderId, DoctorId or
        /// PatientId before calling a method keyed on it.
        /// </summary>
        public OrderLegacyDAC()
        {
        }

        /// <summary>
        /// Hands an existing OrderLegacyInfo to the base constructor so the calls below can run
        /// against its values, for example inserting an order built elsewhere.
        /// </summary>
        public OrderLegacyDAC(OrderLegacyInfo info)
            : base(info)
        {
        }
        #endregion

        #region MyFunctions
        /// <summary>
        /// Inserts a new order and returns whatever HelperDAC.ExecSPNonQueryWithParameters reports
        /// for spOrderLegacyInsertOne. The order id is generated here rather than taken from
        /// OrderId, and it is not written back. DeleteOne or SelectOne on this same object will
        /// therefore still use whatever OrderId held before.
        /// </summary>
        public int InsertOne()
        {
            // The declared length must equal the initializer count or the code will not compile,
            // so adding or removing a parameter means changing 62 as well. Priority, the two
            // status flags, DeletionCode and HeelsPurBiLat go as SmallInt, Notes as Text and
            // CreatedDate as TimeStamp, taken from the property rather than the clock. The rest go
            // as Integer or VarChar(50).
            FbParameter[] prms = new FbParameter[62]
            {
                new FbParameter("@ORDERID", FbDbType.VarChar, 50) { Value = Guid.NewGuid().ToString() },
                new FbParameter("@PATIENTID", FbDbType.VarChar, 50) { Value = base.PatientId },
                new FbParameter("@DOCTORID", FbDbType.VarChar, 50) { Value = base.DoctorId }, 
                new FbParameter("@PRODUCTID", FbDbType.Integer) { Value = base.ProductId }, 
                new FbParameter("@THICKID", FbDbType.Integer) { Value = base.ThickId }, 
                new FbParameter("@PRIORITY", FbDbType.SmallInt) { Value = base.Priority },
                new FbParameter("@ISORDERSENT", FbDbType.SmallInt) { Value = base.IsOrderSent },
                new FbParameter("@ISORDERPROCESSED", FbDbType.SmallInt) { Value = base.IsOrderProcessed }, 
                new FbParameter("@DELETIONCODE", FbDbType.SmallInt) { Value = base.DeletionCode }, 
                new FbParameter("@HEELSPURBILAT", FbDbType.SmallInt) { Value = base.HeelsPurBiLat }, 
                new FbParameter("@METPADBILAT", FbDbType.Integer) { Value = base.MetPadBiLat }, 
                new FbParameter("@ARCHFILLBILAT", FbDbType.Integer) { Value = base.ArchFillBiLat }, 
                new FbParameter("@VECTORCUTLEFT", FbDbType.Integer) { Value = base.VectorCutLeft }, 
                new FbParameter("@VectorCutRight", FbDbType.Integer) { Value = base.VectorCutRight }, 
                new FbParameter("@ExtrinsicPostLeft", FbDbType.VarChar, 50) { Value = base.ExtrinsicPostLeft }, 
                new FbParameter("@ExtrinsicPostRight", FbDbType.VarChar, 50) { Value = base.ExtrinsicPostRight }, 
                new FbParameter("@HeelLiftLeft", FbDbType.Integer) { Value = base.HeelLiftLeft }, 
                new FbParameter("@HeelLiftRight", FbDbType.Integer) { Value = base.HeelLiftRight }, 
                new FbParameter("@NonPatientOrder", FbDbType.Integer) { Value = base.NonPatientOrder }, 
                new FbParameter("@CreatedDate", FbDbType.TimeStamp) { Value = base.CreatedDate }, 
                new FbParameter("@FullHeelCushionBiLat", FbDbType.Integer) { Value = base.FullHeelCushionBiLat }, 
                new FbParameter("@FoamToFollow", FbDbType.Integer) { Value = base.FoamToFollow }, 
                new FbParameter("@GenuineLeather", FbDbType.Integer) { Value = base.GenuineLeather }, 
                new FbParameter("@AdditionalToPcov", FbDbType.Integer) { Value = base.AdditionalToPcov }, 
                new FbParameter("@SandalWithoutOrthoticFootBed", FbDbType.Integer) { Value = base.SandalWithoutOrthoticFootBed }, 
                new FbParameter("@ShoeWithoutOrthoticFootBed", FbDbType.Integer) { Value = base.ShoeWithoutOrthoticFootBed }, 
                new FbParameter("@Notes", FbDbType.Text) { Value = base.Notes }, 
                new FbParameter("@MultipleOrdersForSameNeutralCast", FbDbType.Integer) { Value = base.MultipleOrdersForSameNeutralCast }, 
                new FbParameter("@NumberOfOrdersForSameNeutralCast", FbDbType.VarChar, 50) { Value = base.NumberOfOrdersForSameNeutralCast }, 
                new FbParameter("@HoleInHeelLeft", FbDbType.Integer) { Value = base.HoleInHeelLeft }, 
                new FbParameter("@HoleInHeelRight", FbDbType.Integer) { Value = base.HoleInHeelRight }, 
                new FbParameter("@MortonsExtensionLeft", FbDbType.Integer) { Value = base.MortonsExtensionLeft }, 
                new FbParameter("@MortonsExtensionRight", FbDbType.Integer) { Value = base.MortonsExtensionRight }, 
                new FbParameter("@ReverseMortonsExtensionLeft", FbDbType.Integer) { Value = base.ReverseMortonsExtensionLeft }, 
                new FbParameter("@ReverseMortonsExtensionRight", FbDbType.Integer) { Value = base.ReverseMortonsExtensionRight }, 
                new FbParameter("@Counter", FbDbType.Integer) { Value = base.Counter }, 
                new FbParameter("@VinylSandwich", FbDbType.Integer) { Value = base.VinylSandwich }, 
                new FbParameter("@ThreeDimImageFilesAttached", FbDbType.Integer) { Value = base.ThreeDimImageFilesAttached }, 
                new FbParameter("@MetPadLowProfile", FbDbType.Integer) { Value = base.MetPadLowProfile }, 
                new FbParameter("@MetPadDistalPlacement", FbDbType.Integer) { Value = base.MetPadDistalPlacement }, 
                new FbParameter("@MetPadLeft", FbDbType.VarChar, 50) { Value = base.MetPadLeft }, 
                new FbParameter("@MetPadRight", FbDbType.VarChar, 50) { Value = base.MetPadRight }, 
                new FbParameter("@NeuromaPadsLeft", FbDbType.VarChar, 50) { Value = base.NeuromaPadsLeft }, 
                new FbParameter("@NeuromaPadsRight", FbDbType.VarChar, 50) { Value = base.NeuromaPadsRight }, 
                new FbParameter("@ForefootPadtoSulcusLeft", FbDbType.Integer) { Value = base.ForefootPadtoSulcusLeft }, 
                new FbParameter("@ForefootPadtoSulcusRight", FbDbType.Integer) { Value = base.ForefootPadtoSulcusRight }, 
                new FbParameter("@HardMedFlangeLeft", FbDbType.Integer) { Value = base.HardMedFlangeLeft }, 
                new FbParameter("@HardMedFlangeRight", FbDbType.Integer) { Value = base.HardMedFlangeRight }, 
                new FbParameter("@HardLateralFlangeLeft", FbDbType.Integer) { Value = base.HardLateralFlangeLeft }, 
                new FbParameter("@HardLateralFlangeRight", FbDbType.Integer) { Value = base.HardLateralFlangeRight }, 
                new FbParameter("@MedialSkiveLeft", FbDbType.VarChar, 50) { Value = base.MedialSkiveLeft }, 
                new FbParameter("@MedialSkiveRight", FbDbType.VarChar, 50) { Value = base.MedialSkiveRight }, 
                new FbParameter("@LateralSkiveLeft", FbDbType.VarChar, 50) { Value = base.LateralSkiveLeft }, 
                new FbParameter("@LateralSkiveRight", FbDbType.VarChar, 50) { Value = base.LateralSkiveRight }, 
                new FbParameter("@HoleInHeelFoamDiskLeft", FbDbType.Integer) { Value = base.HoleInHeelFoamDiskLeft }, 
                new FbParameter("@HoleInHeelFoamDiskRight", FbDbType.Integer) { Value = base.HoleInHeelFoamDiskRight }, 
                new FbParameter("@DeepHeelCup", FbDbType.Integer) { Value = base.DeepHeelCup }, 
                new FbParameter("@FFExtrinsicPostLeft", FbDbType.VarChar, 50) { Value = base.FFExtrinsicPostLeft }, 
                new FbParameter("@FFExtrinsicPostRight", FbDbType.VarChar, 50) { Value = base.FFExtrinsicPostRight }, 
                new FbParameter("@FFExtrinsicPost34Length", FbDbType.Integer) { Value = base.FFExtrinsicPost34Length }, 
                new FbParameter("@FFExtrinsicPostSulcusLength", FbDbType.Integer) { Value = base.FFExtrinsicPostSulcusLength }, 
                new FbParameter("@ExtraTopcoverFoamPad", FbDbType.VarChar, 50) { Value = base.ExtraTopcoverFoamPad } }; 
            // Nothing here catches or logs, so any exception HelperDAC lets through reaches the
            // caller directly, unlike SelectOne, which logs and rethrows.
            return HelperDAC.ExecSPNonQueryWithParameters("spOrderLegacyInsertOne", prms, true);
        }

        /// <summary>
        /// Deletes by OrderId, which must be set beforehand. An empty or unmatched id is passed
        /// through as it is, and the result is whatever HelperDAC returns.
        /// </summary>
        public int DeleteOne()
        {
            FbParameter[] prms = new FbParameter[1]
              {
                  new FbParameter("@OrderIdd", FbDbType.VarChar,50){ Value = base.OrderId}
              };
            return HelperDAC.ExecSPNonQueryWithParameters("spOrderLegacyDeleteOne", prms, true);
        }

        public bool SelectOne()
        {
            FbCommand dcmd = new FbCommand();
            // HelperDAC.CreateCommand sets up the command for the stored procedure. The Open call
            // below dereferences dcmd.Connection, so it relies on that setup having attached a
            // connection.
            HelperDAC.CreateCommand(dcmd, "spOrderLegacySelectOne", true);
            // This line and the one above sit outside the try, so a failure in either reaches the
            // caller without being logged and without the finally block running.
            dcmd.Parameters.Add("@OrdrId", FbDbType.VarChar, 50).Value = base.OrderId;
            try
            {
                // Opened inside the try so the finally block closes the connection whatever
                // happens next, including both returns below.
                dcmd.Connection.Open();
                dreader = dcmd.ExecuteReader();
                // Only the first row is read, and any further rows are ignored. An empty result
                // skips every assignment, leaves the properties as they were and returns false.
                if (dreader.Read())
                {
                    // String columns are copied with ToString, so a NULL (DBNull) becomes an empty
                    // string rather than null. A column name missing from the result throws, which
                    // ends in the outer catch and aborts the load. Properties assigned before that
                    // point stay changed.
                    base.DoctorId = dreader["DoctorId"].ToString();
                    base.PatientId = dreader["PatientId"].ToString();

                    base.ExtraTopcoverFoamPad = dreader["ExtraTopcoverFoamPad"].ToString();
                    base.FFExtrinsicPostRight = dreader["FFExtrinsicPostRight"].ToString();
                    base.FFExtrinsicPostLeft = dreader["FFExtrinsicPostLeft"].ToString();
                    base.LateralSkiveRight = dreader["LateralSkiveRight"].ToString();
                    base.LateralSkiveLeft = dreader["LateralSkiveLeft"].ToString();
                    base.MedialSkiveRight = dreader["MedialSkiveRight"].ToString();
                    base.MedialSkiveLeft = dreader["MedialSkiveLeft"].ToString();
                    base.NeuromaPadsRight = dreader["NeuromaPadsRight"].ToString();
                    base.NeuromaPadsLeft = dreader["NeuromaPadsLeft"].ToString();
                    base.MetPadRight = dreader["MetPadRight"].ToString();
                    base.MetPadLeft = dreader["MetPadLeft"].ToString();

                    // These columns are read from the result but never written by InsertOne. Names
                    // such as Full Name contain a space and must match the result column exactly.
                    base.Product = dreader["Product"].ToString();
                    base.FullName = dreader["Full Name"].ToString();
                    base.Doctor = dreader["Doctor"].ToString();
                    base.ShoeSize = dreader["ShoeSize"].ToString();
                    base.Gender = dreader["Gender"].ToString();
                    base.Notes = dreader["Notes"].ToString();
                    base.ExtrinsicPostLeft = dreader["ExtrinsicPostLeft"].ToString();
                    base.ExtrinsicPostRight = dreader["ExtrinsicPostRight"].ToString();
                    base.NumberOfOrdersForSameNeutralCast = dreader["NumberOfOrdersForSameNeutralCast"].ToString();
                    // Each numeric column gets its own try so one bad value does not stop the
                    // rest. Any exception leaves that property at 0, whether from a NULL
                    // (converting DBNull throws InvalidCastException), an out-of-range value or a
                    // missing column. For example, a Priority of 70000 overflows Int16 and is
                    // stored as 0, while 3 is stored as 3.
                    try
                    {
                        base.Priority = Convert.ToInt16(dreader["Priority"]);
                    }
                    catch
                    {
                        base.Priority = 0;
                    }
                    try
                    {
                        base.IsOrderSent = Convert.ToInt16(dreader["IsOrderSent"]);
                    }
                    catch
                    {
                        base.IsOrderSent = 0;
                    }
                    try
                    {
                        base.IsOrderProcessed = Convert.ToInt16(dreader["IsOrderProcessed"]);
                    }
                    catch
                    {
                        base.IsOrderProcessed = 0;
                    }
                    try
                    {
                        base.DeletionCode = Convert.ToInt16(dreader["DeletionCode"]);
                    }
                    catch
                    {
                        base.DeletionCode = 0;
                    }
                    // From here on every column is converted with ToInt32, so values up to
                    // 2147483647 are kept. A text value "12" converts to 12, while "abc" throws
                    // FormatException and falls back to 0.
                    try
                    {
                        base.ProductId = Convert.ToInt32(dreader["ProductId"]);
                    }
                    catch
                    {
                        base.ProductId = 0;
                    }
                    try
                    {
                        base.ThickId = Convert.ToInt32(dreader["ThickId"]);
                    }
                    catch
                    {
                        base.ThickId = 0;
                    }
                    // HeelsPurBiLat is read as Int32 although InsertOne sends it as SmallInt, so
                    // any stored value fits without overflow.
                    try
                    {
                        base.HeelsPurBiLat = Convert.ToInt32(dreader["HeelsPurBiLat"]);
                    }
                    catch
                    {
                        base.HeelsPurBiLat = 0;
                    }
                    try
                    {
                        base.MetPadBiLat = Convert.ToInt32(dreader["MetPadBiLat"]);
                    }
                    catch
                    {
                        base.MetPadBiLat = 0;
                    }
                    try
                    {
                        base.ArchFillBiLat = Convert.ToInt32(dreader["ArchFillBiLat"]);
                    }
                    catch
                    {
                        base.ArchFillBiLat = 0;
                    }
                    try
                    {
                        base.VectorCutLeft = Convert.ToInt32(dreader["VectorCutLeft"]);
                    }
                    catch
                    {
                        base.VectorCutLeft = 0;
                    }
                    try
                    {
                        base.VectorCutRight = Convert.ToInt32(dreader["VectorCutRight"]);
                    }
                    catch
                    {
                        base.VectorCutRight = 0;
                    }
                    try
                    {
                        base.HeelLiftLeft = Convert.ToInt32(dreader["HeelLiftLeft"]);
                    }
                    catch
                    {
                        base.HeelLiftLeft = 0;
                    }
                    try
                    {
                        base.HeelLiftRight = Convert.ToInt32(dreader["HeelLiftRight"]);
                    }
                    catch
                    {
                        base.HeelLiftRight = 0;
                    }
                    try
                    {
                        base.NonPatientOrder = Convert.ToInt32(dreader["NonPatientOrder"]);
                    }
                    catch
                    {
                        base.NonPatientOrder = 0;
                    }
                    try
                    {
                        base.FullHeelCushionBiLat = Convert.ToInt32(dreader["FullHeelCushionBiLat"]);
                    }
                    catch
                    {
                        base.FullHeelCushionBiLat = 0;
                    }
                    try
                    {
                        base.FoamToFollow = Convert.ToInt32(dreader["FoamToFollow"]);
                    }
                    catch
                    {
                        base.FoamToFollow = 0;
                    }
                    try
                    {
                        base.GenuineLeather = Convert.ToInt32(dreader["GenuineLeather"]);
                    }
                    catch
                    {
                        base.GenuineLeather = 0;
                    }
                    try
                    {
                        base.AdditionalToPcov = Convert.ToInt32(dreader["AdditionalToPcov"]);
                    }
                    catch
                    {
                        base.AdditionalToPcov = 0;
                    }
                    try
                    {
                        base.SandalWithoutOrthoticFootBed = Convert.ToInt32(dreader["SandalWithoutOrthoticFootBed"]);
                    }
                    catch
                    {
                        base.SandalWithoutOrthoticFootBed = 0;
                    }
                    try
                    {
                        base.ShoeWithoutOrthoticFootBed = Convert.ToInt32(dreader["ShoeWithoutOrthoticFootBed"]);
                    }
                    catch
                    {
                        base.ShoeWithoutOrthoticFootBed = 0;
                    }
                    // This is the integer flag. The related NumberOfOrdersForSameNeutralCast was
                    // read above as text, so a NULL there yields an empty string rather than 0.
                    try
                    {
                        base.MultipleOrdersForSameNeutralCast = Convert.ToInt32(dreader["MultipleOrdersForSameNeutralCast"]);
                    }
                    catch
                    {
                        base.MultipleOrdersForSameNeutralCast = 0;
                    }
                    try
                    {
                        base.HoleInHeelLeft = Convert.ToInt32(dreader["HoleInHeelLeft"]);
                    }
                    catch
                    {
                        base.HoleInHeelLeft = 0;
                    }
                    try
                    {
                        base.HoleInHeelRight = Convert.ToInt32(dreader["HoleInHeelRight"]);
                    }
                    catch
                    {
                        base.HoleInHeelRight = 0;
                    }
                    try
                    {
                        base.MortonsExtensionLeft = Convert.ToInt32(dreader["MortonsExtensionLeft"]);
                    }
                    catch
                    {
                        base.MortonsExtensionLeft = 0;
                    }
                    try
                    {
                        base.MortonsExtensionRight = Convert.ToInt32(dreader["MortonsExtensionRight"]);
                    }
                    catch
                    {
                        base.MortonsExtensionRight = 0;
                    }
                    try
                    {
                        base.ReverseMortonsExtensionLeft = Convert.ToInt32(dreader["ReverseMortonsExtensionLeft"]);
                    }
                    catch
                    {
                        base.ReverseMortonsExtensionLeft = 0;
                    }
                    try
                    {
                        base.ReverseMortonsExtensionRight = Convert.ToInt32(dreader["ReverseMortonsExtensionRight"]);
                    }
                    catch
                    {
                        base.ReverseMortonsExtensionRight = 0;
                    }
                    try
                    {
                        base.Counter = Convert.ToInt32(dreader["Counter"]);
                    }
                    catch
                    {
                        base.Counter = 0;
                    }
                    try
                    {
                        base.VinylSandwich = Convert.ToInt32(dreader["VinylSandwich"]);
                    }
                    catch
                    {
                        base.VinylSandwich = 0;
                    }
                    try
                    {
                        base.ThreeDimImageFilesAttached = Convert.ToInt32(dreader["ThreeDimImageFilesAttached"]);
                    }
                    catch
                    {
                        base.ThreeDimImageFilesAttached = 0;
                    }
                    try
                    {
                        base.MetPadLowProfile = Convert.ToInt32(dreader["MetPadLowProfile"]);
                    }
                    catch
                    {
                        base.MetPadLowProfile = 0;
                    }
                    try
                    {
                        base.MetPadDistalPlacement = Convert.ToInt32(dreader["MetPadDistalPlacement"]);
                    }
                    catch
                    {
                        base.MetPadDistalPlacement = 0;
                    }
                    try
                    {
                        base.ForefootPadtoSulcusLeft = Convert.ToInt32(dreader["ForefootPadtoSulcusLeft"]);
                    }
                    catch
                    {
                        base.ForefootPadtoSulcusLeft = 0;
                    }
                    try
                    {
                        base.ForefootPadtoSulcusRight = Convert.ToInt32(dreader["ForefootPadtoSulcusRight"]);
                    }
                    catch
                    {
                        base.ForefootPadtoSulcusRight = 0;
                    }
                    try
                    {
                        base.HardMedFlangeLeft = Convert.ToInt32(dreader["HardMedFlangeLeft"]);
                    }
                    catch
                    {
                        base.HardMedFlangeLeft = 0;
                    }
                    try
                    {
                        base.HardMedFlangeRight = Convert.ToInt32(dreader["HardMedFlangeRight"]);
                    }
                    catch
                    {
                        base.HardMedFlangeRight = 0;
                    }
                    try
                    {
                        base.HardLateralFlangeLeft = Convert.ToInt32(dreader["HardLateralFlangeLeft"]);
                    }
                    catch
                    {
                        base.HardLateralFlangeLeft = 0;
                    }
                    try
                    {
                        base.HardLateralFlangeRight = Convert.ToInt32(dreader["HardLateralFlangeRight"]);
                    }
                    catch
                    {
                        base.HardLateralFlangeRight = 0;
                    }
                    try
                    {
                        base.HoleInHeelFoamDiskLeft = Convert.ToInt32(dreader["HoleInHeelFoamDiskLeft"]);
                    }
                    catch
                    {
                        base.HoleInHeelFoamDiskLeft = 0;
                    }
                    try
                    {
                        base.HoleInHeelFoamDiskRight = Convert.ToInt32(dreader["HoleInHeelFoamDiskRight"]);
                    }
                    catch
                    {
                        base.HoleInHeelFoamDiskRight = 0;
                    }
                    try
                    {
                        base.DeepHeelCup = Convert.ToInt32(dreader["DeepHeelCup"]);
                    }
                    catch
                    {
                        base.DeepHeelCup = 0;
                    }
                    // These two lengths pair with the FFExtrinsicPost strings read near the top.
                    // The strings turn a NULL into empty text, while these fall back to 0.
                    try
                    {
                        base.FFExtrinsicPost34Length = Convert.ToInt32(dreader["FFExtrinsicPost34Length"]);
                    }
                    catch
                    {
                        base.FFExtrinsicPost34Length = 0;
                    }
                    try
                    {
                        base.FFExtrinsicPostSulcusLength = Convert.ToInt32(dreader["FFExtrinsicPostSulcusLength"]);
                    }
                    catch
                    {
                        base.FFExtrinsicPostSulcusLength = 0;
                    }
                    // Unlike the numbers, the date has no fallback. A NULL or unconvertible
                    // Created On throws, and the outer catch turns that into a failed load rather
                    // than a default date. The value is read from Created On, while InsertOne
                    // writes it as CreatedDate.
                    base.CreatedDate = Convert.ToDateTime(dreader["Created On"]);

                    // Returning from inside the try still runs the finally block, so the reader
                    // and connection are closed before the caller sees true.
                    return true;
                }
                else
                { return false; }
            }
            catch (SqlException ex)
            {
                // Both handlers log the original exception first, then throw a new plain Exception
                // carrying only its message. Callers see the text but not the original type, inner
                // exception or stack.
                LoggerAsync.Current.LogError(ex);
                throw new Exception(ex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure takes this path, such as the date conversion or a missing
                // string column, with the same log-and-rethrow handling.
                LoggerAsync.Current.LogError(ex);
                throw new Exception(ex.Message);
            }
            finally
            {
                // The reader is closed before the connection. The null check covers a failure
                // before ExecuteReader on a first call, when dreader has never been assigned.
                if ((dreader != null) && (!dreader.IsClosed))
                {
                    dreader.Close();
                }
                // Runs on success, on false and on error alike, so each Open reached inside the
                // try is paired with a Close here.
                dcmd.Connection.Close();
            }
        }

        /// <summary>
        /// Returns the DataSet HelperDAC builds from spOrderLegacySelectAll for the DoctorId set on
        /// this object. Unlike SelectOne, nothing is copied into the properties, and error handling
        /// is left to HelperDAC.
        /// </summary>
        public DataSet SelectAll()
        {
            FbParameter[] prms = new FbParameter[1]
            {
                new FbParameter("@DocId", FbDbType.VarChar,50){ Value = base.DoctorId}
            };
            return HelperDAC.ExecSPWithParameters("spOrderLegacySelectAll", prms, true);
        }

        public DataSet SelectAllByPatient()
        {
            FbParameter[] prms = new FbParameter[1]
            {
                new FbParameter("@PatId", FbDbType.VarChar,50){ Value = base.PatientId}
            };
            return HelperDAC.ExecSPWithParameters("spOrderLegacySelectAllByPatientId", prms, true);
        }
        #endregion
    }
}
