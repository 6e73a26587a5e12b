/*
 * Carries five public settable values and runs no checks; REGISTRATIONDATE and STATUSCODE default
 * to null rather than to a value.
 */
using System;

namespace obdavio.entity.products
{
    public class ACCOUNT
    {
        public string ACCOUNTNO { get; set; }
        public string ACCOUNTNAME { get; set; }
        public string SERVICEPASSWORD { get; set; }
        public Nullable<DateTime> REGISTRATIONDATE { get; set; }
        public Nullable<short> STATUSCODE { get; set; }
    }
}
