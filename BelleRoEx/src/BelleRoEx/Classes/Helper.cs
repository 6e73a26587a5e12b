/*
 * Collects unrelated utilities. It loads and filters DataTables through HelperDAC, compares
 * version strings and picks the newest, and downloads update files from a fixed base address. It
 * also creates folders and turns typed lists into DataTables by reflection. For Windows it checks
 * administrator rights, puts the UAC shield on buttons and tests whether the WCF client endpoints
 * point at a test address. The methods share no state apart from the base address and message
 * constants.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using System.ServiceModel.Configuration;
using System.Windows.Forms;
using ElveVan;
using Configuration = System.Configuration.Configuration;
using ConfigurationManager = System.Configuration.ConfigurationManager;

namespace BelleRoEx.Classes
{
    public static class Helper
    {
        /// <summary>
        /// DownLoadFile puts this in front of each file name; the trailing slash lets names be
        /// appended directly.
        /// </summary>
        public static readonly string updatingURl = "https://updates.example/TCS/Updates/";

        internal const int BCM_FIRST = 5632;
        /// <summary>
        /// Button message that shows the UAC shield icon: 5632 + 12 = 5644.
        /// </summary>
        internal const int BCM_SETSHIELD = BCM_FIRST + 12;

        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern uint SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);

        /// <summary>
        /// Returns only the first table of the DataSet, or null when HelperDAC returns no set.
        /// </summary>
        public static DataTable GetTable(string comText)
        {
            DataSet ds = HelperDAC.PrepareTable(comText);
            if (ds != null)
                return ds.Tables[0];
            return null;
        }
        /// <summary>
        /// Copies the current rows that match the filter expression, ordered by strSort, into a new
        /// table and leaves the source table untouched.
        /// </summary>
        public static DataTable FilteredParentTable(DataTable table, string strRowFliter, string strSort)
        {
            DataView dv = new DataView(table, strRowFliter, strSort, DataViewRowState.CurrentRows);
            return dv.ToTable();
        }
        /// <summary>
        /// Null or empty counts as lowest: ("1.0", null) gives 1 and (null, "") gives 0. Commas
        /// become dots, so "1,2,3" compares as 1.2.3, and "1.10" is above "1.9" because the parts
        /// compare as numbers. Strings that System.Version cannot parse throw.
        /// </summary>
        public static int CompareVersion(string strA, string strB)
        {
            if (string.IsNullOrEmpty(strA) && string.IsNullOrEmpty(strB)) return 0;
            if (!string.IsNullOrEmpty(strA) && string.IsNullOrEmpty(strB)) return 1;
            if (string.IsNullOrEmpty(strA) && !string.IsNullOrEmpty(strB)) return -1;
            System.Version a = new System.Version(strA.Replace(",", "."));
            System.Version b = new System.Version(strB.Replace(",", "."));
            return a.CompareTo(b);
        }

        /// <summary>
        /// Keeps the current pick unless a later entry compares strictly higher, so among equal
        /// versions the earliest wins; an empty list throws at index 0.
        /// </summary>
        public static VersionInfo GetLatestVersion(List<VersionInfo> melrorelVersionList)
        {
            VersionInfo version = melrorelVersionList[0];
            foreach (VersionInfo item in melrorelVersionList)
            {
                if (CompareVersion(version.VersionString, item.VersionString) < 0)
                    version = item;
            }
            return version;
        }
        /// <summary>
        /// Runs synchronously, blocking until the file is written or throwing on a network or HTTP
        /// error.
        /// </summary>
        public static void DownLoadFile(String OriginalName, String filename)
        {
            WebClient client = new WebClient();
            client.DownloadFile(updatingURl + OriginalName, filename);
        }

        /// <summary>
        /// Returns true when the folder already exists or was created; any failure during creation
        /// is swallowed and returns false.
        /// </summary>
        public static bool CreateFolder(string path, string name)
        {
            string s = Path.Combine(path, name);
            if (new DirectoryInfo(s).Exists) return true;
            try
            {
                Directory.CreateDirectory(s);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Extension method that adds one column per public property and names the table after T.
        /// Nullable&lt;T&gt; is unwrapped because a DataColumn cannot hold a nullable type, and
        /// null values are stored as DBNull.
        /// </summary>
        public static DataTable ToDataTable<T>(this List<T> list)
        {
            Type type = typeof(T);
            var tableName = type.Name;
            DataTable dt = new DataTable(tableName);

            List<PropertyInfo> propertyInfos = type.GetProperties().ToList();
            propertyInfos.ForEach(propertyInfo =>
            {
                var t = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
                dt.Columns.Add(propertyInfo.Name, t);
            });

            list.ForEach(item =>
            {
                DataRow row = dt.NewRow();
                propertyInfos.ForEach(propertyInfo =>
                {
                    row[propertyInfo.Name] = propertyInfo.GetValue(item, null) ?? DBNull.Value;
                });
                dt.Rows.Add(row);
            });

            return dt;
        }

        /// <summary>
        /// Under UAC, an unelevated token of an administrator account reports false.
        /// </summary>
        public static bool IsAdministrator()
        {
            return (new WindowsPrincipal(WindowsIdentity.GetCurrent())
                    .IsInRole(WindowsBuiltInRole.Administrator));
        }

        internal static void AddShieldToButton(Button btn)
        {
            // The shield only draws with the System flat style, which leaves painting to the
            // native button.
            btn.FlatStyle = FlatStyle.System;
            // A nonzero lParam turns the shield on.
            SendMessage(btn.Handle, BCM_SETSHIELD, 0, 0xFFFFFFFF);
        }

        /// <summary>
        /// Scans the WCF client endpoints in the application config and returns true when any
        /// endpoint's absolute URI contains "test" in any case, so a host name containing that word
        /// also counts.
        /// </summary>
        public static bool IsPointingToTest()
        {
            var configSetion = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            bool isPointingToTest = false;
            foreach (ChannelEndpointElement endpoint in configSetion.Endpoints)
            {
                if (endpoint.Address.AbsoluteUri.ToLower().Contains("test"))
                {
                    isPointingToTest = true;
                    break;
                }
            }

            return isPointingToTest;
        }
    }
}
