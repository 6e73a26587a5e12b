/*
 * Wraps ExaminationExDAC for saving and loading examinations, and builds a localized report
 * DataSet. Each method creates a DAC from the current object. Load copies the DAC's state back
 * with Clone only when SelectOne succeeds. LoadReport rewrites the category, sub-category,
 * chief-complaint and foot columns of the first table in place with localized text, and then adds
 * degree signs to the foot values.
 */
using System;
using Model;
using DataAccess;
using System.Data;
using Facade.TcsLocalizeLookup;

namespace Facade
{
    public class ExaminationEx : ExaminationExInfo
    {
        public ExaminationEx()
        { }

        public ExaminationEx(ExaminationExInfo info)
        {
            Clone(info);
        }

        public bool Add()
        {
            ExaminationExDAC examinfo = new ExaminationExDAC(this);
            int value = examinfo.InsertOne();
            if (value > 0) { return true; }
            else { return false; }
        }

        public bool Modify()
        {
            ExaminationExDAC examinfo = new ExaminationExDAC(this);
            int value = examinfo.UpdateOne();
            if (value > 0) { return true; }
            else { return false; }
        }

        public bool Remove()
        {
            ExaminationExDAC examinfo = new ExaminationExDAC(this);
            int value = examinfo.DeleteOne();
            if (value > 0) { return true; }
            else { return false; }
        }

        /// <summary>
        /// When the select fails, false is returned and this object keeps its previous values.
        /// </summary>
        public bool Load()
        {
            ExaminationExDAC examinfo = new ExaminationExDAC(this);
            if (examinfo.SelectOne())
            {
                Clone(examinfo);
                return true;
            }
            else
            { return false; }
        }

        /// <summary>
        /// Returns the DAC's string result directly instead of turning it into a success flag.
        /// </summary>
        public string AddDetail()
        {
            ExaminationExDAC examinfo = new ExaminationExDAC(this);
            return examinfo.InsertDetailOne();
        }

        public bool ModifyDetail()
        {
            ExaminationExDAC examinfo = new ExaminationExDAC(this);
            int value = examinfo.UpdateDetailOne();
            if (value > 0) { return true; }
            else { return false; }
        }

        public DataSet LoadDS()
        {
            ExaminationExDAC examinfo = new ExaminationExDAC(this);
            return examinfo.SelectOneDS();
        }

        public DataSet LoadReport()
        {
            var examinfo = new ExaminationExDAC(this);
            DataSet ds = examinfo.ReportExSelectOne();
            // The option objects are created once and reused for every row, so each row sets the
            // id and OriginalValue again before localizing.
            var localizeOptionCategory = new LocalizeOptionIntId("ExaminationCategories", "Value");
            var localizeOptionSubCategory = new LocalizeOptionIntId("ExaminationSubCategories", "Value");
            var localizeOptionChiefComplaint = new LocalizeOptionIntId("ChiefComplaint", "Value");
            var localizeOptionFeet = new LocalizeOptionStringId();
            foreach (var row in ds.Tables[0].Rows)
            {
                // ExaminationCategoryId has to hold an integer; a DBNull value turns into an empty
                // string, and Convert.ToInt32 throws FormatException on it.
                localizeOptionCategory.SourceId = Convert.ToInt32(((DataRow)row)["ExaminationCategoryId"].ToString());
                localizeOptionCategory.OriginalValue = ((DataRow)row)["Category"].ToString();
                // temp keeps the raw chief-complaint id so that the check below can leave a null
                // chief complaint unlocalized.
                var temp = ((DataRow)row)["ChiefComplaintId"];
                if(temp == DBNull.Value)
                {
                    localizeOptionChiefComplaint.SourceId = 0;
                    localizeOptionChiefComplaint.OriginalValue = "";
                }
                else
                {
                    localizeOptionChiefComplaint.SourceId = Convert.ToInt32(((DataRow)row)["ChiefComplaintId"].ToString());
                    localizeOptionChiefComplaint.OriginalValue = ((DataRow)row)["ChiefComplaint"].ToString();
                }
                
                ((DataRow)row)["Category"] = ((DataRow)row)["Category"].ToLocalizeValue(localizeOptionCategory);
                if (temp != DBNull.Value)
                {
                    ((DataRow)row)["ChiefComplaint"] = ((DataRow)row)["ChiefComplaint"].ToLocalizeValue(localizeOptionChiefComplaint);
                }
                
                localizeOptionSubCategory.SourceId = Convert.ToInt32(((DataRow)row)["ExaminationSubCategoryId"].ToString());
                localizeOptionSubCategory.OriginalValue = ((DataRow)row)["SubCategory"].ToString();
                ((DataRow)row)["SubCategory"] = ((DataRow)row)["SubCategory"].ToLocalizeValue(localizeOptionSubCategory);
                // A single feet option serves both feet, and both its SourceKey and its
                // OriginalValue are the stored foot text. Null foot values are left untouched.
                if (((DataRow)row)["LeftFoot"] != DBNull.Value)
                {
                    localizeOptionFeet.SourceKey = ((DataRow)row)["LeftFoot"].ToString();
                    localizeOptionFeet.OriginalValue = ((DataRow)row)["LeftFoot"].ToString();
                    ((DataRow)row)["LeftFoot"] = ((DataRow)row)["LeftFoot"].ToLocalizeValue(localizeOptionFeet);
                    ((DataRow)row)["LeftFoot"] = replaceValues(((DataRow)row)["LeftFoot"].ToString());
                }
                if (((DataRow)row)["RightFoot"] != DBNull.Value)
                {
                    localizeOptionFeet.SourceKey = ((DataRow)row)["RightFoot"].ToString();
                    localizeOptionFeet.OriginalValue = ((DataRow)row)["RightFoot"].ToString();
                    ((DataRow)row)["RightFoot"] = ((DataRow)row)["RightFoot"].ToLocalizeValue(localizeOptionFeet);
                    ((DataRow)row)["RightFoot"] = replaceValues(((DataRow)row)["RightFoot"].ToString());
                }
                // Runs after Category is localized, so the comparison uses the original text kept in the option.
                if (((DataRow)row)["Category"]!=DBNull.Value)
                {
                    // For this category the localized foot values are joined into SubCategory. For
                    // example, LeftFoot "A" and RightFoot "B" give "AB", and a null foot adds
                    // nothing. Both foot columns are then blanked.
                    if ("Primary Shoe worn".Equals(localizeOptionCategory.OriginalValue))
                    {
                        ((DataRow)row)["SubCategory"] = ((DataRow)row)["LeftFoot"].ToString() + ((DataRow)row)["RightFoot"].ToString();
                        ((DataRow)row)["LeftFoot"] = ((DataRow)row)["RightFoot"] = "";
                    }
                }
                
            }
            return ds;       
        }

        /// <summary>
        /// The replacements run in order over the whole string and add degree signs, so "10 - 45"
        /// becomes "10° - 45°" and "&gt;50" becomes "&gt;50°". "&lt;10" also matches inside a
        /// longer value such as "&lt;100".
        /// </summary>
        public string replaceValues(string i)
        {
            return i.Replace("<10", "<10°").Replace("10 - 45", "10° - 45°").Replace(">50", ">50°").Replace(">10", ">10°");
        }
    }
}
