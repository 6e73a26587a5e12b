using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using OBDAVIO;
using Xunit;

namespace Enterprise.Tests
{
    public class UpdateCheckTests
    {
        [Fact]
        public void TheInstalledSoftwareVersionIsTheHighestOfThisComputerByNumberNotByText()
        {
            TcsDatabase.Use();
            // A computer of its own, so that versions which other tests record for this machine don't count.
            string computer = "pc-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (var v in new[] { "2.0.9.0", "2.0.10.0", "2.0.2.0" })
                Assert.True(new Facade.Version { Version = v, Type = "Software", ComputerName = computer, ComputerUser = "t", Severity = "L", FileName = "TCS.exe", ActivedOn = DateTime.Now }.Add());
            // A higher version recorded for another computer, which the filter below must drop.
            new Facade.Version { Version = "9.0.0.0", Type = "Software", ComputerName = "another-pc", ComputerUser = "t", Severity = "L", FileName = "TCS.exe", ActivedOn = DateTime.Now }.Add();

            // As Updater.CheckSoftwareUpdate takes this computer's installed version.
            var rows = Facade.Helper.FilteredParentTable(new Facade.Version().LoadAll().Tables[0], $"(Type = 'Software') and (ComputerName = '{computer}')");
            Assert.Equal("2.0.10.0", VersionTraecker.GetLatestVersions(rows, "Version"));
        }

        [Fact]
        public void AResourceUpdatePackageIsDecryptedAndItsNewResourcesAdded()
        {
            TcsDatabase.Use();
            const string key = "k3y-tcs!";
            string name = "Heel " + Guid.NewGuid().ToString("N").Substring(0, 12);
            // Fields are joined with ';'. The unique name lets the Select below find only the row
            // added here.
            string line = string.Join(";", Guid.NewGuid().ToString(), name, "12", "0", "heel.pdf", "Brochures", "heel.png", "", "3",
                Convert.ToBase64String(new byte[] { 1, 2, 3 }), "", "", "PDF", "", "true", "I");
            byte[] plain = Encoding.UTF8.GetBytes("<Version>1.3.0.1</Version>\r\n<TCS:ResourceXml>" + line + "</TCS:ResourceXml>\r\n");
            // The 8-character key gives the 8 bytes DES needs and is also used as the IV.
            var des = new DESCryptoServiceProvider { Key = Encoding.ASCII.GetBytes(key), IV = Encoding.ASCII.GetBytes(key) };
            var package = new MemoryStream(des.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));

            Assert.True(VersionTraecker.DecryptResources(package, key, null));

            var added = new Facade.Resource().LoadAll().Tables[0].Select($"ResourceName = '{name}'");
            Assert.Single(added);
            Assert.Equal("Brochures", added[0]["ResourceCategory"].ToString().Trim());
        }
    }
}
