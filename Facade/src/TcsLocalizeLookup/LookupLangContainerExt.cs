/*
 * Extension methods that resolve a localized value from any object. Each overload asks the shared
 * LookupLangContainer instance for a match, then BuildValue decides between the found text,
 * formatted text and the option's fallback.
 */
namespace Facade.TcsLocalizeLookup
{
    public static class LookupLangContainerExt
    {
        public static string ToLocalizeValue(this object obj, LocalizeOptionGuidId filterOptions, ILocalizeFormater formater = null)
        {
            var lookupValue = LookupLangContainer.Instance.ToLocalizeValue(filterOptions);
            return BuildValue(filterOptions, lookupValue, formater);
        }

        public static string ToLocalizeValue(this object obj, LocalizeOptionIntId filterOptions, ILocalizeFormater formater = null)
        {
            var lookupValue = LookupLangContainer.Instance.ToLocalizeValue(filterOptions);
            return BuildValue(filterOptions, lookupValue, formater);
        }

        public static string ToLocalizeValue(this object obj, LocalizeOptionStringId filterOptions, ILocalizeFormater formater = null)
        {
            var lookupValue = LookupLangContainer.Instance.ToLocalizeValue(filterOptions);
            return BuildValue(filterOptions, lookupValue, formater);
        }

        /// <summary>
        /// Falls back to OriginalValue when the lookup returns null or empty, and applies the
        /// formatter only to a found value. Example: a miss with OriginalValue "Red" returns "Red"
        /// unformatted; a hit of "Rouge" with a formatter returns FormatToString("Rouge").
        /// </summary>
        private static string BuildValue(LocalizeSearchOptionBase filterOptions, string lookupValue, ILocalizeFormater formater)
        {
            if (string.IsNullOrEmpty(lookupValue)) return filterOptions.OriginalValue;
            if (formater != null) return formater.FormatToString(lookupValue);
            return lookupValue;
        }
    }
}
