/*
 * GaitReportDAC binds the values inherited from GaitReportInfo to typed SqlParameters and runs the
 * matching stored procedure through HelperDAC. Inserts send all fields except Id. Deletes identify
 * a row by ScanId, Direction, CategoryId and ZoneId together. The single select filters by ScanId
 * only. Instances are built per operation by GaitReport from a copy of its values, so each call
 * sees the caller's state at that moment.
 */
using System;
using System.Data.SqlClient;
using GSImportController.DataAccess;
using System.Data;

namespace GSImportController.Model
{
    public class GaitReportDAC:GaitReportInfo
    {
        public GaitReportDAC()
        {
        }

        /// <summary>
        /// The base constructor copies every public property from info by reflection; this class
        /// declares none of its own, so any GaitReportInfo works as input.
        /// </summary>
        public GaitReportDAC(GaitReportInfo info)
            : base(info)
        {
        }

        public int InsertOne()
        {
            // Fourteen parameters, one for each field except Id; each index below must be filled
            // before the call, since the array is passed as a whole.
            SqlParameter[] paramList = new SqlParameter[14];

            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar,50);
            paramList[0].Value = ScanId;

            // Direction and the five colour fields are declared as single-character values.
            paramList[1] = new SqlParameter("@Direction", SqlDbType.Char,1);
            paramList[1].Value = Direction;

            paramList[2] = new SqlParameter("@CategoryId", SqlDbType.Int);
            paramList[2].Value = CategoryId;

            paramList[3] = new SqlParameter("@ZoneId", SqlDbType.Int);
            paramList[3].Value = ZoneId;

            // The four time values and Impulse are sent as strings of up to 10 characters, not as
            // numeric types.
            paramList[4] = new SqlParameter("@StartTime", SqlDbType.NVarChar,10);
            paramList[4].Value = StartTime;

            paramList[5] = new SqlParameter("@EndTime", SqlDbType.NVarChar,10);
            paramList[5].Value = EndTime;

            paramList[6] = new SqlParameter("@TotalTime", SqlDbType.NVarChar,10);
            paramList[6].Value = TotalTime;

            paramList[7] = new SqlParameter("@PeakTime", SqlDbType.NVarChar,10);
            paramList[7].Value = PeakTime;

            paramList[8] = new SqlParameter("@Impulse", SqlDbType.NVarChar,10);
            paramList[8].Value = Impulse;

            paramList[9] = new SqlParameter("@StartTimeColor", SqlDbType.Char,1);
            paramList[9].Value = StartTimeColor;

            paramList[10] = new SqlParameter("@EndTimeColor", SqlDbType.Char,1);
            paramList[10].Value = EndTimeColor;

            paramList[11] = new SqlParameter("@TotalTimeColor", SqlDbType.Char,1);
            paramList[11].Value = TotalTimeColor;

            paramList[12] = new SqlParameter("@PeakTimeColor", SqlDbType.Char,1);
            paramList[12].Value = PeakTimeColor;

            paramList[13] = new SqlParameter("@ImpulseColor", SqlDbType.Char,1);
            paramList[13].Value = ImpulseColor;

            // The int returned here is what GaitReport.Add compares against zero.
            return HelperDAC.ExecSPNonQueryWithParameters("spGaitReportInsertOne", paramList);
        }

        /// <summary>
        /// Runs no SQL and always reports zero affected rows.
        /// </summary>
        public int UpdateOne()
        {
            return 0;
        }

        public int DeleteOne()
        {
            // These four values together select the row to remove, matching the identifying fields
            // sent on insert.
            SqlParameter[] paramList = new SqlParameter[4];

            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar,50);
            paramList[0].Value = ScanId;

            paramList[1] = new SqlParameter("@Direction", SqlDbType.Char,1);
            paramList[1].Value = Direction;

            paramList[2] = new SqlParameter("@CategoryId", SqlDbType.Int);
            paramList[2].Value = CategoryId;

            paramList[3] = new SqlParameter("@ZoneId", SqlDbType.Int);
            paramList[3].Value = ZoneId;

            return HelperDAC.ExecSPNonQueryWithParameters("spGaitReportDeleteOne", paramList);
        }

        public DataSet SelectAll()
        {
            // The null parameter list means the procedure is called with no arguments.
            return HelperDAC.ExecSPWithParameters("spGaitReportSelectAll", null);
        }

        public DataSet SelectOne()
        {
            SqlParameter[] paramList = new SqlParameter[1];

            paramList[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50);
            paramList[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spGaitReportSelectOne", paramList);
        }
    }
}
