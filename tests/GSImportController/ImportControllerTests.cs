/*
 * Tests build a small SQLite file in GaitScan's table layout and read it through ImportController.
 * Connect fills UsersSource from the practitioners table, and FilterDataSet with a practitioner ID
 * reports its counts as text through the callback passed to the constructor. One test checks that
 * a missing file and a plain text file are refused. The last test checks GetZoneLocalPressure from
 * the library reached through the GaitPlateLib alias.
 */
extern alias GaitPlateLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using GSImportController;
using welvario.logger;
using Xunit;
using GaitPlateLib::GaitPlate;

namespace Enterprise.Tests.GSImport
{
    /// <summary>Reading an old GaitScan database file (SQLite) for the import, as TCS's import screen does.</summary>
    public class ImportControllerTests
    {
        public ImportControllerTests()
        {
            if (LoggerAsync.Current == null)
                LoggerAsync.Init();
        }

        /// <summary>An old GaitScan file in its own table layout: practitioner 7 with two patients, three
        /// measurements and one scan; practitioner 8 with one patient and a scan.</summary>
        private static string OldDatabase()
        {
            // Each call makes a new temp folder, so no two tests share a database file.
            string file = Path.Combine(Programs.TempFolder(), "GaitScan.db");
            SQLiteConnection.CreateFile(file);
            using (var connection = new SQLiteConnection("Data Source=" + file + ";Version=3;"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // Practitioner 7 owns patients 1 and 2, measurements 11, 12 and 21, and data row
                // 100 through measurement 11. Practitioner 8 owns patient 3, measurement 31 and
                // data row 300.
                command.CommandText = @"
CREATE TABLE tblpractitioners (PractitionerID INTEGER PRIMARY KEY, FirstName TEXT, LastName TEXT, UserName TEXT, Password BLOB);
CREATE TABLE tblPatients (PatientID INTEGER PRIMARY KEY, PractitionerID INTEGER, FirstName TEXT, LastName TEXT, Title INTEGER,
  Sex INTEGER, Weight REAL, Dateofbirth INTEGER, Dateentered INTEGER, Address1 TEXT, Address2 TEXT, City TEXT, Email TEXT,
  Phone TEXT, PostalCode TEXT, ProvinceID INTEGER, Shoesize INTEGER);
CREATE TABLE tblmeasurements (PatientDetailID INTEGER PRIMARY KEY, PatientID INTEGER, GaitLeft TEXT, GaitRight TEXT, Notes TEXT, ChiefComplaint INTEGER);
CREATE TABLE tbldata (DataID INTEGER PRIMARY KEY, PatientDetailID INTEGER, SideId INTEGER, TypeID INTEGER, Date INTEGER, Data BLOB);
INSERT INTO tblpractitioners VALUES (7, 'Ann', 'Smith', 'ANN', x'0102'), (8, 'Bob', 'Jones', 'BOB', x'0304');
INSERT INTO tblPatients (PatientID, PractitionerID, FirstName, LastName, Dateofbirth) VALUES
  (1, 7, 'Carl', 'Young', 2524608000), (2, 7, 'Dora', 'Old', 2208988800), (3, 8, 'Eve', 'Other', 2208988800);
INSERT INTO tblmeasurements (PatientDetailID, PatientID, GaitLeft, Notes, ChiefComplaint) VALUES
  (11, 1, 'toe in', '', 25), (12, 1, 'straight', '', 0), (21, 2, '', '', 0), (31, 3, '', '', 0);
INSERT INTO tbldata VALUES (100, 11, 1, 4, 3600000000, x'00112233'), (300, 31, 1, 4, 3600000000, x'44');";
                command.ExecuteNonQuery();
            }
            return file;
        }

        [Fact]
        public void ReadsThePatientsFindingsAndScansOfTheSignedInPractitioner()
        {
            var status = new List<string>();
            var controller = new ImportController(status.Add);

            Assert.True(controller.Connect(OldDatabase()));
            // The test expects both practitioners, with ANN in the first row.
            Assert.Equal(new[] { "ANN", "BOB" }, new[] { controller.UsersSource.Rows[0]["UserName"], controller.UsersSource.Rows[1]["UserName"] });

            // From the rows above, practitioner 7 gives 2 patients, 3 measurements and 1 scan.
            // Patient 3, measurement 31 and data row 300 belong to practitioner 8 and must not be
            // counted.
            controller.FilterDataSet(7);
            Assert.Contains("2 patient(s) found", status);
            Assert.Contains("1 scan(s) found", status);
            Assert.Contains("3 examination finding(s) found", status);
        }

        [Fact]
        public void AFileThatIsNoGaitScanDatabaseIsRefused()
        {
            // A null status callback is passed because this test only calls Connect.
            var controller = new ImportController(null);
            string file = Path.Combine(Programs.TempFolder(), "notes.db");

            // The file does not exist yet at this point, and Connect returns false.
            Assert.False(controller.Connect(file));
            File.WriteAllText(file, "not a database");
            // Once the file exists but is not a database, Connect throws instead of returning
            // false.
            Assert.ThrowsAny<Exception>(() => controller.Connect(file));
            // After both failed attempts, no user table has been loaded.
            Assert.Null(controller.UsersSource);
        }

        [Fact]
        public void ZonePressureSamplesEveryFifthCellOfEveryFifthRow()
        {
            // Rows and columns 0, 5, ..., 320 give 65 by 65, so 4225 of the 104976 cells hold 1
            // and all others hold 0.
            var frame = new List<float>(new float[324 * 324]);
            for (int row = 0; row < 324; row += 5)
                for (int col = 0; col < 324; col += 5)
                    frame[row * 324 + col] = 1;
            // ZoneBuffer is all 1 with the frame's length, so every cell is in zone 1.
            var scan = new GaitScanMetric { ZoneBuffer = frame.ConvertAll(v => 1f), FramesBuffer = new[] { frame } };

            Assert.Equal(1f, DataHandler.GetZoneLocalPressure(scan, 0, 1));
        }
    }
}
