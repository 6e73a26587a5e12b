using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Data;
using Model;
using OBDAVIO;
using OBDAVIO.Functions;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The gait-plate and flatbed jobs of TCS, below their WPF windows.</summary>
    public class ScanningTests
    {
        public ScanningTests()
        {
            TcsDatabase.Use();
        }

        [Fact]
        public void DynamicScanIsTakenFromThePlateStoredAndReadBack()
        {
            AppSettings.RunWithAgent = true;
            using (new PlateAgent.PlateAgent())
            {
                Assert.Equal(0, PlateHandler.Authenticate("PLATE_HANDLER_AUTH_KEY"));
                Assert.True(PlateHandler.Connect());
                PlateHandler.CleanMemory();
                var scan = new GaitScanData { ProtocolId = 1 };
                scan.StoreId = PlateHandler.StartNewMeasurement(1, 24, out int status);
                for (DateTime end = DateTime.Now.AddSeconds(20); !scan.IsMeasurementCompleted && DateTime.Now < end; Thread.Sleep(50))
                    PlateHandler.PreviewDynamicDevice(scan);

                byte[] stored = GaitScanFunctions.SetScannedData(scan);
                GaitScanData back = GaitScanFunctions.RetrieveGaitScanData(stored, 1);

                Assert.NotEmpty(stored);
                Assert.Equal(scan.NumberOfFrames, back.NumberOfFrames);
                Assert.Equal(scan.COPPoints.Count, back.COPPoints.Count);
                Assert.Equal(scan.MaximumPressure, back.MaximumPressure, 1);
            }
        }

        [Fact]
        public void PlateWithoutLicenceIsNotCountedAsConnected()
        {
            Globals.User = new Facade.User { UserId = Guid.NewGuid().ToString(), AccountNumber = "A1" };
            Assert.False(GaitScanFunctions.VerifyGaitscanLicense(false));
        }

        [Fact]
        public void FlatbedScanGivesThePageAtTheSetSize()
        {
            WIA.DeviceManager.PlugIn("{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0009", "HP Scanjet G4010");
            WIAScanners.WIAStatic.DeviceId = "{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0009";

            using (System.Drawing.Bitmap page = new Scanner(new ScannerSetting()).Scan())
                Assert.Equal(new System.Drawing.Size(1700, 2400), page.Size);
        }

        [Fact]
        public void PainPointsAreStoredAsTextAndReadBack()
        {
            var pain = new Dictionary<Point, int> { { new Point(10, 20), 3 }, { new Point(5, 7), 8 } };
            Assert.Equal(pain, FlatbedHelper.ConvertStringToPain(FlatbedHelper.ConvertPainToString(pain)));
        }
    }
}
