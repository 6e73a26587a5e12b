using System;
using System.Data;
using Facade;
using Xunit;

namespace Enterprise.Tests
{
    public class FacadeDatabaseTests
    {
        public FacadeDatabaseTests() => Database.Use();

        [Fact]
        public void SavedPatientIsFoundAgainByTheSearch()
        {
            // A new doctor id means LoadAll returns only the patient added by this test.
            string doctor = Guid.NewGuid().ToString();
            var patient = new Patient { DoctorId = doctor, FirstName = "Mia", LastName = "O'Hara", DOB = new DateTime(1990, 2, 3), CreatedDate = DateTime.Today };
            // Add returns the new key. It is written back so that the search, Load and Remove all
            // use it.
            patient.PatientId = patient.Add();

            DataTable all = new Patient { DoctorId = doctor }.LoadAll().Tables[0];
            // Inside the filter literal the apostrophe is doubled, so this matches "O'Hara"
            // exactly.
            DataTable found = Helper.FilteredParentTable(all, "[LastName] = 'O''Hara'", "FirstName");
            Assert.Equal(patient.PatientId, found.Rows[0]["PatientId"]);
            // The filter compares whole values, so "Hara" does not match "O'Hara".
            Assert.Empty(Helper.FilteredParentTable(all, "[LastName] = 'Hara'").Rows);

            var loaded = new Patient { PatientId = patient.PatientId };
            Assert.True(loaded.Load());
            Assert.Equal("Mia", loaded.FirstName);
            Assert.True(loaded.Remove());
        }

        [Fact]
        public void ScanWithItsImagesIsSavedAndLoaded()
        {
            string patient = new Patient { FirstName = "Eli", LastName = "Ng", DOB = new DateTime(1975, 6, 7), CreatedDate = DateTime.Today }.Add();
            var scan = new Scan { ScanId = Guid.NewGuid().ToString(), PatientId = patient, DoctorId = "dr-2", TypeId = 3, CreatedOn = DateTime.Today };
            // Success here is shown by a non-empty return value.
            Assert.NotEqual("", scan.Add());
            byte[] left = { 9, 8, 7 }, right = { 1, 2 };
            Assert.True(new ScanImage { ScanId = scan.ScanId, LeftImage = left, RightImage = right }.Add());

            DataRow images = new ScanImage { ScanId = scan.ScanId }.LoadLeft_RightImagesByScanID().Tables[0].Rows[0];
            Assert.Equal(left, (byte[])images["LeftImage"]);
            Assert.Equal(right, (byte[])images["RightImage"]);
        }

        [Fact]
        public void GaitScanDetailsOfTheReportCarryThePatientsNamesAndAgeOnTheScanDate()
        {
            string patient = new Patient { FirstName = "Ada", LastName = "Lind", DOB = new DateTime(1980, 9, 15), CreatedDate = DateTime.Today }.Add();
            string scanId = new GaitScan { PatientId = patient, DoctorId = "dr-3", CreatedDate = new DateTime(2020, 9, 14) }.Add();

            DataRow details = new GaitScan { ScanId = scanId }.LoadDS().Tables[0].Rows[0];
            // The scan date of 2020-09-14 is one day before the 40th birthday, so the age is 39.
            // Age is counted at the scan date, not at today's date.
            Assert.Equal(new object[] { "Ada", "Lind", 39, new DateTime(1980, 9, 15) }, new[] { details["FirstName"], details["LastName"], details["Age"], details["DOB"] });
        }

        [Fact]
        public void ExaminationLoadsTheWeightBearingArchHeightOfEachFoot()
        {
            string left = new Examination { ArchHeightWBId = 1, ArchHeightNWBId = 3 }.AddDetail();
            string right = new Examination { ArchHeightWBId = 2, ArchHeightNWBId = 3 }.AddDetail();
            string scanId = Guid.NewGuid().ToString();
            Assert.True(new Examination { ScanId = scanId, LeftId = left, RightId = right }.Add());

            var loaded = new Examination { ScanId = scanId };
            Assert.True(loaded.Load());
            // WB id 1 gives "High Arch", 2 gives "Medium Arch" and 3 gives "Low Arch". Values are
            // read in the order left WB, left NWB, right WB, right NWB.
            Assert.Equal(new[] { "High Arch", "Low Arch", "Medium Arch", "Low Arch" },
                new[] { loaded.LeftArchHeightWB, loaded.LeftArchHeightNWB, loaded.RightArchHeightWB, loaded.RightArchHeightNWB });
        }

        [Fact]
        public void AddModOfAnOrderLineIsStoredWithTheLine()
        {
            var order = new Order { OrderId = Guid.NewGuid().ToString(), OrderDetailId = Guid.NewGuid().ToString() };
            Assert.True(order.AddDetail());

            order.AddModId = "am-1";
            order.AddModDetailId = "amd-1";
            // The add-mod row reuses the order and detail ids set above, after the line itself was
            // stored.
            Assert.True(order.AddDetailAddMod());
        }
    }
}
