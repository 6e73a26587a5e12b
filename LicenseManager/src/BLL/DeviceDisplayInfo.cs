/*
 * Holds one device's serial number, type id, account number, optional expiry date and XML, and
 * derives two read-only display strings from them.
 */
using System;

namespace LicenseManager.BLL
{
    public class DeviceDisplayInfo
    {
         public  string SerialNumber { get; set; }

 public   int DeviceTypeId { get; set; }

 /// <summary>
 /// Ids 1 and 2 map to fixed names; any other id, including the default 0, gives an empty string.
 /// </summary>
 public   string DeviceType { 
             get
             {
                 string result = string.Empty;
                 if (DeviceTypeId == 1)
                 {
                     result = "Architech";
                 }
                 else if (DeviceTypeId == 2)
                 {
                     result = "Gaitscan";
                 }

                 return result;
             }
         
         }

      public DateTime? ExpireDate { get; set; }

   public  string AccountNumber { get; set; }

        /// <summary>
        /// Formats with the current culture as abbreviated month, two-digit day and four-digit
        /// year; with no date it returns an empty string.
        /// </summary>
        public string ExpireDateDisplay
        {
            get
            {
                if (this.ExpireDate.HasValue)
                {
                   return this.ExpireDate.Value.ToString("MMM dd, yyyy");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string DeviceXML { get; set; }
    }
}
