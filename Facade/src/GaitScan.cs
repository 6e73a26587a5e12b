/*
 * Drives gait scan records through GaitScanDAC, wrapping a new DAC around the object's current
 * fields for each call. Insert methods hand back the DAC's string result. Update-style methods,
 * ReportUpgraded included, succeed when at least one row is affected, and Load refills the object
 * from a matched record through Clone.
 */
using DataAccess;
using Model;
using System.Data;

namespace Facade
{
    public class GaitScan : GaitScanInfo
    {
        public GaitScan()
        {
        }

        public GaitScan(GaitScanInfo info)
        {
            this.Clone(info);
        }

        public string AddDetail()
        {
            GaitScanDAC dao = new GaitScanDAC(this);
            return dao.InsertDetailOne();
        }

        public bool ModifyDetail()
        {
            GaitScanDAC dao = new GaitScanDAC(this);
            if (dao.UpdateDetailOne() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Id is passed straight to UpdateDataOne alongside the object's own fields; the result
        /// follows the same positive-count rule.
        /// </summary>
        public bool ModifyData(string Id)
        {
            GaitScanDAC dao = new GaitScanDAC(this);
            if (dao.UpdateDataOne(Id) > 0)
                return true;
            else
                return false;
        }

        public string Add()
        {
            GaitScanDAC dao = new GaitScanDAC(this);
            return dao.InsertOne();
        }

        public bool Modify()
        {
            GaitScanDAC dao = new GaitScanDAC(this);
            if (dao.UpdateOne() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            GaitScanDAC dao = new GaitScanDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// On no match the object's fields stay as they were.
        /// </summary>
        public bool Load()
        {
            GaitScanDAC dao = new GaitScanDAC(this);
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
            GaitScanDAC dao = new GaitScanDAC(this);
            return dao.SelectOneDS();
        }

        public DataSet LoadAll()
        {
            GaitScanDAC dao = new GaitScanDAC(this);
            return dao.SelectAll();
        }

        public DataSet LoadAllByPatient()
        {
            GaitScanDAC dao = new GaitScanDAC(this);
            return dao.SelectAllByPatient();
        }

        /// <summary>
        /// True only when the DAC's ReportUpgraded call reports a positive count.
        /// </summary>
        public bool ReportUpgraded()
        {
            GaitScanDAC dao = new GaitScanDAC(this);
            if (dao.ReportUpgraded() > 0)
                return true;
            else
                return false;
        }
    }
}
