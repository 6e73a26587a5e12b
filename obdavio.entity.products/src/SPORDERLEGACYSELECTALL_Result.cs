/*
 * Carries one row of the legacy order list: ids for order, patient, doctor, product and thickness,
 * priority and status codes, a creation time and many option values, then display names, gender
 * and shoe sizes in four scales. Its property names and types are the same as in
 * SPORDERLEGACYSELECTALLBYPATID_Result and SPORDERLEGACYSELECTONE_Result. Only auto-properties are
 * declared, so values are stored as given and no combination is rejected. Every property starts as
 * null.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPORDERLEGACYSELECTALL_Result
    {
        public string ORDERID { get; set; }
        public string PATIENTID { get; set; }
        public string DOCTORID { get; set; }
        public Nullable<int> PRODUCTID { get; set; }
        public Nullable<int> THICKID { get; set; }
        /// <summary>
        /// These four short? properties keep null apart from 0; no range is enforced, so any short
        /// value can be stored.
        /// </summary>
        public Nullable<short> PRIORITY { get; set; }
        public Nullable<short> ISORDERSENT { get; set; }
        public Nullable<short> ISORDERPROCESSED { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<int> HEELSPURBILAT { get; set; }
        public Nullable<int> METPADBILAT { get; set; }
        public Nullable<int> ARCHFILLBILAT { get; set; }
        /// <summary>
        /// From here most options split into a LEFT and a RIGHT property; the two sides are
        /// independent and may hold different values, or one may be null.
        /// </summary>
        public Nullable<int> VECTORCUTLEFT { get; set; }
        public Nullable<int> VECTORCUTRIGHT { get; set; }
        public string EXTRINSICPOSTLEFT { get; set; }
        public string EXTRINSICPOSTRIGHT { get; set; }
        public Nullable<int> HEELLIFTLEFT { get; set; }
        public Nullable<int> HEELLIFTRIGHT { get; set; }
        public Nullable<int> NONPATIENTORDER { get; set; }
        public Nullable<System.DateTime> CREATED_ON { get; set; }
        public Nullable<int> FULLHEELCUSHIONBILAT { get; set; }
        public Nullable<int> FOAMTOFOLLOW { get; set; }
        public Nullable<int> GENUINELEATHER { get; set; }
        public Nullable<int> ADDITIONALTOPCOV { get; set; }
        public Nullable<int> SANDALWITHOUTORTHOTICFOOTBED { get; set; }
        public Nullable<int> SHOEWITHOUTORTHOTICFOOTBED { get; set; }
        /// <summary>
        /// NOTES has no length or content check in this class.
        /// </summary>
        public string NOTES { get; set; }
        public Nullable<int> MULTIPLEORDERSFORSAMENEUTRALCAS { get; set; }
        public string NUMBEROFORDERSFORSAMENEUTRALCAS { get; set; }
        public Nullable<int> HOLEINHEELLEFT { get; set; }
        public Nullable<int> HOLEINHEELRIGHT { get; set; }
        public Nullable<int> MORTONSEXTENSIONLEFT { get; set; }
        public Nullable<int> REVERSEMORTONSEXTENSIONLEFT { get; set; }
        public Nullable<int> MORTONSEXTENSIONRIGHT { get; set; }
        public Nullable<int> REVERSEMORTONSEXTENSIONRIGHT { get; set; }
        public Nullable<int> COUNTER { get; set; }
        public Nullable<int> VINYLSANDWICH { get; set; }
        public Nullable<int> THREEDIMIMAGEFILESATTACHED { get; set; }
        public Nullable<int> METPADLOWPROFILE { get; set; }
        public Nullable<int> METPADDISTALPLACEMENT { get; set; }
        /// <summary>
        /// The METPAD, NEUROMAPADS, SKIVE and FFEXTRINSICPOST side values are strings, while the
        /// flange, hole-in-heel and extension options are int?, so code comparing options must
        /// handle the two kinds differently.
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
        public Nullable<int> FFEXTRINSICPOST34LENGTH { get; set; }
        public Nullable<int> FFEXTRINSICPOSTSULCUSLENGTH { get; set; }
        /// <summary>
        /// FULL_NAME, PRODUCT and DOCTOR are text held beside the PATIENTID, PRODUCTID and DOCTORID
        /// values; nothing here keeps a name in step with its id.
        /// </summary>
        public string FULL_NAME { get; set; }
        public string PRODUCT { get; set; }
        public string DOCTOR { get; set; }
        public string GENDER { get; set; }
        public string EXTRATOPCOVERFOAMPAD { get; set; }
        public Nullable<double> USSIZES { get; set; }
        public Nullable<double> EURSIZES { get; set; }
        public Nullable<double> UKSIZES { get; set; }
        public Nullable<double> AUSSIZES { get; set; }
        public string SHOESIZEGENDER { get; set; }
    }
}
