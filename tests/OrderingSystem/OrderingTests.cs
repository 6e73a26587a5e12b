/*
 * Tests for the ordering system's upload guard, its refusal to upload when the service cannot be
 * reached, the tick propagation in the catalogue filter tree, and the stock-status cross-out on
 * product rows. HeldUpload stands in for the upload service and blocks its first call, so a second
 * background tick can run while the first is still uploading. UploadClient runs the real upload
 * controller inside a separate AppDomain whose configuration file points every service address at
 * a local port. The filter and product tests drive models directly and check the derived flags.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Classes;
using OrderingSystem.Services.Helpers;
using OrderingSystem.Services.Interfaces;
using TCSServices.DataContracts;
using Xunit;

namespace Enterprise.Tests.OrderingSystemTests
{
    /// <summary>Runs the upload controller in an AppDomain whose config names the (unreachable) services.</summary>
    public class UploadClient : MarshalByRefObject
    {
        /// <summary>
        /// Runs inside the test's own AppDomain, so the logger, the global user and the config it
        /// reads belong to that domain only. Both results come back as enum names, so only strings
        /// cross the domain boundary.
        /// </summary>
        public string[] Upload()
        {
            global::welvario.logger.LoggerAsync.Init();
            global::Data.Globals.User = new global::Facade.User { UserId = Guid.NewGuid().ToString(), AccountNumber = "A100" };
            var controller = new TCSUploadServiceController();
            return new[] { controller.UploadTCSData().ToString(), controller.SendTCSData(Guid.NewGuid()).ToString() };
        }
    }

    /// <summary>An upload service whose first upload waits until it is released.</summary>
    public class HeldUpload : ITCSUploadService
    {
        /// <summary>
        /// Incremented with Interlocked because UploadTCSData can be entered from two threads at
        /// once.
        /// </summary>
        public int Calls;
        /// <summary>
        /// Started is set once the first upload has begun, and Release lets that upload finish.
        /// </summary>
        public readonly ManualResetEvent Started = new ManualResetEvent(false), Release = new ManualResetEvent(false);
        /// <summary>
        /// The accessors are empty, so subscribers are dropped and the event is never raised.
        /// </summary>
        public event System.ComponentModel.ProgressChangedEventHandler ProgressChanged { add { } remove { } }
        public SvcExecutionErrorType UploadTCSData()
        {
            // Only the first call blocks, and for at most 5000 ms so a failing test cannot hang.
            // Every later call returns Succeeded at once.
            if (Interlocked.Increment(ref Calls) == 1) { Started.Set(); Release.WaitOne(5000); }
            return SvcExecutionErrorType.Succeeded;
        }
        public SvcExecutionErrorType UploadScanReviewComments() => SvcExecutionErrorType.Succeeded;
        public SvcExecutionErrorType SendTCSData(Guid orderId) => SvcExecutionErrorType.Succeeded;
        public SvcExecutionErrorType ResubmitTCSData(Guid orderId) => SvcExecutionErrorType.Succeeded;
        public SvcExecutionErrorType CheckOrder(Guid orderId, out bool orderflag, out string strMsg) { orderflag = false; strMsg = null; return SvcExecutionErrorType.Succeeded; }
    }

    public class OrderingTests
    {
        [Fact]
        public void ATimerUploadIsSkippedWhileAnotherUploadRuns()
        {
            // GetUninitializedObject skips the constructor, so every field except the _service set
            // below keeps its default value.
            var check = (ServiceBackgroundCheck)FormatterServices.GetUninitializedObject(typeof(ServiceBackgroundCheck));
            var service = new HeldUpload();
            typeof(ServiceBackgroundCheck).GetField("_service", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(check, service);
            // The private tick method is invoked through reflection, the way the timer would call
            // it.
            var tick = typeof(ServiceBackgroundCheck).GetMethod("UploadOBDAVIOData", BindingFlags.NonPublic | BindingFlags.Instance);
            var first = new Thread(() => tick.Invoke(check, null));
            first.Start();
            // Waiting for Started guarantees the first upload is in progress before the second
            // tick runs.
            Assert.True(service.Started.WaitOne(5000));

            // A second tick while the first upload runs neither uploads nor clears the sending flag.
            tick.Invoke(check, null);
            Assert.Equal(1, service.Calls);
            Assert.True(GlobalViarable.IsSendingOrder);

            // Releasing lets the first tick finish. Join makes sure it has cleared the static
            // sending flag before the assertion.
            service.Release.Set();
            first.Join();
            Assert.False(GlobalViarable.IsSendingOrder);
        }

        [Fact]
        public void UploadIsRefusedWhenTheServiceCannotBeReached()
        {
            // The test's DLLs are copied to a fresh temp folder so the new domain can use that
            // folder as its base, with its own config file beside them.
            var bin = Path.GetDirectoryName(typeof(UploadClient).Assembly.Location);
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "order-" + Guid.NewGuid().ToString("N"))).FullName;
            foreach (var dll in Directory.GetFiles(bin, "*.dll"))
                File.Copy(dll, Path.Combine(dir, Path.GetFileName(dll)));
            // Every service address, including the https upload endpoint below, targets this
            // single local URL.
            var url = "http://127.0.0.1:" + Programs.FreePort() + "/";
            var config = Path.Combine(dir, "TCSServices.dll.config");
            File.WriteAllText(config, $@"<configuration><appSettings>
  <add key=""WebServiceURL"" value=""{url}"" /><add key=""GoogleURL"" value=""{url}"" /><add key=""MicrosoftURL"" value=""{url}"" />
  <add key=""IsNewExaminationMaintenance"" value=""yes"" />
</appSettings><system.serviceModel><client>
  <endpoint address=""{url}CommonService.svc"" binding=""basicHttpBinding"" contract=""TCSServices.Contracts.ICommonService"" name=""BasicHttpBinding_ICommonService"" />
  <endpoint address=""{url.Replace("http:", "https:")}UploadService.svc"" binding=""wsHttpBinding"" contract=""OrderingSystemProxy.IUploadService"" name=""WSHttpBinding_IUploadService"" />
</client></system.serviceModel></configuration>");
            // ConfigurationFile makes this file the domain's app config, so code in the domain
            // reads its appSettings and client endpoints.
            var domain = AppDomain.CreateDomain(dir, null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = config });
            try
            {
                // UploadClient derives from MarshalByRefObject, so this returns a proxy and Upload
                // executes inside the new domain.
                var client = (UploadClient)domain.CreateInstanceAndUnwrap("Enterprise.Tests", typeof(UploadClient).FullName);
                // Both the queued upload and the single-order send stop at the availability check.
                Assert.Equal(new[] { "NoInternetConnection", "NoInternetConnection" }, client.Upload());
            }
            finally
            {
                // The domain is unloaded first because it still holds the copied assemblies open,
                // and the folder could not be deleted while they are loaded.
                AppDomain.Unload(domain);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CatalogueFilterTreeKeepsParentsInLineWithTheirChildren()
        {
            // Builds the tree root, then brands, then leaves a and b. Only the inner nodes get
            // Children collections.
            var root = new ProductFilter(2, "2", "Footwear") { Children = new ObservableCollection<ProductFilter>() };
            var brands = new ProductFilter(2, "20", "Brands", parent: root) { Children = new ObservableCollection<ProductFilter>() };
            root.Children.Add(brands);
            var a = new ProductFilter(2, "20_a", "A", parent: brands);
            var b = new ProductFilter(2, "20_b", "B", parent: brands);
            brands.Children.Add(a);
            brands.Children.Add(b);

            // Ticking both leaves should tick brands and, through it, the root.
            a.IsChecked = true;
            b.IsChecked = true;
            Assert.True(brands.IsChecked && root.IsChecked);

            // A parent stays ticked while a sibling is still ticked, and clears with the last one.
            a.IsChecked = false;
            Assert.True(brands.IsChecked && root.IsChecked);
            b.IsChecked = false;
            Assert.False(brands.IsChecked || root.IsChecked);

            // Ticking the root ticks the whole subtree.
            root.IsChecked = true;
            Assert.True(brands.IsChecked && a.IsChecked && b.IsChecked);
        }

        [Fact]
        public void CatalogueFilterChildrenStillPropagateAfterTheRootIsTicked()
        {
            var root = new ProductFilter(2, "2", "Footwear") { Children = new ObservableCollection<ProductFilter>() };
            var brands = new ProductFilter(2, "20", "Brands", parent: root) { Children = new ObservableCollection<ProductFilter>() };
            root.Children.Add(brands);
            var a = new ProductFilter(2, "20_a", "A", parent: brands);
            brands.Children.Add(a);

            // The child's untick must still reach both parents after a tick that came down from
            // the root.
            root.IsChecked = true;
            // Unticking the only child after a root tick clears its parents again.
            a.IsChecked = false;
            Assert.False(brands.IsChecked || root.IsChecked);
        }

        [Fact]
        public void OnlyARedStockStatusCrossesARowOut()
        {
            var shoe = new FOOTWEARPRODUCT { QTYSTATUS = "Green" };
            var brace = new TORSALIAPRODUCT { QTYSTATUS = "Green" };
            Assert.False(shoe.IsCrossOut || brace.IsCrossOut);
            // The chained assignment sets both QTYSTATUS values to "Red".
            shoe.QTYSTATUS = brace.QTYSTATUS = "Red";
            Assert.True(shoe.IsCrossOut && brace.IsCrossOut);
        }
    }
}
