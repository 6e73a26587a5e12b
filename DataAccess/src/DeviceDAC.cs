/*
 * Extends the device model with database calls; SelectAll is the member here that queries
 * anything, sending the inherited AccountNo to the spDeviceSelectAll procedure through HelperDAC
 * and returning the resulting DataSet.
 */
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using welvario.logger;
using Model;

namespace DataAccess
{
    public class DeviceDAC : Model.DeviceInfo
    {
        public DeviceDAC()
        {
            
        }
        public DeviceDAC(DeviceInfo info): base(info)
        {
        }

        public int InsertOne()
        {
            return 0;
        }

        public int UpdateOne()
        {
            return 0;
        }
        public int DeleteOne()
        {
            return 0;
        }
        public DataSet SelectOne()
        {
            return null;
        }
        public DataSet SelectAll()
        {
            // AccountNo is read when the call runs, so it has to be set on the object before
            // SelectAll is called.
            FbParameter[] myparams = { new FbParameter("@AccountNo", FbDbType.VarChar, 50) };
            myparams[0].Value = AccountNo;
            var res = HelperDAC.ExecSPWithParameters("spDeviceSelectAll", myparams,true);
            return res;
        }
    }
}
