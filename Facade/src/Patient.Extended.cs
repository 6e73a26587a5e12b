/*
 * Extends the patient model with persistence: each method wraps this instance in a new
 * DataAccess.PatientDAC and turns that object's result into its own return value. Modify,
 * ModifyLastScannedDate and Remove return true only when the data call reports more than zero
 * affected rows.
 */
using System.Data;

namespace Facade
{
    public class Patient : Model.PatientInfo
    {
        public Patient()
        {
        }

        public Patient(Model.PatientInfo info)
        {
            Clone(info);
        }

        public string Add()
        {
            return new DataAccess.PatientDAC(this).InsertOne();
        }

        public bool Modify()
        {
            if (new DataAccess.PatientDAC(this).UpdateOne() > 0)
                return true;

            return false;
        }

        public bool ModifyLastScannedDate()
        {
            if (new DataAccess.PatientDAC(this).UpdateLastScannedDate() > 0)
                return true;

            return false;
        }

        public bool Remove()
        {
            if (new DataAccess.PatientDAC(this).DeleteOne() > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Copies the fields from the access object into this instance only when SelectOne reports
        /// a match; otherwise it returns false without calling Clone.
        /// </summary>
        public bool Load()
        {
            var dac = new DataAccess.PatientDAC(this);

            if (dac.SelectOne())
            {
                Clone(dac);
                return true;
            }

            return false;
        }

        public DataSet LoadAll()
        {
            return new DataAccess.PatientDAC(this).SelectAll();
        }
    }
}
