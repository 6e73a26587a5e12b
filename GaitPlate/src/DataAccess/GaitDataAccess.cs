/*
 * Reads and writes gait scan records, their images and their report rows in SQL Server, built on
 * the DataAccess helpers. Inserts and updates go through ExecSPNonQueryWithParameters, so null,
 * zero and blank values are dropped before they are sent. Deletes use the parameterised
 * ExecuteNonQuery, which reuses the base class's shared command. Every read builds its own command
 * and connection, opens the connection, reads with a SqlDataReader, and closes the reader and then
 * the connection in finally. A null scan id passed to a read or a delete is sent as an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using GaitPlate.Model;

namespace GaitPlate.DataAccess
{
    public class GaitDataAccess : DataAccess
    {
        /// <summary>
        /// Set once by the constructor and exposed only through IsServer; no method in this class
        /// branches on it.
        /// </summary>
        private readonly bool _isServer;

        public GaitDataAccess(string connectionString, bool isServer) : base(connectionString)
        {
            _isServer = isServer;
        }

        public bool IsServer
        {
            get { return _isServer; }
        }

        /// <summary>
        /// Joins the gait scan view to Scan on ScanId and maps the first matching row to a
        /// GaitScanEntity. Returns null when no row matches.
        /// </summary>
        public GaitScanEntity GetScan(string scanId)
        {
            SqlDataReader dreader = null;
            var sb = new StringBuilder();
            sb.Append("SELECT gsv.DoctorId, gsv.PatientId, ");
            sb.Append("gsv.[Left], gsv.[Right], gsv.Static, ");
            sb.Append("gsv.LeftScannedData, gsv.RightScannedData, gsv.StaticScannedData, ");
            sb.Append("gsv.LeftPain, gsv.RightPain, gsv.LeftCallus, gsv.RightCallus, ");
            sb.Append("gsv.LeftProtocolId, gsv.RightProtocolId, gsv.StaticProtocolId, s.ScanTypeId ");
            sb.Append("FROM [dbo].[vwGaitScan] gsv INNER JOIN [dbo].[Scan] s ON gsv.ScanId = s.ScanId ");
            sb.Append("WHERE gsv.ScanId = @ScanId");

            var cm = CreateQuery(sb.ToString());
            // A null scanId is sent as an empty string, which matches no scan unless one has an
            // empty id.
            cm.Parameters.Add(new SqlParameter("@ScanId", SqlDbType.NVarChar) {Value = (object)scanId ?? string.Empty});

            try
            {
                cm.Connection.Open();
                dreader = cm.ExecuteReader();
                if (dreader.Read())
                {
                    // Text columns that hold DBNull become empty strings through ToString.
                    // Protocol ids that hold DBNull default to 1 for left and right and to 0 for
                    // static, so a row whose three protocol ids are all null reads as 1, 1, 0.
                    var scan = new GaitScanEntity
                    {
                        ScanId = scanId,
                        ScanTypeId = Convert.ToInt32(dreader["ScanTypeId"]),
                        DoctorId = dreader["DoctorId"].ToString(),
                        PatientId = dreader["PatientId"].ToString(),
                        LeftScanId = dreader["Left"].ToString(),
                        RightScanId = dreader["Right"].ToString(),
                        StaticScanId = dreader["Static"].ToString(),
                        LeftScannedData = dreader["LeftScannedData"].ToString(),
                        RightScannedData = dreader["RightScannedData"].ToString(),
                        StaticScannedData = dreader["StaticScannedData"].ToString(),
                        LeftPain = dreader["LeftPain"].ToString(),
                        RightPain = dreader["RightPain"].ToString(),
                        LeftCallus = dreader["LeftCallus"].ToString(),
                        RightCallus = dreader["RightCallus"].ToString(),
                        LeftProtocolId = dreader["LeftProtocolId"] != DBNull.Value ? Convert.ToInt32(dreader["LeftProtocolId"]) : 1,
                        RightProtocolId = dreader["RightProtocolId"] != DBNull.Value ? Convert.ToInt32(dreader["RightProtocolId"]) : 1,
                        StaticProtocolId = dreader["StaticProtocolId"] != DBNull.Value ? Convert.ToInt32(dreader["StaticProtocolId"]) : 0
                    };
                    return scan;
                }
                return null;
            }
            catch (SqlException exs)
            {
                // Both handlers throw a plain Exception that carries only the message, so callers
                // cannot catch a SqlException from this method.
                throw new Exception(exs.Message);
            }
            catch (Exception exn)
            {
                throw new Exception(exn.Message);
            }
            finally
            {
                // This runs on both return paths and on throws. The reader is closed before its
                // connection.
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                cm.Connection.Close();
            }
        }

        /// <summary>
        /// Sends a parameter only if its id is not blank. Failures in
        /// ExecSPNonQueryWithParameters are passed on to the caller.
        /// </summary>
        public void UpdateProcessedScans(GaitScanEntity scan)
        {
            // A null scan throws a NullReferenceException while this list is built, before any
            // database work.
            var paraList = new[]
                               {
                                   new SqlParameter("@Left", SqlDbType.NVarChar, 50) {Value = scan.LeftScanId},
                                   new SqlParameter("@Right", SqlDbType.NVarChar, 50) {Value = scan.RightScanId},
                                   new SqlParameter("@Static", SqlDbType.NVarChar, 50) {Value = scan.StaticScanId}
                               };
            // If all three ids are blank, the procedure is called with no parameters at all.
            ExecSPNonQueryWithParameters("spGaitScanUnpreocessedUpdateOne", paraList);
        }

        /// <summary>
        /// The procedure name is sent as a text batch, which SQL Server runs as a call to that
        /// procedure. Each returned row adds its ScanId as a string, and the result is an empty
        /// list when no rows come back.
        /// </summary>
        public IEnumerable<string> GetUnprocessedScanIds()
        {
            var cmd = new SqlCommand();
            CreateQuery(cmd, "spGaitScanUnprocessedSelectAllIds");

            SqlDataReader dreader = null;
            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                var ids = new List<string>();
                while (dreader.Read())
                {
                    ids.Add(dreader["ScanId"].ToString());
                }
                return ids;
            }
            finally
            {
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                cmd.Connection.Close();
            }
        }

        public void RemoveScanImages(string scanId)
        {
            // The shared command gets a new connection for this call, and the affected row count
            // is discarded.
            ExecuteNonQuery("DELETE FROM ScanImage WHERE ScanId=@ScanId",
                new SqlParameter("@ScanId", SqlDbType.NVarChar) {Value = (object)scanId ?? string.Empty});
        }

        public void RemoveGaitScanImages(string scanId)
        {
            // Works the same way as RemoveScanImages, but on GaitScanImage.
            ExecuteNonQuery("DELETE FROM GaitScanImage WHERE ScanId=@ScanId",
                new SqlParameter("@ScanId", SqlDbType.NVarChar) {Value = (object)scanId ?? string.Empty});
        }

        /// <summary>
        /// Returns the procedure's row count; a failure is thrown. A null image is a reference type and
        /// is still added, with a null value. The procedure's handling of that is not shown here.
        /// </summary>
        public int SaveScanImages(GaitScanImageSet images)
        {
            // The list holds ScanId plus 19 images, and IsNotAbsence drops any null entry while
            // sending any byte array, even an empty one. For example, if only LeftImage is null,
            // the procedure receives the other 19 parameters. A blank ScanId is dropped as well.
            var paraList = new[]
                              {
                                  new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) {Value = images.ScanId},
                                  new SqlParameter("@LeftImage", SqlDbType.Image) {Value = images.LeftImage},
                                  new SqlParameter("@RightImage", SqlDbType.Image) {Value = images.RightImage},
                                  new SqlParameter("@LeftImageWGL", SqlDbType.Image) {Value = images.LeftImageWGL},
                                  new SqlParameter("@RightImageWGL", SqlDbType.Image) {Value = images.RightImageWGL},
                                  new SqlParameter("@LeftImageWPC", SqlDbType.Image) {Value = images.LeftImageWPC},
                                  new SqlParameter("@RightImageWPC", SqlDbType.Image) {Value = images.RightImageWPC},
                                  new SqlParameter("@LeftZoneImage", SqlDbType.Image) {Value = images.LeftZoneImage},
                                  new SqlParameter("@RightZoneImage", SqlDbType.Image) {Value = images.RightZoneImage},
                                  new SqlParameter("@LeftChartImage", SqlDbType.Image) { Value = images.LeftChartImage },
                                  new SqlParameter("@RightChartImage", SqlDbType.Image) { Value = images.RightChartImage },
                                  new SqlParameter("@LeftActualImage", SqlDbType.Image) { Value = images.LeftActualImage },
                                  new SqlParameter("@RightActualImage", SqlDbType.Image) { Value = images.RightActualImage },
                                  new SqlParameter("@LeftActualImageWPC", SqlDbType.Image) { Value = images.LeftActualImageWPC },
                                  new SqlParameter("@RightActualImageWPC", SqlDbType.Image) { Value = images.RightActualImageWPC },
                                  new SqlParameter("@StaticImage", SqlDbType.Image) { Value = images.StaticImage },
                                  new SqlParameter("@RightImageWGA", SqlDbType.Image) { Value = images.RightImageWGA },
                                  new SqlParameter("@LeftImageWGA", SqlDbType.Image) { Value = images.LeftImageWGA },
                                  new SqlParameter("@RightImageAll", SqlDbType.Image) {Value = images.RightImageAll},
                                  new SqlParameter("@LeftImageAll", SqlDbType.Image) {Value = images.LeftImageAll}
                              };
            // Returns whatever row count the procedure reports.
            return ExecSPNonQueryWithParameters("spScanImageInsertOne", paraList);
        }

        /// <summary>
        /// Same as SaveScanImages but without the chart and actual images.
        /// </summary>
        public int SaveGaitScanImages(GaitScanImageSet images)
        {
            // The list has 14 entries; the same IsNotAbsence filter drops null images and a blank
            // ScanId.
            var paraList = new[]
                               {
                                   new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) {Value = images.ScanId},
                                   new SqlParameter("@LeftImage", SqlDbType.Image) {Value = images.LeftImage},
                                   new SqlParameter("@RightImage", SqlDbType.Image) {Value = images.RightImage},
                                   new SqlParameter("@LeftImageWGL", SqlDbType.Image) {Value = images.LeftImageWGL},
                                   new SqlParameter("@RightImageWGL", SqlDbType.Image) {Value = images.RightImageWGL},
                                   new SqlParameter("@LeftImageWPC", SqlDbType.Image) {Value = images.LeftImageWPC},
                                   new SqlParameter("@RightImageWPC", SqlDbType.Image) {Value = images.RightImageWPC},
                                   new SqlParameter("@LeftZoneImage", SqlDbType.Image) {Value = images.LeftZoneImage},
                                   new SqlParameter("@RightZoneImage", SqlDbType.Image) {Value = images.RightZoneImage},
                                   new SqlParameter("@StaticImage", SqlDbType.Image) { Value = images.StaticImage },
                                   new SqlParameter("@RightImageWGA", SqlDbType.Image) { Value = images.RightImageWGA },
                                   new SqlParameter("@LeftImageWGA", SqlDbType.Image) { Value = images.LeftImageWGA },
                                   new SqlParameter("@RightImageAll", SqlDbType.Image) {Value = images.RightImageAll},
                                   new SqlParameter("@LeftImageAll", SqlDbType.Image) {Value = images.LeftImageAll}
                               };
            return ExecSPNonQueryWithParameters("spGaitScanImageInsertOne", paraList);
        }

        public void RemoveGaitReport(string scanId)
        {
            // Works the same way as RemoveScanImages, but on GaitReport.
            ExecuteNonQuery("DELETE FROM GaitReport WHERE ScanId=@ScanId",
                new SqlParameter("@ScanId", SqlDbType.NVarChar) {Value = (object)scanId ?? string.Empty});
        }

        /// <summary>
        /// Inserts one row at a time with no transaction. A failing row throws and ends the loop,
        /// which can leave a partial report. Zero CategoryId or ZoneId values and blank
        /// strings are not sent.
        /// </summary>
        public void SaveGaitReport(IEnumerable<GaitReport> reportData)
        {
            // Rows are sent in enumeration order, and a null reportData throws at the first step.
            // Each row opens and closes the shared connection once, so n rows mean n round trips.
            foreach (var report in reportData)
            {
                // Direction and the color fields are passed as one-character values, so a '\0'
                // char or a blank string in any of them is dropped, just as a zero id is.
                var paraList = new[]
                                   {
                                       new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) {Value = report.ScanId},
                                       new SqlParameter("@Direction", SqlDbType.Char, 1) {Value = report.Direction},
                                       new SqlParameter("@CategoryId", SqlDbType.Int) {Value = report.CategoryId},
                                       new SqlParameter("@ZoneId", SqlDbType.Int) {Value = report.ZoneId},
                                       new SqlParameter("@StartTime", SqlDbType.NVarChar, 10) {Value = report.StartTime},
                                       new SqlParameter("@EndTime", SqlDbType.NVarChar, 10) {Value = report.EndTime},
                                       new SqlParameter("@TotalTime", SqlDbType.NVarChar, 10)
                                           {Value = report.TotalTime},
                                       new SqlParameter("@PeakTime", SqlDbType.NVarChar, 10) {Value = report.PeakTime},
                                       new SqlParameter("@Impulse", SqlDbType.NVarChar, 10) {Value = report.Impulse},
                                       new SqlParameter("@StartTimeColor", SqlDbType.Char, 1)
                                           {Value = report.StartTimeColor},
                                       new SqlParameter("@EndTimeColor", SqlDbType.Char, 1)
                                           {Value = report.EndTimeColor},
                                       new SqlParameter("@TotalTimeColor", SqlDbType.Char, 1)
                                           {Value = report.TotalTimeColor},
                                       new SqlParameter("@PeakTimeColor", SqlDbType.Char, 1)
                                           {Value = report.PeakTimeColor},
                                       new SqlParameter("@ImpulseColor", SqlDbType.Char, 1)
                                           {Value = report.ImpulseColor}
                                   };
                // The row count returned for each insert is discarded.
                ExecSPNonQueryWithParameters("spGaitReportInsertOne", paraList);
            }
        }

        /// <summary>
        /// Returns at most 100 ids. With no ORDER BY, the server decides which rows and in what
        /// order.
        /// </summary>
        public IEnumerable<string> GetTestScans()
        {
            var cmd = new SqlCommand();
            CreateQuery(cmd, "SELECT TOP 100 ScanId FROM Scan");

            SqlDataReader dreader = null;
            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                var ids = new List<string>();
                while (dreader.Read())
                {
                    ids.Add(dreader["ScanId"].ToString());
                }
                return ids;
            }
            finally
            {
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Returns the ScanId of the first matching order, or an empty string when no order
        /// matches. A DBNull ScanId also gives an empty string through ToString.
        /// </summary>
        public string GetScanIdForOrder(string orderId)
        {
            var cmd = new SqlCommand();
            CreateQuery(cmd, "SELECT ScanId FROM [Order] WHERE OrderNumber=@OrderNumber");
            cmd.Parameters.Add(new SqlParameter("@OrderNumber", SqlDbType.NVarChar) {Value = (object)orderId ?? string.Empty});

            SqlDataReader dreader = null;
            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                return dreader.Read() ? dreader["ScanId"].ToString() : string.Empty;
            }
            finally
            {
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                cmd.Connection.Close();
            }
        }

        public string GetScanIdForReview(string reviewCommentId)
        {
            var cmd = new SqlCommand();
            // Runs spCheckScanId as a text batch, with the review comment id bound as a parameter
            // rather than written into the text.
            CreateQuery(cmd, "exec spCheckScanId @ReviewCommentId");
            cmd.Parameters.Add(new SqlParameter("@ReviewCommentId", SqlDbType.NVarChar) {Value = (object)reviewCommentId ?? string.Empty});

            SqlDataReader dreader = null;
            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                // Reads only the first row, and returns an empty string when there is none.
                return dreader.Read() ? dreader["ScanId"].ToString() : string.Empty;
            }
            finally
            {
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// BETWEEN includes both ends, so a scan created exactly at to is returned. When from is
        /// later than to, no rows match.
        /// </summary>
        public IEnumerable<string> GetTestScans(DateTime from, DateTime to)
        {
            var cmd = new SqlCommand();
            CreateQuery(cmd, "SELECT ScanId FROM Scan WHERE CreatedDate BETWEEN @From AND @To");
            cmd.Parameters.Add(new SqlParameter("@From", SqlDbType.DateTime) {Value = from});
            cmd.Parameters.Add(new SqlParameter("@To", SqlDbType.DateTime) {Value = to});

            SqlDataReader dreader = null;
            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                var ids = new List<string>();
                while (dreader.Read())
                {
                    ids.Add(dreader["ScanId"].ToString());
                }
                return ids;
            }
            finally
            {
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                cmd.Connection.Close();
            }
        }

        public IList<Tuple<string, string, Byte[]>> GetScanImages(string scanId, string tableName, string [] fieldNames)
        {
            var cmd = new SqlCommand();
            var selectFields = string.Join(",", fieldNames); 
            // The field and table names are written straight into the SQL text, so they must be
            // valid column and table identifiers; only scanId is a parameter. For example, the
            // fields LeftImage and RightImage with the table ScanImage give SELECT
            // LeftImage,RightImage FROM ScanImage WHERE ScanId=@ScanId.
            var cmdText = string.Format("SELECT {0} FROM {1} WHERE ScanId=@ScanId", selectFields, tableName);
            CreateQuery(cmd, cmdText);
            cmd.Parameters.Add(new SqlParameter("@ScanId", SqlDbType.NVarChar) {Value = (object)scanId ?? string.Empty});

            SqlDataReader dreader = null;
            try
            {
                cmd.Connection.Open();
                dreader = cmd.ExecuteReader();
                var images = new List<Tuple<string, string, Byte[]>>();
                // Each row adds one tuple per field, in fieldNames order, so two fields over one
                // row give two tuples. A value that is not a byte array, such as DBNull, becomes
                // null through as.
                while (dreader.Read())
                {
                    // An exception while reading a row's fields is caught here, and the loop moves
                    // on to the next row.
                    try
                    {
                        images.AddRange(
                            fieldNames.Select(fieldName => new Tuple<string, string, Byte[]>(scanId, fieldName, dreader[fieldName] as Byte[])));
                    }
                    catch
                    {

                    }
                }
                // Every tuple carries the scanId passed in, not a value read back from the row.
                return images;
            }
            finally
            {
                if (dreader != null && !dreader.IsClosed)
                {
                    dreader.Close();
                }
                cmd.Connection.Close();
            }
        }
    }
}
