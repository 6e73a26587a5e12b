using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using BelleRo;
using BelleRo.View;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.BelleRoTests
{
    /// <summary>
    /// A package folder served by the build-version stand-in on 127.0.0.1, and BelleRo.FDB on the
    /// Firebird server that tests/run.sh starts on 127.0.0.1 (SYSDBA password from ISC_PASSWORD, else
    /// the test value run.sh gives it).
    /// </summary>
    public sealed class UpdaterFixture : IDisposable
    {
        /// <summary>
        /// The same password encrypts the served archive and goes into builds.json; the
        /// extract-failure test prefixes "wrong-" to it.
        /// </summary>
        public const string Password = "pkg-secret";
        public readonly string Root = Path.Combine(Path.GetTempPath(), "belle-" + Guid.NewGuid().ToString("N"));
        public readonly string Prefix;
        private readonly BuildVersionServer.BuildVersionServer server;
        private readonly string publicFolder = Environment.GetEnvironmentVariable("public");

        public UpdaterFixture()
        {
            var served = Directory.CreateDirectory(Path.Combine(Root, "served")).FullName;
            Directory.CreateDirectory(Path.Combine(Root, "setup"));
            // Root is opened to every user because each test's database file is created under it
            // by the Firebird server process.
            Run("chmod", "777 " + Root);
            File.WriteAllText(Path.Combine(Root, "setup", "Setup.exe"), "installer");
            // The checksum in builds.json is taken after this, over the encrypted archive's bytes.
            Run("7z", "a -p" + Password + " " + Path.Combine(served, "TCS_2.0.0.0.7z") + " " + Path.Combine(Root, "setup", "Setup.exe"));
            // The trailing slash matters: package and API URLs are built by appending names to
            // Prefix.
            Prefix = "http://127.0.0.1:" + Programs.FreePort() + "/";
            File.WriteAllText(Path.Combine(served, "builds.json"), new JArray(new JObject
            {
                ["checksum"] = Sha256(Path.Combine(served, "TCS_2.0.0.0.7z")), ["build_version"] = "2.0.0.0",
                ["cdn_bloburl"] = Prefix + "TCS_2.0.0.0.7z", ["minimum_version"] = "1.0",
                ["install_command"] = "", ["zip_password"] = Password
            }).ToString());
            server = new BuildVersionServer.BuildVersionServer(Prefix, served);
            // GetResponse leaves its response open, which under Mono keeps a connection busy.
            ServicePointManager.FindServicePoint(new Uri(Prefix)).ConnectionLimit = 16;

            // BelleRo reads these once from app.config and the environment.
            Environment.SetEnvironmentVariable("public", publicFolder ?? Root);
            SetStatic(typeof(BelleRoDBAccess), "databaseSetting", "DataSource=127.0.0.1;ServerType=0;User=" +
                (Environment.GetEnvironmentVariable("ISC_USER") ?? "SYSDBA") + ";Password=" + (Environment.GetEnvironmentVariable("ISC_PASSWORD") ?? "YOUR_DB_PASSWORD") + ";");
            SetStatic(typeof(DownloadPackage), "buildVersionApi", Prefix + "buildversion");
        }

        /// <summary>
        /// GetField gives null for a field that does not exist, so a renamed BelleRo field fails
        /// the fixture with a NullReferenceException.
        /// </summary>
        public static void SetStatic(Type type, string field, object value) =>
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);

        public static string Sha256(string file)
        {
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(file))).Replace("-", "").ToLowerInvariant();
        }

        private static void Run(string file, string arguments)
        {
            using (var p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Output is drained before waiting, since a full redirected pipe would block the
                // tool and WaitForExit would never return.
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
        }

        public void Dispose()
        {
            server.Dispose();
            // A null value removes the variable again when it was not set before the fixture.
            Environment.SetEnvironmentVariable("public", publicFolder);
            Directory.Delete(Root, true);
        }
    }

    public class UpdaterTests : IClassFixture<UpdaterFixture>
    {
        private readonly UpdaterFixture fixture;
        private readonly string downloads;

        /// <summary>
        /// xUnit builds this class anew for each test, so every test gets fresh static paths while
        /// the fixture is shared.
        /// </summary>
        public UpdaterTests(UpdaterFixture fixture)
        {
            this.fixture = fixture;
            // A database and download folder of its own for each test.
            var test = Path.Combine(fixture.Root, Guid.NewGuid().ToString("N"));
            UpdaterFixture.SetStatic(typeof(BelleRoDBAccess), "firebirdDBPath", test + ".FDB");
            // The folder is not created here; CheckWithCurrentBuild relies on it staying absent.
            UpdaterFixture.SetStatic(typeof(DownloadPackage), "zipDownloadPath", downloads = test + "-OBDAVIO");
        }

        // TaskTrayApplicationContext.CheckForUpdates: post the running build, download, extract, record.
        [Fact]
        public void CheckFindsNewerBuild_DownloadsExtractsAndRecordsIt()
        {
            var current = new Version(AboutBox.AssemblyVersion);
            var minimum = current.Major + "." + current.Minor;
            var response = DownloadPackage.GetResponse(minimum, AboutBox.AssemblyVersion);

            Assert.True(DownloadPackage.DownloadPackageFromAzureSQL(minimum, response));
            Assert.True(File.Exists(Path.Combine(PackageDetails.ExtractPath, "Setup.exe")));
            // The archive is gone once extracted.
            Assert.False(File.Exists(PackageDetails.PackagePath));
            Assert.Contains(BelleRoDBAccess.GetPackageDetails(), p => p.BuildVersion == "2.0.0.0" && p.DownloadPath == PackageDetails.ExtractPath);
        }

        // The same check when the package does not extract: nothing is recorded.
        [Fact]
        public void PackageThatFailsToExtract_IsNotRecorded()
        {
            var package = Path.Combine(fixture.Root, "served", "TCS_2.0.0.0.7z");
            var builds = new JArray(new JObject
            {
                ["checksum"] = UpdaterFixture.Sha256(package), ["build_version"] = "2.0.0.0",
                ["cdn_bloburl"] = fixture.Prefix + "TCS_2.0.0.0.7z", ["minimum_version"] = "1.0",
                ["install_command"] = "", ["zip_password"] = "wrong-" + UpdaterFixture.Password
            });
            // The builds JSON text becomes the single string element of an array, e.g.
            // ["[{...}]"].
            var response = new JArray(builds.ToString()).ToString();

            // The checksum still matches, so the download is accepted and fails only at extraction
            // with the wrong password.
            Assert.ThrowsAny<Exception>(() => DownloadPackage.DownloadPackageFromAzureSQL("1.0", response));
            Assert.Empty(BelleRoDBAccess.GetPackageDetails());
        }

        // The same check when the running build is the newest.
        [Fact]
        public void CheckWithCurrentBuild_DownloadsNothing()
        {
            // The running build equals the only served build, 2.0.0.0.
            var response = DownloadPackage.GetResponse("2.0", "2.0.0.0");

            Assert.False(DownloadPackage.DownloadPackageFromAzureSQL("2.0", response));
            Assert.False(Directory.Exists(downloads));
            Assert.Empty(BelleRoDBAccess.GetPackageDetails());
        }

        // UpdateTCSViewModel.UpdateTCSSetup: the pending package that the installed version may take is
        // installed, and the database then holds it as the installed build.
        [Fact]
        public void InstallTakesThePackageThatFitsTheInstalledVersion()
        {
            BelleRoDBAccess.UpdateDownloadDetail("4.1.0.0", "4.1", fixture.Root, true, false);
            BelleRoDBAccess.UpdateDownloadDetail("4.2.0.0", "4.0", Path.Combine(fixture.Root, "TCS_4.2.0.0"), false, true);
            BelleRoDBAccess.UpdateDownloadDetail("4.3.0.0", "4.2", Path.Combine(fixture.Root, "TCS_4.3.0.0"), false, true);
            string installedMinVersion = string.Empty, rowID = string.Empty;

            var package = BelleRoDBAccess.GetTCSPackageDetails(ref installedMinVersion, ref rowID);
            BelleRoDBAccess.RemoveInstalledPackageFromDB(rowID);
            BelleRoDBAccess.UpdateInstalledInDB(package.BuildVersion, package.MinimumVersion, package.DownloadPath);

            Assert.Equal("4.1", installedMinVersion);
            Assert.Equal("4.2.0.0", package.BuildVersion);
            Assert.Equal("4.2.0.0", BelleRoDBAccess.GetInstalledVersion());
            Assert.Equal(new[] { "4.3.0.0" }, BelleRoDBAccess.GetPackageDetails().Select(p => p.BuildVersion));
        }

        // DownloadPackage.CompareFiles: the SHA-256 check by which ProcessMessagesAsync refuses a pushed package.
        [Fact]
        public void PackageWhoseChecksumDiffers_IsRefused()
        {
            var compareFiles = typeof(DownloadPackage).GetMethod("CompareFiles", BindingFlags.Static | BindingFlags.NonPublic);
            var package = Path.Combine(fixture.Root, "served", "TCS_2.0.0.0.7z");

            Assert.True((bool)compareFiles.Invoke(null, new object[] { package, UpdaterFixture.Sha256(package) }));
            // A digest of the right length that differs from the package's.
            Assert.False((bool)compareFiles.Invoke(null, new object[] { package, new string('0', 64) }));
        }
    }
}
