/*
 * Describes a supported scanner with a string ID, two description strings, nullable int DEVICETYPE
 * and CROPSTYLE codes, and three value strings.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSUPPORTEDSCANNERSELECTALL_Result
    {
        public string SUPPORTEDSCANNERID { get; set; }
        public string SCANNERDESCRIPTION { get; set; }
        public Nullable<int> DEVICETYPE { get; set; }
        public Nullable<int> CROPSTYLE { get; set; }
        /// <summary>
        /// RECTANGLEVALUES, PASTEPOINTVALUES and STANDARDSIZEVALUES are plain strings, and no
        /// parsing or format check happens here.
        /// </summary>
        public string RECTANGLEVALUES { get; set; }
        public string PASTEPOINTVALUES { get; set; }
        public string STANDARDSIZEVALUES { get; set; }
        public string TWAINDESCRIPTION { get; set; }
    }
}
