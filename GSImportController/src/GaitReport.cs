/*
 * GaitReport is the business-facing form of a gait report row, adding database operations to
 * GaitReportInfo's fields. Each call copies this object into a new GaitReportDAC and forwards to
 * it, turning row counts into bools.
 */
using System.Data;


namespace GSImportController.Model
{
    public class GaitReport:GaitReportInfo
    {
        public GaitReport()
        {
        }

        public GaitReport(GaitReportInfo info)
        {
            this.Clone(info);
        }

        /// <summary>
        /// True only when the insert reports at least one affected row.
        /// </summary>
        public bool Add()
        {
            GaitReportDAC dac = new GaitReportDAC(this);
            if (dac.InsertOne() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// GaitReportDAC.UpdateOne returns 0 without calling the database, so this yields false.
        /// </summary>
        public bool Modify()
        {
            GaitReportDAC dac = new GaitReportDAC(this);
            if (dac.UpdateOne() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Remove()
        {
            GaitReportDAC dac = new GaitReportDAC(this);
            if (dac.DeleteOne() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Matches on ScanId alone, so the DataSet can hold several rows for one scan.
        /// </summary>
        public DataSet Load()
        {
            GaitReportDAC dac = new GaitReportDAC(this);
            return dac.SelectOne();
        }

        public DataSet LoadAll()
        {
            GaitReportDAC dac = new GaitReportDAC(this);
            return dac.SelectAll();
        }
    }
}
