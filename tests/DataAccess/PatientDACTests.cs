using System;
using System.Linq;
using DataAccess;
using Xunit;

namespace Enterprise.Tests
{
    public class PatientDACTests
    {
        public PatientDACTests() => Database.Use();

        [Fact]
        public void PatientIsAddedReadChangedListedAndDeleted()
        {
            // A fresh doctor id, so SelectAll below lists only this patient.
            string doctor = Guid.NewGuid().ToString();
            var patient = new PatientDAC { DoctorId = doctor, FirstName = "Ann", LastName = "Lee", Gender = "F",
                DOB = new DateTime(1980, 5, 17), Weight = 61.5f, CreatedDate = DateTime.Today, City = "Graz" };
            string id = patient.InsertOne();
            Assert.NotEqual("", id);

            var read = new PatientDAC { PatientId = id };
            Assert.True(read.SelectOne());
            // FullName is first and last name joined by a space.
            Assert.Equal("Ann Lee", read.FullName);
            Assert.Equal(new DateTime(1980, 5, 17), read.DOB);
            // 61.5 is exact in a float, so the round trip can be compared exactly.
            Assert.Equal(61.5f, read.Weight);

            read.City = "Linz";
            // UpdateOne gives the number of rows changed, one for this patient.
            Assert.Equal(1, read.UpdateOne());
            read.LastScannedDate = new DateTime(2024, 1, 2);
            Assert.Equal(1, read.UpdateLastScannedDate());
            var again = new PatientDAC { PatientId = id };
            again.SelectOne();
            Assert.Equal("Linz", again.City);
            Assert.Equal(new DateTime(2024, 1, 2), again.LastScannedDate);

            var list = new PatientDAC { DoctorId = doctor }.SelectAll().Tables[0];
            Assert.Equal(id, list.Rows.Cast<System.Data.DataRow>().Single()["PatientId"]);

            Assert.Equal(1, again.DeleteOne());
            Assert.False(new PatientDAC { PatientId = id }.SelectOne());
        }
    }
}
