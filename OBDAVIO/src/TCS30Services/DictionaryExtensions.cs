using System.Collections.Generic;

namespace OBDAVIO.TCS30Services
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// True when both hold the same keys with equal values (the catalogue hashes).
        /// </summary>
        public static bool ContentEquals<TKey, TValue>(this Dictionary<TKey, TValue> first, Dictionary<TKey, TValue> second)
        {
            if (first.Count != second.Count)
                return false;
            var comparer = EqualityComparer<TValue>.Default;
            foreach (var pair in first)
            {
                TValue value;
                if (!second.TryGetValue(pair.Key, out value) || !comparer.Equals(pair.Value, value))
                    return false;
            }
            return true;
        }
    }
}
