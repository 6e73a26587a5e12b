/*
 * Loads the scanner models the application supports through the data-access layer.
 * LoadSupportedScanners fetches all rows, then for each row writes its id into this instance and
 * calls Load. Load builds a DAC on this instance, fetches one record and copies it into the given
 * model object.
 */
namespace WIAScanners
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    public class SupportedScanners : Model.SupportedScannerInfo
    {
        public SupportedScanners()
        {
        }

        public bool Load(Model.SupportedScannerInfo objSupportedScanner)
        {
            DataAccess.SupportedScannerDAC sdac = new DataAccess.SupportedScannerDAC(this);
            if (sdac.SelectOne())
            {
                objSupportedScanner.Clone(sdac);
                return true;
            }
            return false;
        }

        public DataSet LoadAll() => 
            new DataAccess.SupportedScannerDAC(this).SelectAll();

        public List<Model.SupportedScannerInfo> LoadSupportedScanners()
        {
            List<Model.SupportedScannerInfo> list = new List<Model.SupportedScannerInfo>();
            try
            {
                // Only the first table is read, and SelectOne is called once per row.
                foreach (DataRow row in this.LoadAll().Tables[0].Rows)
                {
                    Model.SupportedScannerInfo functionObject = new Model.SupportedScannerInfo();
                    base.SupportedScannerId = row["SupportedScannerId"].ToString();
                    // The object is added even when Load returns false, left as newly constructed.
                    this.Load(functionObject);
                    list.Add(functionObject);
                }
            }
            catch (Exception exception)
            {
                // Failures are logged and rethrown, so the WIAStatic static constructor still sees
                // them.
                welvario.logger.LoggerAsync.Current.LogError(exception);
                throw exception;
            }
            return list;
        }
    }
}
