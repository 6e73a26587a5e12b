// Stand-in for WPFLocalizeExtension (not served): reads a key from code through the default
// provider in the active culture.
using WPFLocalizeExtension.Engine;

namespace WPFLocalizeExtension.Extensions
{
    public class LocExtension
    {
        /// <summary>The value of the key, or default(T) when it is missing or of another type.</summary>
        public static T GetLocalizedValue<T>(string key)
        {
            var dictionary = LocalizeDictionary.Instance;
            var value = dictionary.DefaultProvider.GetLocalizedObject(key, null, dictionary.Culture);
            return value is T ? (T)value : default(T);
        }
    }
}
