/*
 * Stores and reads gait report rows through Firebird stored procedures, taking values from the
 * inherited GaitReportInfo properties. Each method fills an FbParameter array, or passes null, and
 * hands execution to HelperDAC, returning its int result or DataSet. Rows are written under a
 * fresh GUID but removed by the ScanId, Direction, CategoryId and ZoneId values that InsertOne
 * also writes.
 */
using FirebirdSql.Data.FirebirdClient;
using Model;
using System;
using System.Data;

namespace DataAccess
{
    public class GaitReportDAC : GaitReportInfo
    {
        public GaitReportDAC() { }
        public GaitReportDAC(GaitReportInfo info) : base(info) { }

        /// <summary>
        /// Inserts one gait report entry and returns HelperDAC's int result; the generated key is
        /// neither returned nor stored.
        /// </summary>
        public int InsertOne()
        {
            string guid = Guid.NewGuid().ToString();


            FbParameter[] parameters = new FbParameter[15];

            // A GUID string is 36 characters, so it fits the 38-character parameter.
            parameters[0] = new FbParameter("@ID", FbDbType.VarChar, 38);
            parameters[0].Value = guid;

            parameters[1] = new FbParameter("@SCANID", FbDbType.VarChar, 38);
            parameters[1].Value = ScanId;

            // Direction and the five color fields go as single characters; the timing values go as
            // strings of up to 10 characters, not as numbers.
            parameters[2] = new FbParameter("@DIRECTION", FbDbType.Char, 1);
            parameters[2].Value = Direction;

            parameters[3] = new FbParameter("@CATEGORYID", FbDbType.Integer);
            parameters[3].Value = CategoryId;

            parameters[4] = new FbParameter("@ZONEID", FbDbType.Integer);
            parameters[4].Value = ZoneId;

            parameters[5] = new FbParameter("@STARTTIME", FbDbType.VarChar, 10);
            parameters[5].Value = StartTime;

            parameters[6] = new FbParameter("@ENDTIME", FbDbType.VarChar, 10);
            parameters[6].Value = EndTime;

            parameters[7] = new FbParameter("@TOTALTIME", FbDbType.VarChar, 10);
            parameters[7].Value = TotalTime;

            parameters[8] = new FbParameter("@PEAKTIME", FbDbType.VarChar, 10);
            parameters[8].Value = PeakTime;

            parameters[9] = new FbParameter("@IMPULSE", FbDbType.VarChar, 10);
            parameters[9].Value = Impulse;

            parameters[10] = new FbParameter("@STARTTIMECOLOR", FbDbType.Char, 1);
            parameters[10].Value = StartTimeColor;

            parameters[11] = new FbParameter("@ENDTIMECOLOR", FbDbType.Char, 1);
            parameters[11].Value = EndTimeColor;

            parameters[12] = new FbParameter("@TOTALTIMECOLOR", FbDbType.Char, 1);
            parameters[12].Value = TotalTimeColor;

            parameters[13] = new FbParameter("@PEAKTIMECOLOR", FbDbType.Char, 1);
            parameters[13].Value = PeakTimeColor;

            parameters[14] = new FbParameter("@IMPULSECOLOR", FbDbType.Char, 1);
            parameters[14].Value = ImpulseColor;

            return HelperDAC.ExecSPNonQueryWithParameters("spGaitReportInsertOne", parameters);
        }

        public int UpdateOne()
        {
            return 0;
        }

        /// <summary>
        /// Deletes by ScanId, Direction, CategoryId and ZoneId, not by ID. Because InsertOne never
        /// exposes its generated key, these four values are the caller's only handle on a row.
        /// </summary>
        public int DeleteOne()
        {
            FbParameter[] DeleteOneParameters =
                new FbParameter[4];

            DeleteOneParameters[0] =
                new FbParameter("@ScanId", FbDbType.VarChar, 50);
            DeleteOneParameters[0].Value = ScanId;

            DeleteOneParameters[1] =
                new FbParameter("@Direction", FbDbType.Char, 1);
            DeleteOneParameters[1].Value = Direction;

            DeleteOneParameters[2] =
                new FbParameter("@CategoryId", FbDbType.Integer);
            DeleteOneParameters[2].Value = CategoryId;

            DeleteOneParameters[3] =
                new FbParameter("@ZoneId", FbDbType.Integer);
            DeleteOneParameters[3].Value = ZoneId;

            return HelperDAC.ExecSPNonQueryWithParameters("spGaitReportDeleteOne",
                DeleteOneParameters);

        }

        /// <summary>
        /// Only ScanId is passed, so the DataSet holds whatever the procedure returns for that
        /// scan.
        /// </summary>
        public DataSet SelectOne()
        {
            FbParameter[] selectOneParameters = new FbParameter[1];

            selectOneParameters[0] = new FbParameter("@ScanIdd", FbDbType.VarChar, 50);
            selectOneParameters[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spGaitReportSelectOne", selectOneParameters);

        }

        /// <summary>
        /// A null array stands for no parameters, as in ExaminationDAC.SelectAll.
        /// </summary>
        public DataSet SelectAll()
        {
            return HelperDAC.ExecSPWithParameters("spGaitReportSelectAll", null);
        }
    }
}
