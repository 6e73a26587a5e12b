/*
 * Loads all localized lookup rows from the database and answers lookups against them in memory.
 * Init must run before any ToLocalizeValue call, because the row list is a static field that stays
 * null until InitLookupMappingLanguages assigns it. Each ToLocalizeValue overload filters by
 * source id or key plus exact table and field names, and returns the first matching Value, or null
 * when nothing matches. The list is a deferred LINQ projection over the DataTable, so the rows are
 * converted again on every query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Model;

namespace Facade.TcsLocalizeLookup
{
    public class LookupLangContainer
    {
        private static IEnumerable<LookupMappingLanguageInfo> _lookupMappingLanguageList;

        private static LookupLangContainer _instance;
        public static LookupLangContainer Instance
        {
            get
            {
                if (_instance == null) _instance = new LookupLangContainer();
                return _instance;
            }
        }

        protected LookupLangContainer()
        {
        }

        /// <summary>
        /// Calling Init again reloads the table and replaces the shared list for all later lookups.
        /// </summary>
        public static void Init()
        {
            Instance.InitLookupMappingLanguages();
        }

        public string ToLocalizeValue(LocalizeOptionGuidId filterOptions)
        {
            return _lookupMappingLanguageList
                .Where(l => l.SourceGuidId == filterOptions.SourceId && l.TableName == filterOptions.TableName && l.FieldName == filterOptions.FieldName)
                .Select(l => l.Value)
                .FirstOrDefault();
        }

        public string ToLocalizeValue(LocalizeOptionIntId filterOptions)
        {
            return _lookupMappingLanguageList
                .Where(l => l.SourceIntId == filterOptions.SourceId && l.TableName == filterOptions.TableName && l.FieldName == filterOptions.FieldName)
                .Select(l => l.Value)
                .FirstOrDefault();
        }

        /// <summary>
        /// The key comparison ignores case, while table and field names must match exactly; rows
        /// without a key were loaded as an empty string.
        /// </summary>
        public string ToLocalizeValue(LocalizeOptionStringId filterOptions)
        {
            return
                _lookupMappingLanguageList
                .Where(l =>
                    String.Equals(l.SourceStringKey, filterOptions.SourceKey, StringComparison.InvariantCultureIgnoreCase) &&
                    l.TableName == filterOptions.TableName && l.FieldName == filterOptions.FieldName)
                .Select(l => l.Value).FirstOrDefault();
        }

        private void InitLookupMappingLanguages()
        {
            _lookupMappingLanguageList = ConvertToLookupMappingLanguageInfo(Helper.GetTable("spLookupMapLanguageSelectAll"));
        }

        private static IEnumerable<LookupMappingLanguageInfo> ConvertToLookupMappingLanguageInfo(DataTable dataTable)
        {
            // A null SourceIntId becomes -1 and a null SourceGuidId becomes Guid.Empty, which the
            // option constructors reject, so such rows match only through another kind of id. A
            // LanguageMappingId that is not a valid Guid makes Guid.Parse throw during
            // enumeration.
            return dataTable.AsEnumerable().Select(row => new LookupMappingLanguageInfo()
            {
                LanguageMappingId = Guid.Parse(row["LanguageMappingId"].ToString()),

                SourceIntId = row["SourceIntId"] != DBNull.Value ? Convert.ToInt32(row["SourceIntId"]) : -1,
                SourceGuidId = row["SourceGuidId"] != DBNull.Value ? Guid.Parse(row["SourceGuidId"].ToString()) : Guid.Empty,
                SourceStringKey = row["SourceStringKey"] != DBNull.Value ? row["SourceStringKey"].ToString() : String.Empty,

                Lang = row["Lang"].ToString(),
                TableName = row["TableName"].ToString(),
                FieldName = row["FieldName"].ToString(),
                Value = row["Value"].ToString()
            });
        }
    }
}
