using System;
using System.Data;
using System.Data.SqlClient;

namespace GSImportController.Model
{
    /// <summary>
    /// Summary description for Patient.
    /// </summary>
    public class Patient:PatientInfo
    {
        #region Construction Functions
         /// <summary>
        /// Default construction function
        /// </summary>
        public Patient()
        {
        }

        /// <summary>
        /// Copy constructor, copy the object
        /// </summary>
        /// <param name="info">the patient infomation</param>
        public Patient(PatientInfo info)
        {
            // Same reflection copy as the base copy constructor. Fields that PatientInfo does not
            // expose as properties are not copied.
            Clone(info);
        }
        #endregion

        #region Add, Modify, Remove and Load database.
        /// <summary>
        /// Function of adding a patient to database
        /// </summary>
        /// <returns>it return the patientid</returns>
        public string Add()
        {
            
            // Each operation builds a fresh PatientDAC from a copy of this object. Changes the DAC
            // makes do not reach this object unless they are copied back.
            PatientDAC patientDAC = new PatientDAC(this);

            return patientDAC.InsertOne();

        }

        /// <summary>
        /// This function modifies the information of a patient.
        /// </summary>
        public Boolean Modify()
        {
            PatientDAC patientDAC = new PatientDAC(this);

            // True only if the stored procedure reports at least one affected row. A missing
            // PatientId gives false, not an exception.
            if (patientDAC.UpdateOne() > 0)
            {
                return true;
            }
            else
            {
                return false;

            }
        }
       
        /// <summary>
        /// This function modifies the last scanned date of a patient in the database.
        /// </summary>
        public Boolean ModifyLastScannedDate()
        {
            PatientDAC patientDAC = new PatientDAC(this);
            // Sends only PatientId and LastScannedDate, so set both before calling.
            return (patientDAC.UpdateLastScannedDate() > 0) ? true : false;
        }
        /// <summary>
        /// This function deletes a patient in the database.
        /// </summary>
        public Boolean Remove()
        {
            PatientDAC patientDAC = new PatientDAC(this);
            // False when no row matched PatientId.
            if (patientDAC.DeleteOne() > 0)
            {
                return true;
            }
            else
            {
                return false;

            }
        }

        /// <summary>
        /// This functions returns an individual patient.
        /// </summary>
        /// <returns></returns>
        public Boolean Load()
        {

            PatientDAC patientDAC = new PatientDAC(this);

            // SelectOne fills the DAC copy, and the Clone call below moves the loaded values back
            // onto this object. Without that step Load would return true but leave this object
            // unchanged.
            if (patientDAC.SelectOne())
            {
                //copy the information to the current Patient
                Clone(patientDAC);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This function returns all the patients.
        /// </summary>
        /// <returns></returns>
        public DataSet LoadAll()
        {
            // Only DoctorId is used, so the result holds all patients for that doctor and not for
            // the whole database.
            PatientDAC patientDAC = new PatientDAC(this);

            return patientDAC.SelectAll();
        }

        #endregion
        }
}
