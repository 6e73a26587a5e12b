using System;

namespace Model
{
    /// <summary>
    /// One translated value of a lookup field, keyed by table, field, source id and language.
    /// </summary>
    [Serializable()]
    public class LookupMappingLanguageInfo
    {
        public LookupMappingLanguageInfo() { }

        public LookupMappingLanguageInfo(LookupMappingLanguageInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Copies every public property by reflection, shallowly; a null info throws.
        /// </summary>
        public void Clone(LookupMappingLanguageInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

        public Guid LanguageMappingId { get; set; }
        /// <summary>
        /// A row carries three source id fields; any not set keep their defaults of 0, Guid.Empty
        /// and null.
        /// </summary>
        public int SourceIntId { get; set; }
        public Guid SourceGuidId { get; set; }
        public string SourceStringKey { get; set; }
        public string Lang { get; set; }
        public string TableName { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
    }
}
