/*
 * Adds persistence to DeviceInfo by handing itself to a new DeviceDAC on each call. Add, Modify
 * and Remove return true only when the DAC's result is above zero. Load and LoadAll return
 * DataSets and do not fill this object.
 */
using Model;
using DataAccess;
using System.Data;

namespace Facade
{
    public class Device : DeviceInfo
    {
        public Device() 
        { }
        public Device(DeviceInfo info)
        {
            Clone(info);
        }
        public bool Add()
        {
            DeviceDAC deviceinfo = new DeviceDAC(this);
            int value = deviceinfo.InsertOne();
            // A result of zero or below, for example when nothing matched, gives false.
            if (value > 0) { return true; }
            else { return false; }
        }
        public bool Modify()
        {
            DeviceDAC deviceinfo = new DeviceDAC(this);
            int value = deviceinfo.UpdateOne();
            if (value > 0) { return true; }
            else { return false; }
        }
        public bool Remove()
        {
            DeviceDAC deviceinfo = new DeviceDAC(this);
            int value = deviceinfo.DeleteOne();
            if (value > 0) { return true; }
            else { return false; }
        }
        public DataSet Load()
        {
            DeviceDAC deviceinfo = new DeviceDAC(this);
            return deviceinfo.SelectOne();
        }
        public DataSet LoadAll()
        {
            DeviceDAC deviceinfo = new DeviceDAC(this);
            return deviceinfo.SelectAll();
        }
    }
}
