/*
 * Resource wraps a ResourceInfo record with database operations and reports each outcome as a bool
 * plus a message. Each call builds a fresh ResourceDAC from the current property values, runs one
 * stored procedure through it and, for Load only, copies the fetched row back into this object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
namespace TCSInstaller
{
    [Serializable]
    public class Resource : ResourceInfo
    {
        public Resource()
        { }

        public Resource(ResourceInfo info)
        { Clone(info); }

        /// <summary>
        /// Returns true only when InsertOne's count is positive. A zero or negative count gives
        /// false, with the reason left in message.
        /// </summary>
        public bool Add(SQLExpressInstall objInstall, out string message)
        {
            ResourceDAC thisasdac = new ResourceDAC(this);
            if (thisasdac.InsertOne(objInstall,out message) > 0)
            {
                return true;                
            }
            else
                return false;
        }

        public bool Modify(SQLExpressInstall objInstall, out string message)
        {
            ResourceDAC thisasdac = new ResourceDAC(this);
            if (thisasdac.UpdateOne(objInstall, out message) > 0)
                return true;
            else
                return false;
        }

        public bool Remove(SQLExpressInstall objInstall, out string message)
        {
            ResourceDAC thisasdac = new ResourceDAC(this);
            if (thisasdac.DeleteOne(objInstall, out message) > 0)
                return true;
            else
                return false;
        }

        public bool Load(SQLExpressInstall objInstall, out string message)
        {
            ResourceDAC thisasdac = new ResourceDAC(this);
            if (thisasdac.SelectOne(objInstall, out message))
            {
                // SelectOne filled the DAC copy, not this object, so its values have to be cloned
                // back here, or the caller would see nothing it loaded.
                Clone(thisasdac);
                return true;
            }
            else
                return false;
        }

        public DataSet LoadAll(SQLExpressInstall objInstall, out string message)
        {
            ResourceDAC thisasdac = new ResourceDAC(this);
            return thisasdac.SelectAll(objInstall, out message);
        }
    }
}
