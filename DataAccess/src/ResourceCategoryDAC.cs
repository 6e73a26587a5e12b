/*
 * Extends the resource category model with one database call: SelectAll runs
 * spResourceCategorySelectAll with no parameters through HelperDAC and returns the resulting
 * DataSet as is.
 */
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using welvario.logger;
using Model;

namespace DataAccess
{
    public class ResourceCategoryDAC : Model.ResourceCategoryInfo
    {
        public ResourceCategoryDAC()
        {

        }
        public ResourceCategoryDAC(ResourceCategoryInfo info)
            : base(info)
        {
        }

        public DataSet SelectAll()
        {
            var res = HelperDAC.ExecSPWithParameters("spResourceCategorySelectAll", null,true);
            return res;
        }
    }
}
