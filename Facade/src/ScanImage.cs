/*
 * Wraps ScanImageDAC for scan image records, building a DAC from the current fields for each call.
 * Writes map a positive affected-row count to true, and every read hands back a DataSet without
 * changing this object.
 */
using DataAccess;
using Model;
using System.Data;

namespace Facade
{
    public class ScanImage : ScanImageInfo
    {
        public ScanImage()
        {
        }

        public ScanImage(ScanImageInfo info)
        {
            this.Clone(info);
        }

        public bool Add()
        {
            ScanImageDAC dao = new ScanImageDAC(this);
            if (dao.InsertOne() > 0)
                return true;
            else
                return false;
        }

        public bool Modify()
        {
            ScanImageDAC dao = new ScanImageDAC(this);
            if (dao.UpdateOne() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            ScanImageDAC dao = new ScanImageDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        public DataSet Load()
        {
            ScanImageDAC dao = new ScanImageDAC(this);
            return dao.SelectOne();
        }

        public DataSet LoadAll()
        {
            ScanImageDAC dao = new ScanImageDAC(this);
            return dao.SelectAll();
        }

        /// <summary>
        /// Returns whatever DataSet the DAC's left-right image query yields.
        /// </summary>
        public DataSet LoadLeft_RightImagesByScanID()
        {
            ScanImageDAC dao = new ScanImageDAC(this);
            return dao.SelectLeft_RightImagesByScanId();
        }
    }
}
