/*
 * Serializable facade over StringsOnReportInfo. Its only query, LoadAll, builds a
 * StringsOnReportDAC from this object and returns its DataSet.
 */
using System;
using Model;
using System.Data;
using DataAccess;

namespace Facade
{
    [System.Serializable]
    public class StringsOnReport : StringsOnReportInfo
    {
        public StringsOnReport()
        { }

        public StringsOnReport(StringsOnReportInfo info)
        {
            Clone(info);
        }

        public DataSet LoadAll()
        {
            StringsOnReportDAC reportinfo = new StringsOnReportDAC(this);
            return reportinfo.SelectAll();
        }       
    }
}
