/*
 * Loads every language mapping row through spLookupMapLanguageSelectAll and projects its first
 * table into LookupMappingLanguageInfo objects.
 */
using FirebirdSql.Data.FirebirdClient;

using Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DataAccess
{
    public class LookupMappingLanguageDAC : Model.LookupMappingLanguageInfo
    {
        public LookupMappingLanguageDAC()
        {

        }
        public LookupMappingLanguageDAC(LookupMappingLanguageInfo info)
           : base(info)
        {
        }
        public int InsertOne()
        {
            return 0;
        }

        public int UpdateOne()
        {
            return 0;
        }

        public int DeleteOne()
        {
            return 0;
        }
        public DataSet SelectOne()
        {
            return null;
        }
        public IEnumerable<LookupMappingLanguageInfo> SelectAll()
        {
            var ds = HelperDAC.ExecSPWithParameters("spLookupMapLanguageSelectAll", null, true);
            // A null DataSet yields an empty list; a non-null one must hold at least one table,
            // since Tables[0] is read directly.
            if (ds != null)
                return ConvertToLookupMappingLanguageInfo(ds.Tables[0]);
            return new List<LookupMappingLanguageInfo>();
        }

        /// <summary>
        /// The LINQ query is deferred: rows are converted only when the result is enumerated, so
        /// parse errors surface in the caller's loop, and each new enumeration repeats the
        /// conversion.
        /// </summary>
        IEnumerable<LookupMappingLanguageInfo> ConvertToLookupMappingLanguageInfo(DataTable dataTable)
        {
            var group = (from row in dataTable.AsEnumerable()
                         select new LookupMappingLanguageInfo
                         {
                             // LANGUAGEMAPPINGID has no NULL fallback, so a NULL or non-GUID value
                             // throws FormatException; a NULL SOURCEINTID becomes -1 and a NULL
                             // SOURCEGUIDID becomes Guid.Empty.
                             LanguageMappingId = Guid.Parse(row["LANGUAGEMAPPINGID"].ToString()),
                             SourceIntId = (row["SOURCEINTID"] != DBNull.Value) ? Convert.ToInt32(row["SOURCEINTID"]) : -1,
                             SourceGuidId = (row["SOURCEGUIDID"] != DBNull.Value) ?  Guid.Parse(row["SOURCEGUIDID"].ToString()) : Guid.Empty,
                             Lang = row["Lang"].ToString(),
                             TableName = row["TABLENAME"].ToString(),
                             FieldName = row["FIELDNAME"].ToString(),
                             Value = row["VALUE"].ToString()
                         });
            return group;
        }
        
    }
}
