using System;
using System.IO;
using System.Linq;
using TCSServices.Controllers;
using TCSServices.DataContracts;
using Xunit;

namespace Enterprise.Tests.TCSServicesTests
{
    /// <summary>Runs TCSServices' controllers in an AppDomain whose config points at the stand-in services.</summary>
    public class ServicesClient : MarshalByRefObject
    {
        /// <summary>
        /// Runs in the child domain, whose statics are its own, so the logger is initialised there.
        /// </summary>
        public SvcExecutionErrorType CheckServiceAvailable()
        {
            welvario.logger.LoggerAsync.Init();
            return CommonServiceController.CheckServiceAvailable();
        }

        /// <summary>
        /// The check runs in its own domain with the given service URL, common-service endpoint and
        /// probe URL. Both probe keys get probeUrl.
        /// </summary>
        public static SvcExecutionErrorType Run(string webServiceUrl, string commonServiceUrl, string probeUrl)
        {
            var bin = Path.GetDirectoryName(typeof(ServicesClient).Assembly.Location);
            var dir = Path.Combine(Path.GetTempPath(), "svc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // WCF's configuration reads the types of every loaded assembly, so all of them come along.
            foreach (var f in Directory.GetFiles(bin, "*.dll").Concat(Directory.GetFiles(bin, "*.exe")).Where(f => Path.GetFileName(f) != "TCS.exe"))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            var config = Path.Combine(dir, "TCSServices.dll.config");
            File.WriteAllText(config, $@"<configuration><appSettings>
  <add key=""WebServiceURL"" value=""{webServiceUrl}"" /><add key=""GoogleURL"" value=""{probeUrl}"" /><add key=""MicrosoftURL"" value=""{probeUrl}"" />
</appSettings><system.serviceModel><client>
  <endpoint address=""{commonServiceUrl}"" binding=""basicHttpBinding"" contract=""TCSServices.Contracts.ICommonService"" name=""BasicHttpBinding_ICommonService"" />
</client></system.serviceModel></configuration>");
            // The domain reads the file written above as its configuration.
            var domain = AppDomain.CreateDomain(dir, null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = config });
            try
            {
                var client = (ServicesClient)domain.CreateInstanceAndUnwrap("Enterprise.Tests", typeof(ServicesClient).FullName);
                return client.CheckServiceAvailable();
            }
            finally
            {
                // The domain is unloaded before the folder is deleted, since it has the copied
                // assemblies loaded.
                AppDomain.Unload(domain);
                Directory.Delete(dir, true);
            }
        }
    }

    public class CommonServiceTests
    {
        private static SvcExecutionErrorType CheckWithServerClockOff(double minutes)
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "svc-root-" + Guid.NewGuid().ToString("N"))).FullName;
            // The host's clock is shifted by the given minutes.
            var host = new TCSServicesHost.ServicesHost(root, TimeSpan.FromMinutes(minutes));
            host.Start(Programs.FreePort());
            try
            {
                var common = host.BaseAddress + "CommonService.svc";
                // All three URLs point at the running service, so only the clock check can make
                // the result differ.
                return ServicesClient.Run(common, common, common);
            }
            finally
            {
                host.Stop();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ClockCheckRefusesServerMoreThanFiveMinutesOff()
        {
            // -6 and +4 minutes lie on either side of the five-minute limit, one early and one
            // late.
            Assert.Equal(SvcExecutionErrorType.TimeDiff, CheckWithServerClockOff(-6));
            Assert.Equal(SvcExecutionErrorType.Succeeded, CheckWithServerClockOff(4));
        }

        [Fact]
        public void UnreachableServiceIsToldFromMissingInternet()
        {
            // A free port with nothing listening.
            var down = "http://127.0.0.1:" + Programs.FreePort() + "/CommonService.svc";
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "svc-root-" + Guid.NewGuid().ToString("N"))).FullName;
            // No clock shift, so only reachability decides the result.
            var host = new TCSServicesHost.ServicesHost(root, TimeSpan.Zero);
            host.Start(Programs.FreePort());
            try
            {
                // The service does not answer but the outside probes do: a service problem.
                Assert.Equal(SvcExecutionErrorType.NoServiceConnection, ServicesClient.Run(down, down, host.BaseAddress + "CommonService.svc"));
                // Nothing answers: no internet.
                Assert.Equal(SvcExecutionErrorType.NoInternetConnection, ServicesClient.Run(down, down, down));
            }
            finally
            {
                host.Stop();
                Directory.Delete(root, true);
            }
        }
    }
}
