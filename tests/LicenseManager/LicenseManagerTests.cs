using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using LicenseManager.BLL;
using TCSServices.DataContracts;
using Xunit;

namespace Enterprise.Tests.LicenseManagerTests
{
    /// <summary>Runs LicenseManager's controllers in an AppDomain whose config points the registration service at the stand-in.</summary>
    public class RegistrationClient : MarshalByRefObject
    {
        /// <summary>
        /// Runs inside the separate AppDomain. The logger and the certificate callback set here
        /// stay in that domain.
        /// </summary>
        public string Run(string thumbprint)
        {
            welvario.logger.LoggerAsync.Init();
            // The stand-in's certificate is self-signed: trust that one certificate only.
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, e) => cert.GetCertHashString() == thumbprint;
            SvcExecutionErrorType registerResult, updateResult;
            var manager = new LicenseController(null, "ACC-1");
            // On refusal the returned admin id is Guid.Empty, while the out result still reports
            // the call itself.
            Guid adminId = manager.RegisterAccount(new AccountDTO { AccountNo = "ACC-1", ServicePassword = "pw", AdminUser = new UserDTO { UserName = "admin", Password = "pw" } }, "en", out registerResult);
            // UpdateLicense asks the service through this call before it touches the devices.
            var accountInfo = new TCSRegistrationServiceController().GetAccountInfo("ACC-1", "pw", out updateResult);
            // Only a string crosses back to the calling domain. The account info is reduced to
            // whether it is null.
            return string.Join("|", adminId, registerResult, accountInfo == null, updateResult);
        }

        public static string RunAgainst(RegistrationServiceHost.RegistrationServiceHost host)
        {
            // The assemblies are copied into a fresh folder, which becomes the new domain's
            // ApplicationBase so they are loaded from there.
            var bin = Path.GetDirectoryName(typeof(RegistrationClient).Assembly.Location);
            var dir = Path.Combine(Path.GetTempPath(), "lic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var name in new[] { "LicenseManager", "TCSServices", "Data", "Facade", "Model", "welvario.logger", "welvario.network", "log4net", "Enterprise.Tests" })
                File.Copy(Path.Combine(bin, name + ".dll"), Path.Combine(dir, name + ".dll"));
            // This file becomes the domain's configuration file. The WebServiceURL setting and the
            // WCF client endpoint both point at the host's address.
            var config = Path.Combine(dir, "TCSServices.dll.config");
            File.WriteAllText(config, $@"<configuration><appSettings><add key=""WebServiceURL"" value=""{host.ServiceAddress}"" /></appSettings>
<system.serviceModel><client>
  <endpoint address=""{host.ServiceAddress}"" binding=""wsHttpBinding"" contract=""IRegistrationService"" name=""WSHttpBinding_IRegistrationService"" />
</client></system.serviceModel></configuration>");
            // Each run gets its own folder, which also names the domain.
            var domain = AppDomain.CreateDomain(dir, null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = config });
            try
            {
                // RegistrationClient derives from MarshalByRefObject, so Run executes in the new
                // domain through a proxy.
                var client = (RegistrationClient)domain.CreateInstanceAndUnwrap("Enterprise.Tests", typeof(RegistrationClient).FullName);
                return client.Run(host.Certificate.GetCertHashString());
            }
            finally
            {
                // The domain is unloaded first because the copied assemblies stay in use while it
                // is loaded and the folder could not be deleted.
                AppDomain.Unload(domain);
                Directory.Delete(dir, true);
            }
        }
    }

    public class LicenseManagerTests
    {
        [Fact]
        public void LicenceWhoseSignatureDoesNotVerifyIsRefused()
        {
            // DEVICE.LICENSE = base64(signature) + "\r" + base64(UTF-16 licence XML); VerifyLicense checks the part after "\r".
            string xml = "<License><ExpireDate>2099-01-01</ExpireDate><AccountNumber>ACC-1</AccountNumber><SerialNumber>SN-1</SerialNumber></License>";
            var forged = new byte[40];
            // The fixed seed gives the same 40 signature bytes on every run.
            new Random(1).NextBytes(forged);
            string license = Convert.ToBase64String(forged) + "\r" + Convert.ToBase64String(Encoding.Unicode.GetBytes(xml));
            // The licence is split at the first "\r": the signature is on the left and the base64
            // XML on the right.
            int pos = license.IndexOf("\r", StringComparison.OrdinalIgnoreCase);
            // VerifySignature is non-public and is reached by reflection. It takes the licence
            // text after "\r" and the decoded signature bytes.
            var verify = typeof(LicenseController).GetMethod("VerifySignature", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.False((bool)verify.Invoke(new LicenseController(null, "ACC-1"), new object[] { license.Substring(pos + 1), Convert.FromBase64String(license.Substring(0, pos)) }));
        }

        [Fact]
        public void StoredDevicesAreListedAndALicenceWhoseSignatureDoesNotVerifyIsRefused()
        {
            // The admin user and the devices are stored as the registration sync stores them, then read back through EF.
            Database.Use();
            // "L" plus up to 8 digits from the clock gives a new account on each run, so devices
            // from earlier runs do not join it.
            string account = "L" + DateTime.Now.Ticks % 100000000, userId = Guid.NewGuid().ToString();
            var data = new LicenseManager.DAL.LicenseController();
            Assert.True(data.UpdateAdminUser(new ElveVan.CustomerAccountInfo { AccountNumber = account, AdminUser = new ElveVan.UserInfo { UserId = Guid.Parse(userId), AccountNumber = account, AccessType = "A", UserName = "admin" } }, "en"));
            string xml = $"<License><ExpireDate>2099-01-01</ExpireDate><AccountNumber>{account}</AccountNumber><SerialNumber>SN-1</SerialNumber></License>";
            var forged = new byte[40];
            new Random(2).NextBytes(forged);
            string license = Convert.ToBase64String(forged) + "\r" + Convert.ToBase64String(Encoding.Unicode.GetBytes(xml));
            // SN-9 belongs to another account (the number with "X" appended) and must not appear
            // in the listing.
            Assert.True(data.AddDevices(new[]
            {
                new ElveVan.DeviceInfo { SerialNumber = "SN-2", AccountNo = account, DeviceType = 1, ExpireDate = new DateTime(2099, 6, 1) },
                new ElveVan.DeviceInfo { SerialNumber = "SN-1", AccountNo = account, DeviceType = 2, ExpireDate = new DateTime(2099, 1, 1), License = license },
                new ElveVan.DeviceInfo { SerialNumber = "SN-9", AccountNo = account + "X", DeviceType = 2, ExpireDate = new DateTime(2099, 1, 1), License = license },
            }, account));
            var manager = new LicenseController(null, account);

            // SN-1 is listed before SN-2 even though it was added after it, and SN-9 is missing.
            Assert.Equal(new[] { "SN-1 2", "SN-2 1" }, manager.GetDevices(userId).Select(d => d.SerialNumber + " " + d.DeviceTypeId));
            DateTime? expiry;
            // SN-1 carries a random signature, so verification fails and no expiry is given,
            // although its XML says 2099.
            Assert.False(manager.VerifyLicense(userId, out expiry));
            Assert.Null(expiry);
        }

        [Fact]
        public void RegistrationServiceRefusalIsReported()
        {
            var host = new RegistrationServiceHost.RegistrationServiceHost();
            host.Start(0);
            try
            {
                // Connection itself succeeds; the refusal shows as Guid.Empty from RegisterAccount and no account info for UpdateLicense.
                Assert.Equal(string.Join("|", Guid.Empty, SvcExecutionErrorType.Succeeded, true, SvcExecutionErrorType.Succeeded), RegistrationClient.RunAgainst(host));
                // The host keeps the request line of each call it refused.
                Assert.Contains("POST /Services/RegistrationService.svc HTTP/1.1", host.Refused);
            }
            finally
            {
                // The host is stopped in finally so its listener is released even when an
                // assertion fails.
                host.Stop();
            }
        }
    }
}
