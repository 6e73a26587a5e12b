/*
 * Holds one language mapping row: a language code, three source identifier properties of int and
 * string type, the table and field names, and the mapped VALUE, each null until assigned.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPLOOKUPMAPLANGUAGESELECTALL_Result
    {
        public string LANGUAGEMAPPINGID { get; set; }
        public string LANG { get; set; }
        public Nullable<int> SOURCEINTID { get; set; }
        public string SOURCEGUIDID { get; set; }
        public string SOURCESTRINGKEY { get; set; }
        public string TABLENAME { get; set; }
        public string FIELDNAME { get; set; }
        public string VALUE { get; set; }
    }
}
