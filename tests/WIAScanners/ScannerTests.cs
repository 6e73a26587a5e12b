using System.Drawing;
using System.Linq;
using WIAScanners;
using Xunit;

namespace Enterprise.Tests
{
    public class ScannerTests
    {
        public ScannerTests()
        {
            // Every test loads the test database first, because the supported scanners are read
            // from it.
            Database.Use();
        }

        [Fact]
        public void SupportedScannersLoadFromTheDatabase()
        {
            // The order follows the stored rows, and case is kept as stored.
            Assert.Equal(new[] { "HP Scanjet G4010", "hp scanjet 8200", "HP Scanjet 4850" },
                WIAStatic.SupportedDevices.Select(s => s.ScannerDescription));
            Assert.Equal(3, WIAStatic.KnownScanners.Count);
        }

        [Fact]
        public void KnownDeviceIsRecognisedByIdAndNameAndAnUnknownOneIsNot()
        {
            WIA.DeviceManager.PlugIn("{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0001", "HP Scanjet G4010 (USB)");
            WIA.DeviceManager.PlugIn("{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0002", "Canon LiDE 220");

            // Being plugged in does not make a device known. Its name must match a supported
            // description.
            Assert.False(WIAStatic.CheckKnownDevicesByID("{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0002"));
            Assert.True(WIAStatic.CheckKnownDevicesByID("{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0001"));
            // A recognised ID records the device's full WIA name, suffix included, as the chosen
            // scanner.
            Assert.Equal("HP Scanjet G4010 (USB)", Model.AppSettings.Scanner);
            // A device name with extra text after a supported description still counts as that
            // scanner.
            Assert.True(WIAStatic.CheckKnownDevicesByName("HP Scanjet G4010"));
            Assert.False(WIAStatic.CheckKnownDevicesByName("Canon LiDE 220"));
        }

        [Fact]
        public void ConnectEventOfAKnownDeviceReachesTheApplication()
        {
            string connected = null;
            // The event is static, so this handler stays attached for the later tests too.
            WIAStatic.DeviceConnected += (s, e) => connected = e.DeviceID;
            WIA.DeviceManager.PlugIn("{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0003", "hp scanjet 8200 series");
            Assert.Equal("{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0003", connected);
        }

        [Fact]
        public void ScanIsCroppedToTheStandardSize()
        {
            // The rectangle lies inside the 1700 x 2400 scan (right edge 1610, bottom 2320), yet
            // the 1600 x 2300 crop must come out at StandardImageSize.
            var device = new KnownDevice("HP Scanjet G4010", KnownDevice.DeviceType.WiaScanner, KnownDevice.CropStyle.Static, new Rectangle(10, 20, 1600, 2300));
            using (var scan = new Bitmap(1700, 2400))
            using (Image cropped = device.CropToStandardSize(scan))
                Assert.Equal(KnownDevice.StandardImageSize, cropped.Size);
            // An empty crop rectangle is refused when the device is built, not when it crops.
            Assert.Throws<System.ArgumentException>(() => new KnownDevice("HP Scanjet G4010", KnownDevice.DeviceType.WiaScanner, KnownDevice.CropStyle.Static, Rectangle.Empty));
        }

        [Fact]
        public void BlankScanIsCroppedDynamicallyToTheStandardSize()
        {
            // An all-white scan gives the dynamic crop no content to work from, and the output
            // size must not depend on that.
            var device = new KnownDevice("HP Scanjet G4010", KnownDevice.DeviceType.WiaScanner, KnownDevice.CropStyle.Dynamic, new Rectangle(0, 0, 300, 300));
            using (var scan = new Bitmap(400, 400))
            {
                using (var g = Graphics.FromImage(scan))
                    g.Clear(Color.White);
                using (Image cropped = device.CropToStandardSize(scan))
                    Assert.Equal(KnownDevice.StandardImageSize, cropped.Size);
            }
        }
    }
}
