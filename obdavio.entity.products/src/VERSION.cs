/*
 * Plain record of a versioned file entry: id, version text, file name, nullable activation and
 * creation times, and type, user name, computer name and severity strings.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class VERSION
    {
        public string ID { get; set; }
        public string VERSION1 { get; set; }
        public string FILENAME { get; set; }
        public Nullable<System.DateTime> ACTIVEDON { get; set; }
        public Nullable<System.DateTime> CREATEDON { get; set; }
        public string TYPE { get; set; }
        public string USERNAME { get; set; }
        public string COMPUTERNAME { get; set; }
        public string SEVERITY { get; set; }
    }
}
