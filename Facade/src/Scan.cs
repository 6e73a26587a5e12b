/*
 * Facade over ScanDAC for scan records, building a DAC from this object's fields for each call.
 * Add returns the DAC's insert string, Modify and Remove succeed when at least one row is
 * affected, and Load brings a match back through Clone. The remaining methods return the DAC's
 * DataSets or flag directly.
 */
using DataAccess;
using Model;
using System.Data;

namespace Facade
{
    public class Scan : ScanInfo
    {
        public Scan()
        {
        }

        public Scan(ScanInfo info)
        {
            this.Clone(info);
        }

        public string Add()
        {
            ScanDAC dao = new ScanDAC(this);
            return dao.InsertOne();
        }

        public bool Modify()
        {
            ScanDAC dao = new ScanDAC(this);
            if (dao.UpdateOne() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            ScanDAC dao = new ScanDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        public bool Load()
        {
            ScanDAC dao = new ScanDAC(this);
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
            ScanDAC dao = new ScanDAC(this);
            return dao.SelectOneDS();
        }

        public DataSet LoadAll()
        {
            ScanDAC dao = new ScanDAC(this);
            return dao.SelectAll();
        }

        public DataSet LoadAllByPatient()
        {
            ScanDAC dao = new ScanDAC(this);
            return dao.SelectAllByPatient();
        }

        public DataSet LoadAllAssociatedOrders()
        {
            ScanDAC dao = new ScanDAC(this);
            return dao.SelectAllAssociatedOrders();
        }

        /// <summary>
        /// Returns the DAC's answer unchanged; nothing is stored on the object.
        /// </summary>
        public bool IsDynamicGaitScan()
        {
            ScanDAC dao = new ScanDAC(this);
            return dao.IsDynamicGaitScan();
        }
    }
}
