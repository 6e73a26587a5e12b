using System;
using System.Data;
using DataAccess;
using Xunit;

namespace Enterprise.Tests
{
    public class ScanDACTests
    {
        public ScanDACTests() => Database.Use();

        [Fact]
        public void ScanIsStoredWithItsImagesAndReadBack()
        {
            // A patient with no doctor is enough to own a scan.
            string patient = new PatientDAC { FirstName = "Tom", LastName = "Orr", DOB = new DateTime(1970, 1, 1), CreatedDate = DateTime.Today }.InsertOne();
            string scanId = Guid.NewGuid().ToString();
            Assert.NotEqual("", new ScanDAC { ScanId = scanId, PatientId = patient, DoctorId = "dr-1", TypeId = 3, CreatedOn = new DateTime(2024, 3, 4) }.InsertOne());

            // 250 checks a byte above 127 survives; 70000 bytes exceed 65535, so the blob cannot
            // fit a 16-bit length.
            byte[] left = { 1, 2, 3, 250 }, stat = new byte[70000];
            // A fixed seed keeps the image bytes the same on every run.
            new Random(1).NextBytes(stat);
            Assert.Equal(1, new ScanImageDAC { ScanId = scanId, LeftImage = left, StaticImage = stat }.InsertOne());

            DataRow images = new ScanImageDAC { ScanId = scanId }.SelectOne().Tables[0].Rows[0];
            Assert.Equal(left, (byte[])images["LeftImage"]);
            Assert.Equal(stat, (byte[])images["StaticImage"]);
            // An image never set is stored as NULL.
            Assert.Equal(DBNull.Value, images["RightImage"]);

            var scan = new ScanDAC { ScanId = scanId };
            Assert.True(scan.SelectOne());
            Assert.Equal(patient, scan.PatientId);
            Assert.Equal("Tom Orr", scan.FullName);
            Assert.Equal(new DateTime(2024, 3, 4), scan.CreatedOn);

            Assert.Equal(1, new ScanImageDAC { ScanId = scanId }.DeleteOne());
            Assert.Equal(1, scan.DeleteOne());
            Assert.False(new ScanDAC { ScanId = scanId }.SelectOne());
        }
    }
}
