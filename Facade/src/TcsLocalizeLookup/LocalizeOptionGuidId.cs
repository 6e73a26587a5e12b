/*
 * Search option that matches localized rows by a Guid source id together with table and field
 * name; the constructor throws ArgumentNullException for Guid.Empty.
 */
using System;

namespace Facade.TcsLocalizeLookup
{
    public class LocalizeOptionGuidId : LocalizeSearchOptionBase
    {
        public Guid SourceId { get; set; }

        public LocalizeOptionGuidId(
            Guid sourceId, 
            string tableName, 
            string fieldName, 
            string originalValue
            ) 
            : base(tableName, fieldName, originalValue)
        {
            if (Guid.Empty == sourceId) throw new ArgumentNullException("sourceId");
            SourceId = sourceId;
        }
    }
}
