/*
 * Shared base for localization search options: it holds the table and field names that a lookup
 * row must match exactly, and the fallback text returned when no row is found.
 */
using System;

namespace Facade.TcsLocalizeLookup
{
    public abstract class LocalizeSearchOptionBase
    {
        public string TableName { get; set; }

        public string FieldName { get; set; }

        public string OriginalValue { get; set; }

        protected LocalizeSearchOptionBase(
            string tableName,
            string fieldName
            )
        {
            // Null or empty names throw ArgumentNullException here, but the public setters accept
            // any value afterwards.
            if (String.IsNullOrEmpty(tableName)) throw new ArgumentNullException("tableName");
            if (String.IsNullOrEmpty(fieldName)) throw new ArgumentNullException("fieldName");
            TableName = tableName;
            FieldName = fieldName;
        }

        protected LocalizeSearchOptionBase(
            string tableName,
            string fieldName,
            string originalValue
            )
            : this(tableName, fieldName)
        {
            // May be null; a missed lookup then yields null.
            OriginalValue = originalValue;
        }
        
    }
}
