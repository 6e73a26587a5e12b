/*
 * Cleans up and reads an SQLite database file, named by a path passed on every call, using plain
 * SQL text sent through SQLiteHelperDAC. DeleteNonParentData removes rows whose parent row no
 * longer exists. The select methods each return one whole table as a DataSet.
 */
using System.Data;
using System.Data.SQLite;

namespace DataAccess
{
    public class SQLiteDAC
    {
        public const string patientWithoutPractioners = "Delete from tblPatients where PractitionerID not in (Select PractitionerID from tblpractitioners)";
        public const string measurementWithoutPatients = "Delete from tblmeasurements where PatientID not in (Select PatientID from tblPatients)";
        public const string scanWithoutMeasurement = "Delete from tblData where PatientDetailId not in (Select PatientDetailID from tblmeasurements)";
        public const string orderWithoutMeasurement = "Delete from tblorders where PatientDetailId not in (Select PatientDetailID from tblmeasurements)";
        public SQLiteDAC() { }

        /// <summary>
        /// The order matters. Deleting patients without practitioners can leave measurements
        /// without patients, which the next statement removes. That in turn can leave scan data and
        /// orders without measurements, which the last two statements remove.
        /// </summary>
        string[] commandArray = new string[] { patientWithoutPractioners, measurementWithoutPatients, scanWithoutMeasurement, orderWithoutMeasurement };
        public void DeleteNonParentData(string file)
        {           
            // Each statement opens its own connection, so an exception partway through leaves the
            // earlier deletions in place.
            foreach (string com in commandArray)
            {
                SQLiteHelperDAC.ExecSPNonQueryWithParameters(com, null, file);
            }
            

        }

        public DataSet SelectAllPatients(string file)
        {
            return SQLiteHelperDAC.ExecSPWithParameters("Select tblPatients.* From tblPatients", null, file);

        }

        public DataSet SelectAllPractitioners(string file)
        {
            return SQLiteHelperDAC.ExecSPWithParameters("Select * From tblpractitioners", null, file);
        }

        public DataSet SelectAllMeasurements(string file)
        {
            return SQLiteHelperDAC.ExecSPWithParameters("Select * From tblmeasurements", null, file); ;
        }

        public DataSet SelectAllScanData(string file)
        {
            return SQLiteHelperDAC.ExecSPWithParameters("Select * From tbldata", null, file);
        }

        public DataSet SelectAllOrders(string file)
        {
            return SQLiteHelperDAC.ExecSPWithParameters("Select * From tblorders", null, file);
        }

        public DataSet SelectAllGaitScanData(string file)
        {
            // Runs the same query against tbldata as SelectAllScanData.
            return SQLiteHelperDAC.ExecSPWithParameters("Select * from tbldata", null, file);
        }
               
        
    }
}
