/*
 * Search option that matches localized rows by a string key; table and field are both fixed to
 * "NONE", so only rows stored under those names can match.
 */
using System;

namespace Facade.TcsLocalizeLookup
{
    public class LocalizeOptionStringId : LocalizeSearchOptionBase
    {
        public string SourceKey { get; set; }

        /// <summary>
        /// Leaves SourceKey null until it is set through the property.
        /// </summary>
        public LocalizeOptionStringId() 
            : base("NONE", "NONE")
        {
        }

        public LocalizeOptionStringId(
            string SourceKey, 
            string originalValue
            )
            : base("NONE", "NONE", originalValue)
        {
            if (String.IsNullOrEmpty(SourceKey)) throw new ArgumentException("Source Id can't be null or empty");
            this.SourceKey = SourceKey;
        }
    }
}
