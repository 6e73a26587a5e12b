/*
 * Acts as the business-layer face of an examination record. Every method wraps a fresh
 * ExaminationDAC built from this object's current fields, so callers set keys and values on the
 * object first and then call a method. Write methods turn the DAC's affected-row count into a
 * success flag, and Load pulls a matched record back onto the object. The report loaders change
 * the returned DataSet in place: LoadReport swaps stored labels for localized text. The two
 * explanation loaders cache the gait analysis lookup rows in a field, then rewrite each
 * description column from those rows by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using Model;
using System.Data;
using Facade.TcsLocalizeLookup;

namespace Facade
{
    public class Examination : ExaminationInfo
    {
        /// <summary>
        /// Rows of the gait analysis lookup table. Each explanation loader fills this before its
        /// column rewrites run, and GetAnalysisValue reads it, so it must be set before any
        /// UpdateColValue call.
        /// </summary>
        private IEnumerable<DataRow> analysis;

        public Examination()
        {
        }

        /// <summary>
        /// Starts the facade from an existing info object, so later DAC calls see that object's
        /// field values.
        /// </summary>
        public Examination(ExaminationInfo info)
        {
            this.Clone(info);
        }

        /// <summary>
        /// Returns the string from InsertDetailOne unchanged; unlike Add, no row count is checked.
        /// </summary>
        public string AddDetail()
        {
            ExaminationDAC dao = new ExaminationDAC(this);
            return dao.InsertDetailOne();
        }

        /// <summary>
        /// Like the other write methods, this succeeds when the DAC reports at least one affected
        /// row; a count of zero or less gives false.
        /// </summary>
        public bool ModifyDetail()
        {
            ExaminationDAC dao = new ExaminationDAC(this);
            if (dao.UpdateDetailOne() > 0)
                return true;
            else
                return false;
        }

        public bool Add()
        {
            ExaminationDAC dao = new ExaminationDAC(this);
            if (dao.InsertOne() > 0)
                return true;
            else
                return false;
        }

        public bool Modify()
        {
            ExaminationDAC dao = new ExaminationDAC(this);
            if (dao.UpdateOne() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            ExaminationDAC dao = new ExaminationDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The DAC looks the record up from the fields it was built with. On a match, the filled
        /// DAC is passed to Clone, the same call the info constructor uses. On no match, this
        /// object keeps its fields and the method returns false.
        /// </summary>
        public bool Load()
        {
            ExaminationDAC dao = new ExaminationDAC(this);
            if (dao.SelectOne())
            {
                this.Clone(dao);
                return true;
            }
            else
                return false;
        }

        public DataSet LoadDS()
        {
            ExaminationDAC dao = new ExaminationDAC(this);
            return dao.SelectOneDS();
        }

        public DataSet LoadAll()
        {
            ExaminationDAC dao = new ExaminationDAC(this);
            return dao.SelectAll();
        }

        public DataSet LoadData()
        {
            ExaminationDAC dao = new ExaminationDAC(this);
            return dao.DataSelectOne();
        }

        /// <summary>
        /// In each row of the first table, the category, chief complaint and subcategory text is
        /// replaced by a localized value keyed on the row's matching id column. The foot size
        /// columns are replaced only when they are not null. Rows change in place, and the same
        /// DataSet is returned.
        /// </summary>
        public DataSet LoadReport()
        {
            DataSet ds = new ExaminationDAC(this).ReportSelectOne();

            foreach (DataRow row in ds.Tables[0].Rows)
            {

                // The int-id key names the lookup source table and its Value column; SourceId
                // picks the entry and OriginalValue carries the database text. The id is parsed
                // from its string form, so an empty or non-numeric id throws FormatException and
                // ends the whole load.
                LocalizeOptionIntId category_key = new LocalizeOptionIntId("ExaminationCategories", "Value");
                category_key.SourceId = Convert.ToInt32(row["ExaminationCategoryId"].ToString());
                category_key.OriginalValue = row["Category"].ToString();
                LocalizeOptionIntId chiefComplaint_key = new LocalizeOptionIntId("ChiefComplaint", "Value");
                chiefComplaint_key.SourceId = Convert.ToInt32(row["ChiefComplaintId"].ToString());
                chiefComplaint_key.OriginalValue = row["ChiefComplaint"].ToString();
                // Both keys are built from the original text before either column is overwritten,
                // so their OriginalValue fields hold database text rather than localized text.
                row["Category"] = row["Category"].ToLocalizeValue(category_key);
                row["ChiefComplaint"] = row["ChiefComplaint"].ToLocalizeValue(chiefComplaint_key);

                LocalizeOptionIntId subcategory_key = new LocalizeOptionIntId("ExaminationSubCategories", "Value");
                subcategory_key.SourceId = Convert.ToInt32(row["ExaminationSubCategoryId"].ToString());
                subcategory_key.OriginalValue = row["SubCategory"].ToString();
                row["SubCategory"] = row["SubCategory"].ToLocalizeValue(subcategory_key);

                // Foot columns may be DBNull, and those rows keep DBNull. For the others, the size
                // text itself serves as both the string key and the original value.
                if (row["LeftFoot"] != DBNull.Value)
                {
                    LocalizeOptionStringId shoesize_left_key = new LocalizeOptionStringId();
                    shoesize_left_key.SourceKey = row["LeftFoot"].ToString();
                    shoesize_left_key.OriginalValue = row["LeftFoot"].ToString();
                    row["LeftFoot"] = row["LeftFoot"].ToLocalizeValue(shoesize_left_key);
                }
                if (row["RightFoot"] != DBNull.Value)
                {
                    LocalizeOptionStringId shoesize_right_key = new LocalizeOptionStringId();
                    shoesize_right_key.SourceKey = row["RightFoot"].ToString();
                    shoesize_right_key.OriginalValue = row["RightFoot"].ToString();
                    row["RightFoot"] = row["RightFoot"].ToLocalizeValue(shoesize_right_key);
                }
            }

            return ds;
        }

        /// <summary>
        /// Mirrors LoadRightExplanation column for column, using the _LEFT suffix in place of
        /// _RIGHT.
        /// </summary>
        public DataSet LoadLeftExplanation()
        {
            DataSet ds = new ExaminationDAC(this).LeftExplanationSelecOne();
            // The lookup rows are fetched again on every call and stored before the loop, because
            // each UpdateColValue call reads them through GetAnalysisValue.
            analysis = GetReportAnalysisSelectAll();

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // Columns passed true hold a template whose ### marker is filled with a comma list
                // from a companion column. Other columns either take the lookup text by id or, for
                // _COLOR_ columns, are only trimmed.
                UpdateColValue(row, "OMHS_RETURNDESC_LEFT", true);
                UpdateColValue(row, "EARLYMST_RETURNDESC_LEFT", true);
                UpdateColValue(row, "LATEMST_RETURNDESC_LEFT", true);
                UpdateColValue(row, "MIDP_RETURNDESC_LEFT");
                UpdateColValue(row, "PP_RETURNDESC_LEFT");
                UpdateColValue(row, "EARLYPTMET1_RETURNDESC_LEFT");
                UpdateColValue(row, "LATEPTMET1_RETURNDESC_LEFT");
                UpdateColValue(row, "EARLYPTMET2_RETURNDESC_LEFT", true);
                UpdateColValue(row, "LATEPTMET2_RETURNDESC_LEFT", true);
                UpdateColValue(row, "UNDERLOADMET_RETURNDESC_LEFT", true);
                UpdateColValue(row, "OVERLOADMET_RETURNDESC_LEFT", true);
                UpdateColValue(row, "LH_RETURNDESC_LEFT");
                UpdateColValue(row, "MH_RETURNDESC_LEFT");
                // EXPR1 has no side suffix; it is resolved through its EXPR1Id column like the
                // other plain description columns.
                UpdateColValue(row, "EXPR1");
                UpdateColValue(row, "OMHS_COLOR_LEFT");
                UpdateColValue(row, "EARLYMST_COLOR_LEFT");
                UpdateColValue(row, "LATEMST_COLOR_LEFT");
                UpdateColValue(row, "MIDP_COLOR_LEFT");
                UpdateColValue(row, "PP_COLOR_LEFT");
                UpdateColValue(row, "EARLYPTMET1_COLOR_LEFT");
                UpdateColValue(row, "LATEPTMET1_COLOR_LEFT");
                UpdateColValue(row, "EARLYPTMET2_COLOR_LEFT");
                UpdateColValue(row, "LATEPTMET2_COLOR_LEFT");
                UpdateColValue(row, "UNDERLOADMET_COLOR_LEFT");
                UpdateColValue(row, "OVERLOADMET_COLOR_LEFT");
                UpdateColValue(row, "LH_COLOR_LEFT");
                UpdateColValue(row, "MH_COLOR_LEFT");
                UpdateColValue(row, "LOWIMPULSEMET_COLOR_LEFT");
                UpdateColValue(row, "HIGHIMPULSEMET_COLOR_LEFT");
                UpdateColValue(row, "REARFOOT_EARLYPT_COLOR_LEFT");
                UpdateColValue(row, "REARFOOT_LATEPT_COLOR_LEFT");
                UpdateColValue(row, "EARLYPTMET_COLOR_LEFT");
                UpdateColValue(row, "LATEPTMET_COLOR_LEFT");
                UpdateColValue(row, "CENTRALLYMET_COLOR_LEFT");
                UpdateColValue(row, "EARLYMETCOMB_COLOR_LEFT");
                UpdateColValue(row, "LATEMETCOMB_COLOR_LEFT");
            }

            return ds;
        }

        public DataSet LoadRightExplanation()
        {
            // Same flow as the left loader, using the right-side query and the _RIGHT columns.
            DataSet ds = new ExaminationDAC(this).RightExplanationSelectOne();
            analysis = GetReportAnalysisSelectAll();

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                UpdateColValue(row, "OMHS_RETURNDESC_RIGHT", true);
                UpdateColValue(row, "EARLYMST_RETURNDESC_RIGHT", true);
                UpdateColValue(row, "LATEMST_RETURNDESC_RIGHT", true);
                UpdateColValue(row, "MIDP_RETURNDESC_RIGHT");
                UpdateColValue(row, "PP_RETURNDESC_RIGHT");
                UpdateColValue(row, "EARLYPTMET1_RETURNDESC_RIGHT");
                UpdateColValue(row, "LATEPTMET1_RETURNDESC_RIGHT");
                UpdateColValue(row, "EARLYPTMET2_RETURNDESC_RIGHT", true);
                UpdateColValue(row, "LATEPTMET2_RETURNDESC_RIGHT", true);
                UpdateColValue(row, "UNDERLOADMET_RETURNDESC_RIGHT", true);
                UpdateColValue(row, "OVERLOADMET_RETURNDESC_RIGHT", true);
                UpdateColValue(row, "LH_RETURNDESC_RIGHT");
                UpdateColValue(row, "MH_RETURNDESC_RIGHT");
                UpdateColValue(row, "EXPR1");
                UpdateColValue(row, "OMHS_COLOR_RIGHT");
                UpdateColValue(row, "EARLYMST_COLOR_RIGHT");
                UpdateColValue(row, "LATEMST_COLOR_RIGHT");
                UpdateColValue(row, "MIDP_COLOR_RIGHT");
                UpdateColValue(row, "PP_COLOR_RIGHT");
                UpdateColValue(row, "EARLYPTMET1_COLOR_RIGHT");
                UpdateColValue(row, "LATEPTMET1_COLOR_RIGHT");
                UpdateColValue(row, "EARLYPTMET2_COLOR_RIGHT");
                UpdateColValue(row, "LATEPTMET2_COLOR_RIGHT");
                UpdateColValue(row, "UNDERLOADMET_COLOR_RIGHT");
                UpdateColValue(row, "OVERLOADMET_COLOR_RIGHT");
                UpdateColValue(row, "LH_COLOR_RIGHT");
                UpdateColValue(row, "MH_COLOR_RIGHT");
                UpdateColValue(row, "LOWIMPULSEMET_COLOR_RIGHT");
                UpdateColValue(row, "HIGHIMPULSEMET_COLOR_RIGHT");
                UpdateColValue(row, "REARFOOT_EARLYPT_COLOR_RIGHT");
                UpdateColValue(row, "REARFOOT_LATEPT_COLOR_RIGHT");
                UpdateColValue(row, "EARLYPTMET_COLOR_RIGHT");
                UpdateColValue(row, "LATEPTMET_COLOR_RIGHT");
                UpdateColValue(row, "CENTRALLYMET_COLOR_RIGHT");
                UpdateColValue(row, "EARLYMETCOMB_COLOR_RIGHT");
                UpdateColValue(row, "LATEMETCOMB_COLOR_RIGHT");
            }

            return ds;
        }

        /// <summary>
        /// Rewrites one column of the row in place. In the replace branch, the list column is
        /// trimmed of leading and trailing commas, each comma gets a following space, and the list
        /// is substituted into the lookup text. For example, list ',2,3,' with text 'Met [###]
        /// high' gives 'Met 2, 3 high'. A bracketed marker is used when present; only when it is
        /// absent is a bare ### replaced.
        /// </summary>
        private void UpdateColValue(DataRow row, string mainColName, bool hasReplace = false)
        {
            if (hasReplace)
            {
                string re = string.Empty;
                string desc = string.Empty;
                // Only the right-side underload column reads its list from a column suffixed RE;
                // every other replace column, its left-side twin included, uses REP.
                if (mainColName.Equals("UNDERLOADMET_RETURNDESC_RIGHT"))
                {
                    re = row[mainColName + "RE"].ToString().Trim(',');
                    desc = GetAnalysisValue(Convert.ToInt32(row[mainColName + "Id"]));
                    row[mainColName] = desc.Contains("[###]") ? desc.Replace("[###]", re.Replace(",", ", ")) : desc.Replace("###", re.Replace(",", ", "));
                }
                else
                {
                    re = row[mainColName + "REP"].ToString().Trim(',');
                    desc = GetAnalysisValue(Convert.ToInt32(row[mainColName + "Id"]));
                    row[mainColName] = desc.Contains("[###]") ? desc.Replace("[###]", re.Replace(",", ", ")) : desc.Replace("###", re.Replace(",", ", "));
                }
            }
            else
            {
                // Color columns hold their value directly, so only surrounding whitespace is
                // removed. Other plain columns are overwritten with the lookup text for their Id
                // column.
                if (mainColName.Contains("_COLOR_"))
                    row[mainColName] = row[mainColName].ToString().Trim();
                else
                    row[mainColName] = GetAnalysisValue(Convert.ToInt32(row[mainColName + "Id"]));
            }
        }

        /// <summary>
        /// Returns the Value of the first lookup row whose GaitAnalysisReportId equals id, or null
        /// when no row matches.
        /// </summary>
        private string GetAnalysisValue(int id)
        {
            return analysis.Where(a => a.Field<int>("GaitAnalysisReportId").Equals(id)).Select(a => a.Field<string>("Value")).FirstOrDefault();
        }

        /// <summary>
        /// Exposes the table from Helper.GetTable as rows for the LINQ lookup in GetAnalysisValue.
        /// </summary>
        private IEnumerable<DataRow> GetReportAnalysisSelectAll()
        {
            return Helper.GetTable("spGaitReportAnalysisSelectAll").AsEnumerable();
        }
    }
}
