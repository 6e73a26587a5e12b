using System.Data;
using System.Data.SQLite;
using DataAccess;

namespace GSImportController.DataAccess
{
    /// <summary>
    /// Reads an old GaitScan database file (tblpractitioners, tblPatients, tblmeasurements, tbldata) through
    /// DataAccess's SQLiteHelperDAC, the rows of one practitioner at a time.
    /// </summary>
    public class SqLiteDAC
    {
        private readonly string _fileName;

        public SqLiteDAC(string fileName)
        {
            _fileName = fileName;
        }

        private DataTable Select(string sql, int practitionerId = 0)
        {
            var parameters = new[] { new SQLiteParameter("@PractitionerID", practitionerId) };
            return SQLiteHelperDAC.ExecSPWithParameters(sql, parameters, _fileName).Tables[0];
        }

        public DataTable SelectPractitioners()
        {
            return Select("SELECT * FROM tblpractitioners");
        }

        public DataTable SelectPatients(int practitionerId)
        {
            return Select("SELECT * FROM tblPatients WHERE PractitionerID = @PractitionerID", practitionerId);
        }

        /// <summary>One row per patient: PatientID and the comma-separated PatientDetailIDs of its measurements.</summary>
        public DataTable SelectPatientDetailIds(int practitionerId)
        {
            // group_concat separates ids with commas and guarantees no order. Because of the inner
            // join, patients without measurements produce no row.
            return Select("SELECT m.PatientID, group_concat(m.PatientDetailID) FROM tblmeasurements m " +
                          "JOIN tblPatients p ON p.PatientID = m.PatientID WHERE p.PractitionerID = @PractitionerID " +
                          "GROUP BY m.PatientID", practitionerId);
        }

        public DataTable ScansByPractitioner(int practitionerId)
        {
            // Returns one row per tbldata row, with all of its columns plus the owning PatientID.
            // Rows without a matching measurement and patient are dropped.
            return Select("SELECT d.*, m.PatientID FROM tbldata d " +
                          "JOIN tblmeasurements m ON m.PatientDetailID = d.PatientDetailID " +
                          "JOIN tblPatients p ON p.PatientID = m.PatientID WHERE p.PractitionerID = @PractitionerID",
                          practitionerId);
        }

        public DataTable SelectMeasurments(int practitionerId)
        {
            return Select("SELECT m.* FROM tblmeasurements m JOIN tblPatients p ON p.PatientID = m.PatientID " +
                          "WHERE p.PractitionerID = @PractitionerID", practitionerId);
        }
    }
}
