using System;
using System.Collections.Generic;
using System.Linq;
using InventoryWebApi;
using Model;
using Ninject;
using obdavio.entity.products;
using obdavio.webapi.client;
using obdavio.webapi.client.Models.Inventory;
using obdavio.webapi.client.Services.Inventory;
using obdavio.webapi.shared.Models.Inventory;
using obdavio.webapi.shared.Services.Inventory;
using welvario.logger;
using Xunit;

namespace Enterprise.Tests.InventorySync
{
    // The catalogue sync of obdavio.webapi.client against the inventory web API stand-in: on hashes the local side holds, and over the
    // local database through EF6 (the Firebird provider stand-in that tests/App.config registers).
    public class InventorySyncTests : IDisposable
    {
        /// <summary>
        /// These IDs are shared by every test in the class. Each test has its own server, so rows
        /// never carry over between tests.
        /// </summary>
        private static readonly Guid A = Guid.NewGuid(), B = Guid.NewGuid(), C = Guid.NewGuid();
        private readonly InventoryServer _server;

        public InventorySyncTests()
        {
            // A fresh server on a free port per test keeps the rows put by one test away from the
            // others.
            _server = new InventoryServer(Programs.FreePort());
            _server.Start();
            LoggerAsync.Init();
            Bootstrapper.Init(_server.BaseUrl);
            // An empty connection string and an always-online check let the performer tests below
            // run without the local database.
            InventoryHelper.Init("", () => true, "en");
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// IDs go in as upper-case text, the form the second test uses to query the local table.
        /// </summary>
        private static ADDMOD AddMod(Guid id, string name) => new ADDMOD { ADDMODID = id.ToString().ToUpper(), ADDMODNAME = name, TCSVISIBLE = "Yes", ADDSMODSSTATUS = 1, THUMBNAILIMAGE = new byte[] { 1, 2, 3 } };

        [Fact]
        public void SyncFetchesNewAndChangedRowsAndNothingOnceInStep()
        {
            _server.Put("AddMods", new[] { AddMod(A, "Heel lift"), AddMod(B, "Met pad v2"), AddMod(C, "Wedge") });
            var model = AppState.NinjectKernel.Get<IInventoryServiceClient>().GetUpdateModel<Guid, string>(UpdateTargetType.AddMods, null);
            var target = new UpdateTarget<Guid>(UpdateTargetType.AddMods, CacheManager.GetAddModsUpdateTarget);
            // Hashes compare without regard to case, so this lower-cased copy counts as in step
            // and A is neither updated nor inserted.
            target.InventoryHash[A] = model[A].ToLower();
            // B differs from the server, so it is updated. C has no local hash, so it is inserted.
            target.InventoryHash[B] = "stale";
            List<ADDMOD> updated = null, inserted = null;
            var errors = new List<string>();
            var performer = new UpdatePerformer<ADDMOD, Guid>(target, (ids, upd, ins, del) => { updated = upd; inserted = ins; });

            performer.ApplyUpdate(null, (m, e) => errors.Add(m));
            Assert.Empty(errors);
            Assert.Equal("Met pad v2", Assert.Single(updated).ADDMODNAME);
            Assert.Equal(C, Guid.Parse(Assert.Single(inserted).ADDMODID));
            Assert.Equal(new byte[] { 1, 2, 3 }, inserted[0].THUMBNAILIMAGE);

            // Once every local hash equals the server's, the delegate is still called, but with
            // empty lists.
            foreach (var k in model.Keys) target.InventoryHash[k] = model[k];
            performer.ApplyUpdate(null, (m, e) => errors.Add(m));
            Assert.Empty(errors);
            Assert.Empty(updated);
            Assert.Empty(inserted);
        }

        [Fact]
        public void SyncWritesNewAndChangedRowsIntoTheLocalTablesAndThenHasNothingToDo()
        {
            // The program's sync (Updater: InventoryHelper.Init and a run) over the local database through EF. A row that
            // the server drops stays: add-mods confirm no deletions (UpdatePerformer asks only for the types it names).
            Database.Use();
            Guid kept = Guid.NewGuid(), changed = Guid.NewGuid(), added = Guid.NewGuid(), dropped = Guid.NewGuid();
            InventoryHelper.Init(AppSettings.GetEFConnectionString(), () => true, "en");
            _server.Put("AddMods", new[] { AddMod(kept, "Heel lift"), AddMod(changed, "Met pad"), AddMod(dropped, "Old wedge") });
            // The first run inserts all three rows.
            InventoryHelper.RunUpdate();
            _server.Put("AddMods", new[] { AddMod(kept, "Heel lift"), AddMod(changed, "Met pad v2"), AddMod(added, "Wedge") });
            // The second run updates "changed", inserts "added", and leaves "dropped" in place.
            InventoryHelper.RunUpdate();

            var ids = new[] { kept, changed, added, dropped }.Select(g => g.ToString().ToUpper()).ToList();
            using (var local = new OBDAVIOServerDbContext(AppSettings.GetEFConnectionString()))
            {
                var rows = local.ADDMODs.Where(m => ids.Contains(m.ADDMODID)).OrderBy(m => m.ADDMODNAME).ToList();
                Assert.Equal(new[] { "Heel lift Yes", "Met pad v2 Yes", "Old wedge Yes", "Wedge Yes" }, rows.Select(m => m.ADDMODNAME + " " + m.TCSVISIBLE));
                // Ordered by name, the last row is "Wedge", added in the second run, and it must
                // keep its thumbnail bytes.
                Assert.Equal(new byte[] { 1, 2, 3 }, rows.Last().THUMBNAILIMAGE);
            }
            List<ADDMOD> updated = null, inserted = null;
            List<Guid> removed = null;
            var errors = new List<string>();
            var target = new UpdateTarget<Guid>(UpdateTargetType.AddMods, CacheManager.GetAddModsUpdateTarget);
            // The local hashes are computed before the diff, so the check runs against what the
            // sync wrote.
            target.OnUpdateHash(target);
            new UpdatePerformer<ADDMOD, Guid>(target, (i, upd, ins, del) => { updated = upd; inserted = ins; removed = del.ToList(); }).ApplyUpdate(null, (m, e) => errors.Add(m));
            Assert.Empty(errors);
            Assert.Empty(updated);
            Assert.Empty(inserted);
            Assert.Empty(removed);
        }

        [Fact]
        public void LanguageAndStringKeyTargetsFetchTheirOwnRows()
        {
            // Rows exist in two languages. A target built for "en" must fetch only the English
            // one.
            _server.Put("AddModLanguages", new[] { "en", "de" }.Select(l => new ADDMODLANGUAGE { ADDMODLANGUAGEID = Guid.NewGuid().ToString(), ADDMODID = A.ToString(), LANG = l, ADDMODNAME = "Lift " + l }));
            _server.Put("OrthoticProducts20", new[] { 1, 2 }.Select(t => new ORTHOTICPRODUCT { PRODUCTID = A.ToString(), THICKNESSTYPE = t, TCSVISIBLE = "Yes" }));
            List<ADDMODLANGUAGE> languages = null;
            List<ORTHOTICPRODUCT> products = null;
            var errors = new List<string>();

            // Language targets take a delegate with a fifth argument, the language.
            new UpdatePerformer<ADDMODLANGUAGE, Guid>(new UpdateTarget<Guid>(UpdateTargetType.AddModLanguages, CacheManager.GetAddModLanguagesUpdateTarget, "en"),
                (ids, upd, ins, del, lang) => languages = ins).ApplyUpdate(null, (m, e) => errors.Add(m));
            var orthotics = new UpdateTarget<string>(UpdateTargetType.OrthoticProducts20, CacheManager.GetOrthoticProducts20UpdateTarget);
            // A key held only locally must not disturb the fetch: both server rows still arrive as
            // inserts.
            orthotics.InventoryHash[A + "3"] = "gone from server";
            new UpdatePerformer<ORTHOTICPRODUCT, string>(orthotics, (ids, upd, ins, del) => products = ins).ApplyUpdate(null, (m, e) => errors.Add(m));

            Assert.Empty(errors);
            Assert.Equal("Lift en", Assert.Single(languages).ADDMODNAME);
            Assert.Equal(new int?[] { 1, 2 }, products.Select(p => p.THICKNESSTYPE).OrderBy(t => t));
        }

        [Fact]
        public void UnreachableServerOrNoInternetIsReportedAndNothingApplied()
        {
            var called = false;
            var errors = new List<string>();
            var performer = new UpdatePerformer<ADDMOD, Guid>(new UpdateTarget<Guid>(UpdateTargetType.AddMods, CacheManager.GetAddModsUpdateTarget), (ids, upd, ins, del) => called = true);

            // Nothing listens on a freshly found free port, so this run cannot connect.
            Bootstrapper.Init("http://127.0.0.1:" + Programs.FreePort());
            performer.ApplyUpdate(null, (m, e) => errors.Add(m));
            Bootstrapper.Init(_server.BaseUrl);
            // This run reaches the server, but the connectivity check reports offline. Both
            // failures must go to the error callback and apply nothing.
            InventoryHelper.Init("", () => false, "en");
            performer.ApplyUpdate(null, (m, e) => errors.Add(m));

            Assert.False(called);
            Assert.Equal(2, errors.Count);
            Assert.All(errors, m => Assert.StartsWith("GetUpdateModel:AddMods\n", m));
            Assert.Contains("no Internet connection", errors[1]);
        }
    }
}
