/*
 * Gives a scan record create, read, update and delete operations by handing itself to ScanDAC.
 * Each method builds a new ScanDAC from the current object, so the DAC works on a snapshot of the
 * current property values. Changes the DAC makes do not reach this object, except in Load, which
 * copies them back.
 */
using System.Data;
using GSImportController.DataAccess;

namespace GSImportController.Model
{
    public class Scan : ScanInfo
    {
        public Scan() { }
        public Scan(ScanInfo info) { Clone(info); }

        // C - operation
        public string Add()
        {
            ScanDAC dac = new ScanDAC(this);
            // Returns the id text that InsertOne reads from the procedure's output parameter.
            return dac.InsertOne();
        }

        // U - operation
        public bool Modify()
        {
            ScanDAC dac = new ScanDAC(this);
            // A count above zero is success; zero or a negative count gives false.
            if (dac.UpdateOne() > 0)
            {
                return true;
            }
            return false;
        }

        // D - operation
        public bool Remove()
        {
            ScanDAC dac = new ScanDAC(this);
            if (dac.DeleteOne() > 0)
            {
                return true;
            }
            return false;
        }

        // R - operation
        public bool Load()
        {
            ScanDAC dac = new ScanDAC(this);
            if (dac.SelectOne())
            {
                // SelectOne filled the DAC's own properties, so Clone copies them back onto this
                // object; when it returns false, this object is left unchanged.
                this.Clone(dac);
                return true;
            }
            return false;
        }

        public DataSet LoadDS()
        {
            ScanDAC dac = new ScanDAC(this);
            return dac.SelectOneDS();
        }

        public DataSet LoadAll()
        {
            ScanDAC dac = new ScanDAC(this);
            return dac.SelectAll();
        }

        public DataSet LoadAllByPatient()
        {
            ScanDAC dac = new ScanDAC(this);
            return dac.SelectAllByPatient();
        }

        public DataSet LoadAllAssociatedOrders()
        {
            ScanDAC dac = new ScanDAC(this);
            return dac.SelectAllAssociatedOrders();
        }

        public bool IsDynamicGaitScan()
        {
            ScanDAC dac = new ScanDAC(this);
            return dac.IsDynamicGaitScan();
        }
    }
}
