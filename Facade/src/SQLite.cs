/*
 * Reads from a database file named by the caller through SQLiteDAC. The class keeps no state: each
 * method creates a new DAC and passes it the file path, and each read returns one DataSet for its
 * kind of record. MaintainReferentialIntegerity runs the DAC's DeleteNonParentData against the
 * file.
 */
using System;
using DataAccess;
using Model;
using System.Data;

namespace Facade
{
    [Serializable()]
    public class SQLite
    {
        public SQLite()
        { 
        }
        
        public void MaintainReferentialIntegerity(string file)
        {
            SQLiteDAC dao = new SQLiteDAC();
            dao.DeleteNonParentData(file);
        }

        public DataSet LoadAllPatients(string file)
        {
            SQLiteDAC dao = new SQLiteDAC();
            return dao.SelectAllPatients(file);
        }

        public DataSet LoadAllPractitioners(string file)
        {
            SQLiteDAC dao = new SQLiteDAC();
            return dao.SelectAllPractitioners(file);
        }

        public DataSet LoadAllMeasurements(string file)
        {
            SQLiteDAC dao = new SQLiteDAC();
            return dao.SelectAllMeasurements(file);
        }

        public DataSet LoadAllScanData(string file)
        {
            SQLiteDAC dao = new SQLiteDAC();
            return dao.SelectAllScanData(file);
        }

        public DataSet LoadAllOrders(string file)
        {
            SQLiteDAC dao = new SQLiteDAC();
            return dao.SelectAllOrders(file);
        }

        public DataSet LoadAllGaitScanData(string file)
        {
            SQLiteDAC dao = new SQLiteDAC();
            return dao.SelectAllGaitScanData(file);
        }
    }
}
