using System;

namespace obdavio.entity.products
{
    /// <summary>
    /// User of the local database (table USER).
    /// </summary>
    public class USER
    {
        public string USERID { get; set; }
        public string USERNAME { get; set; }
        public string PASSWORD { get; set; }
        public string SALUTATION { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        public string GENDER { get; set; }
        public Nullable<DateTime> CREATEDDATE { get; set; }
        public string PROFESSION { get; set; }
        public string LINE1 { get; set; }
        public string LINE2 { get; set; }
        public string LINE3 { get; set; }
        public string COUNTRY { get; set; }
        public string STATEORPROVINCE { get; set; }
        public string CITY { get; set; }
        public string POSTALCODE { get; set; }
        public string PHONE1 { get; set; }
        public string PHONE2 { get; set; }
        public string CELL { get; set; }
        public string FAX { get; set; }
        public string EMAILADDRESS1 { get; set; }
        public string EMAILADDRESS2 { get; set; }
        public string ACCOUNTNUMBER { get; set; }
        public string ACCESSTYPE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public string CLINIC { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
        public string ACTIVELANGUAGE { get; set; }
    }
}
