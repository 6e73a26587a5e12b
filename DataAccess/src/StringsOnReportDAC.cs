/*
 * Extends the report strings model with one database call: SelectAll runs
 * spStringsOnReportSelectAll with no parameters through HelperDAC and returns the resulting
 * DataSet as is.
 */
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using welvario.logger;
using Model;

namespace DataAccess
{
    public class StringsOnReportDAC : Model.StringsOnReportInfo
    {
        public StringsOnReportDAC()
        {

        }
        public StringsOnReportDAC(StringsOnReportInfo info)
            : base(info)
        {
        }

        public DataSet SelectAll()
        {
            var res = HelperDAC.ExecSPWithParameters("spStringsOnReportSelectAll", null,true);
            return res;
        }
    }
}
