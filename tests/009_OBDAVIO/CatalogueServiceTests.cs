using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using InventoryWebApi;
using OBDAVIO.TCS30Services;
using OrderingSystem.Models;
using welvario.logger;
using Xunit;

namespace Enterprise.Tests
{
    // The main program's product catalogue over the /TCS30 API of the web API stand-in. Writing the synced rows
    // into the local tables goes through EF6, which has no Firebird provider here: the sync is followed up to the
    // hash comparison that decides which rows UpdateOrthoticProducts rewrites.
    public class CatalogueServiceTests : IDisposable
    {
        private readonly InventoryServer _server = new InventoryServer(FreePort());

        public CatalogueServiceTests()
        {
            _server.Start();
            LoggerAsync.Init();
            TCS30APIServices.AlvatixWebApiServerURL = _server.BaseUrl;
        }

        public void Dispose() => _server.Dispose();

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static ORTHOTICPRODUCT Product(int id, string name) => new ORTHOTICPRODUCT { ID = id, WEBPRODUCTNAME = name, PRODUCTID = "P" + id, THICKNESSTYPE = 1, TCSVISIBLE = "Yes" };

        [Fact]
        public void TheProgramSignsInFetchesTheProductsAndSeesWhichOneChanged()
        {
            _server.Put("OrthoticProducts", new[] { Product(1, "Sport"), Product(2, "Dress v2") });
            var local = new List<ORTHOTICPRODUCT> { Product(1, "Sport"), Product(2, "Dress") };

            // As a cycle of UpdateProductsCheck and UpdateOrthoticProducts.
            Assert.True(TCS30APIServices.CheckWebService());
            TCS30APIServices.TCSUserName = "clinic";
            TCS30APIServices.TCSPassword = "secret";
            TCS30APIServices.GetTCS30ServiceToken();
            var service = TCS30APIServices.GetServiceOrthoticProducts();
            Assert.Equal(new[] { "Sport", "Dress v2" }, service.Select(p => p.WEBPRODUCTNAME));
            var serviceHashes = TCS30APIServices.GetOrthoticProductsComputeHash(service);
            var localHashes = TCS30APIServices.GetOrthoticProductsComputeHash(local);
            Assert.False(serviceHashes.ContentEquals(localHashes));
            Assert.Equal(new[] { 2 }, serviceHashes.Keys.Where(id => localHashes[id] != serviceHashes[id]));
        }

        [Fact]
        public void WithoutTheServiceNoCycleRunsNoProductsComeAndNoUserIsRegistered()
        {
            _server.Dispose();
            Data.Globals.User = new Facade.User("clinic", "secret");

            Assert.False(TCS30APIServices.CheckWebService());
            Assert.Empty(TCS30APIServices.GetServiceOrthoticProducts());
            Assert.False(TCS30APIServices.RegisterTCS30ServiceUser(new Facade.User("new", "pw")));
        }
    }
}
