/*
 * Builds ordered lists of update targets, one per inventory data kind. Each target pairs an
 * UpdateTargetType member with a CacheManager getter and, for language data, the requested
 * language. Both generate methods first write the connection string and mode into CacheManager's
 * static state, which later calls replace. Guid-keyed and string-keyed data go in separate lists
 * because UpdateTarget is generic over the key type.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;

using obdavio.entity;
using obdavio.webapi.shared.Models.Inventory;

namespace obdavio.webapi.shared.Services.Inventory
{
    /// <summary>
    /// Holds a key and a byte array value. ValueAsString gives the Base64 text of the value, so
    /// bytes 1, 2, 3 read as "AQID", and a null Value makes Convert.ToBase64String throw.
    /// </summary>
    internal class ObdavioHashPair<TKey1>
    {
        public TKey1 Key1 { get; set; }
        public byte[] Value { get; set; }
        public string ValueAsString { get { return Convert.ToBase64String(Value); } }
    }

    /// <summary>
    /// Adds a second key while keeping Value and its Base64 form.
    /// </summary>
    internal class ObdavioHashPair<TKey1, TKey2> : ObdavioHashPair<TKey1>
    {
        public TKey2 Key2 { get; set; }
    }

    public static class UpdateDirector
    {
        public static IEnumerable<UpdateTarget<Guid>> GenerateGuidBasedUpdateScenario(string connectionString, AppMode mode, string lang)
        {
            // These are static settings, so a later call with other values replaces them for
            // everything that reads CacheManager.
            CacheManager.ConnectionString = connectionString;
            CacheManager.Mode = mode;

            // This runs after CacheManager is set, so a failing call still changes those settings.
            // Only Client mode rejects a null or empty lang; Server mode passes it on as is.
            if (mode == AppMode.Client && string.IsNullOrEmpty(lang)) throw new ArgumentNullException("lang");

            var scenario = new List<UpdateTarget<Guid>>();
            // Targets keep this order, and the whole List is returned at once rather than yielded
            // lazily.
            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.AddMods, CacheManager.GetAddModsUpdateTarget));
            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.AddModLanguages, CacheManager.GetAddModLanguagesUpdateTarget, lang));
            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.AddModCombinations, CacheManager.GetAddModCombinationsUpdateTarget));

            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.OrthoticProductImages, CacheManager.GetOrthoticProductImagesUpdateTarget));
            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.OrthoticTopCovers, CacheManager.GetOrthoticTopCoversUpdateTarget));
            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.OrthoticTopCoverLanguages, CacheManager.GetOrthoticTopCoverLanguagesUpdateTarget, lang));

            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.OrthoticTopcoverLengthImages, CacheManager.GetOrthoticTopcoverLengthImagesUpdateTarget));

            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.OtherProducts, CacheManager.GetOtherProductsUpdateTarget));
            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.OtherProductLanguages, CacheManager.GetOtherProductLanguagesUpdateTarget, lang));

            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.TorsaliaProducts, CacheManager.GetTorsaliaProductsUpdateTarget));
            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.TorsaliaProductLanguages, CacheManager.GetTorsaliaProductLanguagesUpdateTarget, lang));
            scenario.Add(new UpdateTarget<Guid>(UpdateTargetType.TorsaliaProductImages, CacheManager.GetTorsaliaProductImagesUpdateTarget));

            return scenario;
        }

        public static IEnumerable<UpdateTarget<string>> GenerateStringBasedUpdateScenario(string connectionString, AppMode mode, string lang)
        {
            // Unlike the Guid scenario, lang is not checked here, so a null or empty value reaches
            // the language targets in either mode.
            CacheManager.ConnectionString = connectionString;
            CacheManager.Mode = mode;

            var scenario = new List<UpdateTarget<string>>();
            scenario.Add(new UpdateTarget<string>(UpdateTargetType.OrthoticProductLanguages, CacheManager.GetOrthoticProductLanguagesUpdateTarget, lang));
            scenario.Add(new UpdateTarget<string>(UpdateTargetType.OrthoticAddMods, CacheManager.GetOrthoticAddModsUpdateTarget));
            scenario.Add(new UpdateTarget<string>(UpdateTargetType.OrthoticAddModLanguages, CacheManager.GetOrthoticAddModLanguagesUpdateTarget, lang));
            scenario.Add(new UpdateTarget<string>(UpdateTargetType.OrthoticControlOptionImages, CacheManager.GetOrthoticControlOptionImagesUpdateTarget));

            scenario.Add(new UpdateTarget<string>(UpdateTargetType.OrthoticProducts20, CacheManager.GetOrthoticProducts20UpdateTarget));

            return scenario;
        }
    }
}
