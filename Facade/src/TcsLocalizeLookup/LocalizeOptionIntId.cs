/*
 * Search option that matches localized rows by an integer source id together with table and field
 * name.
 */
using System;

namespace Facade.TcsLocalizeLookup
{
    public class LocalizeOptionIntId : LocalizeSearchOptionBase
    {
        public int SourceId { get; set; }

        /// <summary>
        /// Leaves SourceId at 0 and OriginalValue null; both can be set later through their public
        /// properties.
        /// </summary>
        public LocalizeOptionIntId(
            string tableName,
            string fieldName)
            : base(tableName, fieldName)
        {

        }

        public LocalizeOptionIntId(
            int sourceId, 
            string tableName, 
            string fieldName, 
            string originalValue
            )
            : base (tableName, fieldName, originalValue)
        {
            // Rejects zero and negative ids, and rows with no SourceIntId are loaded as -1, so
            // such rows never match an id accepted here.
            if (sourceId <=0) throw new ArgumentException("Source Id can't be 0 or less.");
            SourceId = sourceId;
        }
    }
}
