/*
 * Carries one wide order row that joins the order's own fields with a person's name, birth date,
 * shoe size id, weight and contact block, and a second address and contact block whose properties
 * carry the DR_ prefix. It holds data only: no member computes or validates anything, and every
 * value defaults to null. The prefixed and unprefixed blocks have parallel names, so code mapping
 * them must pick the right set for each address.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPORDERSELECTALL_Result
    {
        public string ORDERID { get; set; }
        public string USERID { get; set; }
        public string ORDERNUMBER { get; set; }
        public Nullable<System.DateTime> ORDERDATE { get; set; }
        public Nullable<System.DateTime> REQUIREDDATE { get; set; }
        public Nullable<System.DateTime> SHIPPEDDATE { get; set; }
        public string SHIPVIA { get; set; }
        public Nullable<double> FREIGHT { get; set; }
        public string TRACKNUMBER { get; set; }
        public Nullable<int> ORDERSTATUS { get; set; }
        public Nullable<int> ORDERTYPE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        /// <summary>
        /// From here the unprefixed name, address and contact properties form the first block; they
        /// are independent of the DR_ block further down.
        /// </summary>
        public string SALUTATION { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        public Nullable<System.DateTime> DOB { get; set; }
        public Nullable<short> SHOESIZEID { get; set; }
        public Nullable<double> WEIGHT { get; set; }
        public string GENDER { get; set; }
        public string NOTE { get; set; }
        public Nullable<System.DateTime> REGISTEREDDATE { get; set; }
        public string OCCUPATION { get; set; }
        public string LINE1 { get; set; }
        public string LINE2 { get; set; }
        public string LINE3 { get; set; }
        public string COUNTRY { get; set; }
        public string STATEORPROVINCE { get; set; }
        public string CITY { get; set; }
        public string POSTALCODE { get; set; }
        public string PHONE { get; set; }
        public string CELL { get; set; }
        public string FAX { get; set; }
        public string EMAIL { get; set; }
        public string DR_FIRSTNAME { get; set; }
        public string DR_LASTNAME { get; set; }
        public string DR_GENDER { get; set; }
        public string PROFESSION { get; set; }
        public string DR_LINE1 { get; set; }
        public string DR_LINE2 { get; set; }
        public string DR_LINE3 { get; set; }
        public string DR_COUNTRY { get; set; }
        public string DR_STATEORPROVINCE { get; set; }
        public string DR_CITY { get; set; }
        public string DR_POSTALCODE { get; set; }
        public string DR_PHONE1 { get; set; }
        public string DR_PHONE2 { get; set; }
        public string DR_CELL { get; set; }
        public string DR_FAX { get; set; }
        public string DR_EMAIL { get; set; }
        /// <summary>
        /// FULLNAME and DOCTOR are stored beside the separate name parts and are not derived from
        /// them here, so changing FIRSTNAME leaves FULLNAME as it was.
        /// </summary>
        public string FULLNAME { get; set; }
        public string DOCTOR { get; set; }
        public string EXPR1 { get; set; }
        public Nullable<System.DateTime> TDATE { get; set; }
        public Nullable<System.DateTime> EXPR3 { get; set; }
        public string PATIENTID { get; set; }
        public string SCANID { get; set; }
        public string DOCTORID { get; set; }
        public string ACCOUNTNUMBER { get; set; }
        /// <summary>
        /// ADDITIONALORDERINFO is int?, so null stays distinct from 0.
        /// </summary>
        public Nullable<int> ADDITIONALORDERINFO { get; set; }
    }
}
