/*
 * Wraps FlatbedDAC so a flatbed record can be inserted, changed, deleted and read through the
 * object itself. Each method builds a new DAC from the current fields. Write methods report
 * success when at least one row is affected, and Load brings a matched record back through Clone.
 * Add returns the DAC's insert string as it is.
 */
using DataAccess;
using Model;
using System.Data;

namespace Facade
{
    public class Flatbed : FlatbedInfo
    {
        public Flatbed()
        {
        }

        public Flatbed(FlatbedInfo info)
        {
            this.Clone(info);
        }

        public string Add()
        {
            FlatbedDAC dao = new FlatbedDAC(this);
            return dao.InsertOne();
        }

        public bool Modify()
        {
            FlatbedDAC dao = new FlatbedDAC(this);
            if (dao.UpdateOne() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Uses the same count-to-flag rule as Modify, but runs the DAC's detected-shoe-size update
        /// instead of the full update.
        /// </summary>
        public bool ModifyDetectedShoeSize()
        {
            FlatbedDAC dao = new FlatbedDAC(this);
            if (dao.UpdateDetectedShoeSize() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            FlatbedDAC dao = new FlatbedDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// On no match the object keeps its current fields and false is returned.
        /// </summary>
        public bool Load()
        {
            FlatbedDAC dao = new FlatbedDAC(this);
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
            FlatbedDAC dao = new FlatbedDAC(this);
            return dao.SelectOneDS();
        }

        public DataSet LoadAll()
        {
            FlatbedDAC dao = new FlatbedDAC(this);
            return dao.SelectAll();
        }

        public DataSet LoadAllByPatient()
        {
            FlatbedDAC dao = new FlatbedDAC(this);
            return dao.SelectAllByPatient();
        }
    }
}
