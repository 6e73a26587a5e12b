using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using OBDAVIO;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The flatbed jobs of TCS below their WPF windows, with the simulated WIA scanner.</summary>
    public class FlatbedTests
    {
        [Fact]
        public void ScanOfTheChosenScannerIsSavedAndReturnedAtTheSetSize()
        {
            TcsDatabase.Use();
            const string id = "{5A3C0E2F-0C8B-4D1E-9F47-3B6A2D9E1C55}\\0000", name = "HP Scanjet 4850 (flatbed tests)";
            Assert.NotEmpty(WIAScanners.WIAStatic.KnownScanners); // and WIAStatic now hears plug-ins
            welvario.system.RegistryMaintenance.WriteRegistryKey("SOFTWARE\\TCS\\Preferences", "Scanner", "");
            WIA.DeviceManager.PlugIn(id, name);
            // The status bar reads the chosen scanner back from here at the next start.
            Assert.Equal(name, welvario.system.RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences", "Scanner"));

            // Scan saves the page to ScannerSetting.ScanImageFile and returns it loaded from there.
            using (System.Drawing.Bitmap page = new Scanner(new ScannerSetting { DPI = 100 }).Scan())
                Assert.Equal(new System.Drawing.Size(850, 1200), page.Size);

            WIA.DeviceManager.Unplug(id);
            Assert.Null(new Scanner(new ScannerSetting()).Scan());
        }

        [Fact]
        public void ScanLeaningOverIsTurnedUprightByTheCorrectionAngle()
        {
            // A foot 21 px wide whose centre moves 20 px left over 100 rows; the correction turns
            // it by -atan(0.2) when the upper centre lies to the right.
            var scan = new int[101, 201];
            for (int y = 0; y < 201; y++)
                for (int x = 60 - y / 5; x <= 80 - y / 5; x++)
                    scan[x, y] = -1;
            int[,] upright = ImageProcessing.Rotate(-Math.Atan(0.2), scan);
            Assert.Equal(21, upright.GetLength(0));
        }

        [Fact]
        public void LandmarksAndPainPointsReadBackUnderADecimalCommaLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de");
            try
            {
                var marks = new Dictionary<string, Point> { { "Heel", new Point(450, 1725) }, { "1st", new Point(610.5, 800.25) } };
                Assert.Equal(marks, FlatbedHelper.ConvertStringToLandMarks(FlatbedHelper.ConvertLandMarksToString(marks)));
                var pain = new Dictionary<Point, int> { { new Point(12.5, 7.25), 3 } };
                Assert.Equal(pain, FlatbedHelper.ConvertStringToPain(FlatbedHelper.ConvertPainToString(pain)));
                // Text stored by an English-language installation reads the same.
                Assert.Equal(new Point(1.5, 2), FlatbedHelper.ConvertStringToLandMarks("Heel,1.5,2;")["Heel"]);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ShoeSizeTableAnswersTheNumericLookupsOfTheSizeDetection()
        {
            // FlatbedFunctions.CalculateShoeSize (not loadable here: its class holds WPF fields)
            // reads HeeltoBallLength_inches and filters "USSizes = <whole size>".
            TcsDatabase.Use();
            DataTable men = Facade.Helper.FilteredParentTable(Facade.Helper.GetTable("spShoeSizeSelectAll"), "Gender = 'M'", "FootLength_inches");
            DataRow nine = Facade.Helper.FilteredParentTable(men, "USSizes = 9", "").Rows[0];
            Assert.Equal(42.0, nine["EURSizes"]);
            Assert.NotEqual(DBNull.Value, nine["HeeltoBallLength_inches"]);
        }

        [Fact]
        public void RulerUnitsConvertScreenLengthsToInchesAndCentimetres()
        {
            Assert.Equal(2.0, DipHelper.DipToInch(192), 10);
            Assert.Equal(5.08, DipHelper.DipToCm(192), 10);
            Assert.Equal(192, DipHelper.CmToDip(5.08), 10);
            Assert.Equal(192, DipHelper.InchToDip(2), 10);
        }
    }
}
