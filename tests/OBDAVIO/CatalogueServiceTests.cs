using System;
using System.Collections.Generic;
using System.Linq;
using InventoryWebApi;
using OBDAVIO.TCS30Services;
using OrderingSystem.Models;
using welvario.logger;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The program's side of the catalogue API.</summary>
    public class CatalogueProgram
    {
        public CatalogueProgram() => LoggerAsync.Init();

        private static ORTHOTICPRODUCT Product(int id, string name) => new ORTHOTICPRODUCT { ID = id, WEBPRODUCTNAME = name, PRODUCTID = "P" + id, THICKNESSTYPE = 1, TCSVISIBLE = "Yes" };

        /// <summary>A cycle of UpdateProductsCheck up to the comparison of UpdateOrthoticProducts, with a local "Sport" and "Dress".</summary>
        public string Cycle(string url)
        {
            TCS30APIServices.AlvatixWebApiServerURL = url;
            bool reachable = TCS30APIServices.CheckWebService();
            TCS30APIServices.TCSUserName = "clinic";
            TCS30APIServices.TCSPassword = "secret";
            TCS30APIServices.GetTCS30ServiceToken();
            var service = TCS30APIServices.GetServiceOrthoticProducts();
            var serviceHashes = TCS30APIServices.GetOrthoticProductsComputeHash(service);
            var localHashes = TCS30APIServices.GetOrthoticProductsComputeHash(new List<ORTHOTICPRODUCT> { Product(1, "Sport"), Product(2, "Dress") });
            return $"{reachable} {string.Join(",", service.Select(p => p.WEBPRODUCTNAME))} {serviceHashes.ContentEquals(localHashes)} "
                + string.Join(",", serviceHashes.Keys.Where(id => localHashes[id] != serviceHashes[id]));
        }

        public string WithoutService(string url)
        {
            TCS30APIServices.AlvatixWebApiServerURL = url;
            Data.Globals.User = new Facade.User("clinic", "secret");
            return $"{TCS30APIServices.CheckWebService()} {TCS30APIServices.GetServiceOrthoticProducts().Count} {TCS30APIServices.RegisterTCS30ServiceUser(new Facade.User("new", "pw"))}";
        }

        public bool Register(string url, string password)
        {
            TCS30APIServices.AlvatixWebApiServerURL = url;
            Data.Globals.User = new Facade.User("clinic", "secret");
            return TCS30APIServices.RegisterTCS30ServiceUser(new Facade.User("new", password));
        }

        public static CatalogueProgram Start() => new CatalogueProgram();
    }

    // The main program's product catalogue over the /TCS30 API of the web API stand-in. Writing the synced rows
    // into the local tables goes through EF6 on OrderingSystem's entities, which EF can't load under Mono: the sync is followed
    // up to the hash comparison that decides which rows UpdateOrthoticProducts rewrites.
    public class CatalogueServiceTests : IDisposable
    {
        private readonly InventoryServer _server = new InventoryServer(Programs.FreePort());

        public CatalogueServiceTests() => _server.Start();

        public void Dispose() => _server.Dispose();

        [Fact]
        public void TheProgramSignsInFetchesTheProductsAndSeesWhichOneChanged()
        {
            _server.Put("OrthoticProducts", new[]
            {
                new ORTHOTICPRODUCT { ID = 1, WEBPRODUCTNAME = "Sport", PRODUCTID = "P1", THICKNESSTYPE = 1, TCSVISIBLE = "Yes" },
                new ORTHOTICPRODUCT { ID = 2, WEBPRODUCTNAME = "Dress v2", PRODUCTID = "P2", THICKNESSTYPE = 1, TCSVISIBLE = "Yes" },
            });

            // Reachable, both products fetched with the sign-in's token, the lists differ, and in product 2 only.
            Assert.Equal("True Sport,Dress v2 False 2", CatalogueProgram.Start().Cycle(_server.BaseUrl));
        }

        [Fact]
        public void AUserWhosePasswordHoldsABackslashIsRegistered()
        {
            // The registration body is JSON: the backslash must reach the service escaped.
            Assert.True(CatalogueProgram.Start().Register(_server.BaseUrl, @"C:\clinic"));
        }

        [Fact]
        public void WithoutTheServiceNoCycleRunsNoProductsComeAndNoUserIsRegistered()
        {
            string url = _server.BaseUrl;
            _server.Dispose();

            Assert.Equal("False 0 False", CatalogueProgram.Start().WithoutService(url));
        }
    }
}
