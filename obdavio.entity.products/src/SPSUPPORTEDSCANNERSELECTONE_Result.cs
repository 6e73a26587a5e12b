/*
 * Has the same scanner fields as SPSUPPORTEDSCANNERSELECTALL_Result: an ID, descriptions, two
 * nullable int codes and three value strings.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSUPPORTEDSCANNERSELECTONE_Result
    {
        public string SUPPORTEDSCANNERID { get; set; }
        public string SCANNERDESCRIPTION { get; set; }
        public Nullable<int> DEVICETYPE { get; set; }
        public Nullable<int> CROPSTYLE { get; set; }
        /// <summary>
        /// The three value strings are held as raw text, so callers must parse them and handle null
        /// themselves.
        /// </summary>
        public string RECTANGLEVALUES { get; set; }
        public string PASTEPOINTVALUES { get; set; }
        public string STANDARDSIZEVALUES { get; set; }
        public string TWAINDESCRIPTION { get; set; }
    }
}
