using System;
using System.Collections.Generic;
using System.Linq;
using obdavio.webapi.shared.Models.Inventory;
using obdavio.webapi.shared.Services.Inventory;
using Xunit;

namespace Enterprise.Tests.WebApiShared
{
    public class UpdateTargetTests
    {
        [Fact]
        public void LanguageDiffComparesOnlyThatLanguagesHashes()
        {
            var target = new UpdateTarget<string>(UpdateTargetType.OrthoticAddModLanguages, CacheManager.GetOrthoticAddModLanguagesUpdateTarget, "de");
            // Only "de" has local hashes. "fr" has none, so every server key is new for it.
            target.InventoryLanguageHash["de"] = new Dictionary<string, string> { { "K1", "aGFzaA==" }, { "K2", "old" }, { "K3", "x" } };
            // K1 differs from the local hash only in case, so it is not an update.
            var model = new Dictionary<string, string> { { "K1", "AGFZAA==" }, { "K2", "new" }, { "K4", "y" } };

            Assert.Equal(new[] { "K2" }, target.GetUpdateLog(model, "de"));
            Assert.Equal(new[] { "K4" }, target.GetInsertLog(model, "de"));
            Assert.Equal(new[] { "K3" }, target.GetDeleteLog(model, "de"));
            Assert.Equal(new[] { "K1", "K2", "K4" }, target.GetInsertLog(model, "fr"));
            // An empty language is refused in the same way as a null one.
            Assert.Throws<ArgumentNullException>(() => target.GetUpdateLog(model, ""));
        }

        [Fact]
        public void ClientScenariosNeedALanguageAndListTheCatalogueTables()
        {
            // Client mode builds per-language targets and so needs a language.
            Assert.Throws<ArgumentNullException>(() => UpdateDirector.GenerateGuidBasedUpdateScenario("cs", AppMode.Client, null));

            var guid = UpdateDirector.GenerateGuidBasedUpdateScenario("cs", AppMode.Client, "en").ToList();
            var text = UpdateDirector.GenerateStringBasedUpdateScenario("cs", AppMode.Client, "en").ToList();
            // Of the 12 Guid targets, four carry a per-language hash for "en".
            Assert.Equal(12, guid.Count);
            Assert.Equal(5, text.Count);
            Assert.Equal(new[] { UpdateTargetType.AddModLanguages, UpdateTargetType.OrthoticTopCoverLanguages, UpdateTargetType.OtherProductLanguages, UpdateTargetType.TorsaliaProductLanguages },
                guid.Where(t => t.Language == "en" && t.OnUpdateLanguageHash != null).Select(t => t.TargetType).ToArray());
        }
    }
}
