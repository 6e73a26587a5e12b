/*
 * Holds one order record as a flat set of public get/set properties with no logic, validation or
 * defaults, so callers may read or write each value in any order. Every numeric and date member is
 * Nullable, so null marks a value never supplied rather than zero, and every string member is
 * likewise null until assigned.
 */
using System;

namespace obdavio.entity.products
{
    public class TBLORDERLEGACY
    {
        /// <summary>
        /// The three identifiers are strings, so no numeric format, length or range is enforced on
        /// them here.
        /// </summary>
        public string ORDERID { get; set; }
        public string PATIENTID { get; set; }
        public string DOCTORID { get; set; }
        public Nullable<int> PRODUCTID { get; set; }
        public Nullable<int> THICKID { get; set; }
        /// <summary>
        /// PRIORITY through DELETIONCODE are short rather than int, so they only hold values from
        /// -32768 to 32767; a larger int needs an explicit cast that can overflow.
        /// </summary>
        public Nullable<short> PRIORITY { get; set; }
        public Nullable<short> ISORDERSENT { get; set; }
        public Nullable<short> ISORDERPROCESSED { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<int> HEELSPURBILAT { get; set; }
        public Nullable<int> METPADBILAT { get; set; }
        public Nullable<int> ARCHFILLBILAT { get; set; }
        /// <summary>
        /// Many settings come as separate LEFT and RIGHT properties; setting one side leaves the
        /// other at its own value, null by default.
        /// </summary>
        public Nullable<int> VECTORCUTLEFT { get; set; }
        public Nullable<int> VECTORCUTRIGHT { get; set; }
        /// <summary>
        /// Unlike their int neighbours these post values are strings, so they can carry text that
        /// is not a number.
        /// </summary>
        public string EXTRINSICPOSTLEFT { get; set; }
        public string EXTRINSICPOSTRIGHT { get; set; }
        public Nullable<int> HEELLIFTLEFT { get; set; }
        public Nullable<int> HEELLIFTRIGHT { get; set; }
        public Nullable<int> NONPATIENTORDER { get; set; }
        /// <summary>
        /// Spelled with System.DateTime in full, but it is the same type as
        /// Nullable&lt;DateTime&gt;, since System is imported.
        /// </summary>
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        public Nullable<int> FULLHEELCUSHIONBILAT { get; set; }
        public Nullable<int> FOAMTOFOLLOW { get; set; }
        public Nullable<int> GENUINELEATHER { get; set; }
        public Nullable<int> ADDITIONALTOPCOV { get; set; }
        public Nullable<int> SANDALWITHOUTORTHOTICFOOTBED { get; set; }
        public Nullable<int> SHOEWITHOUTORTHOTICFOOTBED { get; set; }
        public string NOTES { get; set; }
        /// <summary>
        /// This Nullable&lt;int&gt; sits beside a string count just below; nothing here parses that
        /// string or keeps the two consistent.
        /// </summary>
        public Nullable<int> MULTIPLEORDERSFORSAMENEUTRALCAS { get; set; }
        public string NUMBEROFORDERSFORSAMENEUTRALCAS { get; set; }
        public Nullable<int> HOLEINHEELLEFT { get; set; }
        public Nullable<int> HOLEINHEELRIGHT { get; set; }
        public Nullable<int> MORTONSEXTENSIONLEFT { get; set; }
        public Nullable<int> MORTONSEXTENSIONRIGHT { get; set; }
        public Nullable<int> REVERSEMORTONSEXTENSIONLEFT { get; set; }
        public Nullable<int> REVERSEMORTONSEXTENSIONRIGHT { get; set; }
        public Nullable<int> COUNTER { get; set; }
        public Nullable<int> VINYLSANDWICH { get; set; }
        public Nullable<int> THREEDIMIMAGEFILESATTACHED { get; set; }
        public Nullable<int> METPADLOWPROFILE { get; set; }
        public Nullable<int> METPADDISTALPLACEMENT { get; set; }
        /// <summary>
        /// The metpad and neuroma pad sides are strings, while the metpad options just above are
        /// Nullable&lt;int&gt;.
        /// </summary>
        public string METPADLEFT { get; set; }
        public string METPADRIGHT { get; set; }
        public string NEUROMAPADSLEFT { get; set; }
        public string NEUROMAPADSRIGHT { get; set; }
        public Nullable<int> FOREFOOTPADTOSULCUSLEFT { get; set; }
        public Nullable<int> FOREFOOTPADTOSULCUSRIGHT { get; set; }
        public Nullable<int> HARDMEDFLANGELEFT { get; set; }
        public Nullable<int> HARDMEDFLANGERIGHT { get; set; }
        public Nullable<int> HARDLATERALFLANGELEFT { get; set; }
        public Nullable<int> HARDLATERALFLANGERIGHT { get; set; }
        public string MEDIALSKIVELEFT { get; set; }
        public string MEDIALSKIVERIGHT { get; set; }
        public string LATERALSKIVELEFT { get; set; }
        public string LATERALSKIVERIGHT { get; set; }
        public Nullable<int> HOLEINHEELFOAMDISKLEFT { get; set; }
        public Nullable<int> HOLEINHEELFOAMDISKRIGHT { get; set; }
        public Nullable<int> DEEPHEELCUP { get; set; }
        public string FFEXTRINSICPOSTLEFT { get; set; }
        public string FFEXTRINSICPOSTRIGHT { get; set; }
        /// <summary>
        /// These two lengths are Nullable&lt;int&gt;, whereas the left and right forefoot post
        /// values above are strings.
        /// </summary>
        public Nullable<int> FFEXTRINSICPOST34LENGTH { get; set; }
        public Nullable<int> FFEXTRINSICPOSTSULCUSLENGTH { get; set; }
        /// <summary>
        /// The last member is a string and, like the others, stays null until a caller assigns it.
        /// </summary>
        public string EXTRATOPCOVERFOAMPAD { get; set; }
    }
}
