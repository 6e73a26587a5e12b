/*
 * Sorts the keys of an incoming map of key to hash string into updates, inserts and deletes by
 * comparing it with stored hashes. The stored hashes are either one shared map or one map per
 * language. The stored maps are filled elsewhere through their public getters. Each log method
 * only reads the stored maps and the model, then returns a new array. Each constructor sets one of
 * the two callbacks and sets the other to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace obdavio.webapi.shared.Models.Inventory
{
    public class UpdateTarget<T>
    {
        public Action<UpdateTarget<T>> OnUpdateHash { get; set; }
        public Action<UpdateTarget<T>, string> OnUpdateLanguageHash { get; set; }
        /// <summary>
        /// Map of key to stored hash string, which the overloads without a language compare
        /// against.
        /// </summary>
        public Dictionary<T, string> InventoryHash { get; } = new Dictionary<T, string>();
        /// <summary>
        /// Map of language code to that language's own key-to-hash map, read by the overloads that
        /// take a language.
        /// </summary>
        public Dictionary<string, Dictionary<T, string>> InventoryLanguageHash { get; } = new Dictionary<string, Dictionary<T, string>>();
        public HashSet<T> Duplicates { get; } = new HashSet<T>();

        public UpdateTargetType TargetType { get; set; }
        public string Language { get; set; }

        public UpdateTarget(UpdateTargetType targetType, Action<UpdateTarget<T>> onUpdateHash)
        {
            TargetType = targetType;
            OnUpdateHash = onUpdateHash;
            OnUpdateLanguageHash = null;
        }
        /// <summary>
        /// Also records Language, so this form pairs with OnUpdateLanguageHash while OnUpdateHash
        /// stays null.
        /// </summary>
        public UpdateTarget(UpdateTargetType targetType, Action<UpdateTarget<T>, string> onUpdateLanguageHash, string lang)
        {
            TargetType = targetType;
            OnUpdateLanguageHash = onUpdateLanguageHash;
            OnUpdateHash = null;
            Language = lang;
        }

        #region Non Localization

        public T[] GetUpdateLog(Dictionary<T, string> model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            // Keys found in both maps whose hashes differ, ignoring case; with stored {1:"ab"} and
            // model {1:"AB",2:"x"} nothing is returned, since "AB" equals "ab" here.
            return model.Keys.Where(key => InventoryHash.ContainsKey(key) && string.Compare(model[key], InventoryHash[key], StringComparison.InvariantCultureIgnoreCase) != 0).ToArray();
        }
        public T[] GetInsertLog(Dictionary<T, string> model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            // With the same example this returns [2], the only model key that has no stored hash.
            return model.Keys.Where(key => !InventoryHash.ContainsKey(key)).ToArray();
        }
        public T[] GetDeleteLog(Dictionary<T, string> model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            // Works the other way round: stored keys absent from the model, without reading any
            // hash values.
            return InventoryHash.Keys.Where(key => !model.ContainsKey(key)).ToArray();
        }

        #endregion

        #region Localization

        public T[] GetUpdateLog(Dictionary<T, string> model, string lang)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            // A null or empty language throws before any lookup in the per-language maps.
            if (string.IsNullOrEmpty(lang)) throw new ArgumentNullException("Missing language");

            var invLanguageHash = new Dictionary<T, string>();

            // A language with no stored map falls back to an empty one, so every model key counts
            // as an insert and there are no updates or deletes.
            if (InventoryLanguageHash.ContainsKey(lang))
            {
                invLanguageHash = InventoryLanguageHash[lang];
            }

            return model.Keys.Where(key => invLanguageHash.ContainsKey(key) && string.Compare(model[key], invLanguageHash[key], StringComparison.InvariantCultureIgnoreCase) != 0).ToArray();
        }
        public T[] GetInsertLog(Dictionary<T, string> model, string lang)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            if (string.IsNullOrEmpty(lang)) throw new ArgumentNullException("Missing language");

            var invLanguageHash = new Dictionary<T, string>();

            if (InventoryLanguageHash.ContainsKey(lang))
            {
                invLanguageHash = InventoryLanguageHash[lang];
            }

            return model.Keys.Where(key => !invLanguageHash.ContainsKey(key)).ToArray();
        }
        public T[] GetDeleteLog(Dictionary<T, string> model, string lang)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            if (string.IsNullOrEmpty(lang)) throw new ArgumentNullException("Missing language");

            var invLanguageHash = new Dictionary<T, string>();

            if (InventoryLanguageHash.ContainsKey(lang))
            {
                invLanguageHash = InventoryLanguageHash[lang];
            }

            return invLanguageHash.Keys.Where(key => !model.ContainsKey(key)).ToArray();
        }

        #endregion

    }

}
