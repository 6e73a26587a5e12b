/*
 * Carries one row of mail label data: order ids and date, account and user fields, a name and
 * salutation, a three-line address with country, region, city and postal code, and one phone
 * number. It is a plain property bag with no logic, so each value is read back exactly as it was
 * assigned.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPGETMAILLABELDATA_Result
    {
        /// <summary>
        /// SERVICEPRIORITY and ADDITIONALORDERINFO are int?, so null stands for no value and stays
        /// distinct from 0.
        /// </summary>
        public Nullable<int> SERVICEPRIORITY { get; set; }
        public Nullable<int> ADDITIONALORDERINFO { get; set; }
        public string OID { get; set; }
        public string ACCOUNTNUM { get; set; }
        public string USERID { get; set; }
        public string PATIENTNAM { get; set; }
        public Nullable<System.DateTime> ORDERDAT { get; set; }
        public string USERNAME { get; set; }
        public string PASSWORD { get; set; }
        public string SALUTATION { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        public string LINE1 { get; set; }
        public string LINE2 { get; set; }
        public string LINE3 { get; set; }
        public string COUNTRY { get; set; }
        public string STATEORPROVINCE { get; set; }
        public string CITY { get; set; }
        public string POSTALCODE { get; set; }
        public string PHONE1 { get; set; }
    }
}
