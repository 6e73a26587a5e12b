/*
 * Exposes a gait report record through GaitReportDAC, building a DAC from the object's current
 * fields for each call. Write methods map an affected-row count above zero to true. Load returns a
 * DataSet whose category and zone labels are replaced by localized values row by row.
 */
using System;
using DataAccess;
using Model;
using System.Data;
using Facade.TcsLocalizeLookup;

namespace Facade
{
    [Serializable()]
    public class GaitReport : GaitReportInfo
    {
        public GaitReport()
        {
        }

        public GaitReport(GaitReportInfo info)
        {
            this.Clone(info);
        }

        public bool Add()
        {
            GaitReportDAC dao = new GaitReportDAC(this);
            if (dao.InsertOne() > 0)
                return true;
            else
                return false;
        }

        public bool Modify()
        {
            GaitReportDAC dao = new GaitReportDAC(this);
            if (dao.UpdateOne() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            GaitReportDAC dao = new GaitReportDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Each row's category and zone go through int-id keys that name their lookup table and
        /// column. ToLocalizeValue is called on the id column's value, not the text, while the
        /// stored text travels as OriginalValue. Convert.ToInt32 on a DBNull id throws
        /// InvalidCastException and ends the load.
        /// </summary>
        public DataSet Load()
        {
            GaitReportDAC dao = new GaitReportDAC(this);
            DataSet ds = dao.SelectOne();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                LocalizeOptionIntId gaitCategory_key = new LocalizeOptionIntId("GaitCategory", "Category");
                gaitCategory_key.SourceId = Convert.ToInt32(row["CategoryId"]);
                gaitCategory_key.OriginalValue = row["Category"].ToString();
                row["Category"] = row["CategoryId"].ToLocalizeValue(gaitCategory_key);

                LocalizeOptionIntId gaitZone_key = new LocalizeOptionIntId("GaitZone", "Zone");
                gaitZone_key.SourceId = Convert.ToInt32(row["ZoneId"]);
                gaitZone_key.OriginalValue = row["Zone"].ToString();
                row["Zone"] = row["ZoneId"].ToLocalizeValue(gaitZone_key);
            }

            return ds;
        }

        public DataSet LoadAll()
        {
            GaitReportDAC dao = new GaitReportDAC(this);
            return dao.SelectAll();
        }
    }
}
