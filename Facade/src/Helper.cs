using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;
using DataAccess;
using ValraFen;
using welvario.logger;

namespace Facade
{
    /// <summary>
    /// Shared helpers of the screens and data caches: tables from stored procedures, images,
    /// folders and input checks.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Runs a stored procedure (with the active language) and returns its first table, or null.
        /// </summary>
        public static DataTable GetTable(string spName)
        {
            DataSet set = HelperDAC.Exec(spName);
            return set?.Tables[0];
        }

        /// <summary>
        /// Returns new DataTable filtering data from parent using the row filter and sort
        /// </summary>
        public static DataTable FilteredParentTable(DataTable table, string strRowFliter, string strSort = "")
        {
            return table == null ? null : new DataView(table, strRowFliter, strSort, DataViewRowState.CurrentRows).ToTable();
        }

        /// <summary>
        /// One row for each child row of the relation, holding its parent's columns and its own.
        /// </summary>
        public static DataTable JoinTables(DataTable parent, DataTable child, DataRelation relation)
        {
            DataTable result = new DataTable();
            foreach (DataColumn column in parent.Columns)
                result.Columns.Add(column.ColumnName, column.DataType);
            foreach (DataColumn column in child.Columns)
                if (!result.Columns.Contains(column.ColumnName))
                    result.Columns.Add(column.ColumnName, column.DataType);

            foreach (DataRow parentRow in parent.Rows)
            {
                foreach (DataRow childRow in parentRow.GetChildRows(relation))
                {
                    DataRow row = result.NewRow();
                    foreach (DataColumn column in parent.Columns)
                        row[column.ColumnName] = parentRow[column];
                    foreach (DataColumn column in child.Columns)
                        row[column.ColumnName] = childRow[column];
                    result.Rows.Add(row);
                }
            }
            return result;
        }

        public static BitmapImage CreateImage(string path)
        {
            return new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
        }

        public static byte[] CreateImageEx(string path)
        {
            return ConvertImageToByte(CreateImage(path));
        }

        /// <summary>
        /// JPEG encoding loses detail, so a round trip does not give back the exact pixels.
        /// </summary>
        public static byte[] ConvertImageToByte(BitmapSource source)
        {
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));

            using (var memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                return memoryStream.GetBuffer();
            }
        }

        public static byte[] ConvertFromBase64String(string text)
        {
            return Convert.FromBase64String(text);
        }

        public static bool CreateFolder(string path, string name)
        {
            try
            {
                Directory.CreateDirectory(Path.Combine(path, name));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the files in path that match any of the '|'-separated patterns, in sub folders
        /// too when recursive; a file in use stays.
        /// </summary>
        public static void DeleteFiles(string path, bool recursive, string patterns)
        {
            if (!Directory.Exists(path))
                return;
            SearchOption option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (string pattern in patterns.Split('|'))
            {
                foreach (string file in Directory.GetFiles(path, pattern, option))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        LoggerAsync.Current?.LogError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// An optional leading 0 or 1, an area code starting with 2 to 9 (with or without
        /// parentheses), then 3 and 4 digits with optional "-", " " or "." separators.
        /// </summary>
        public static bool PhoneIsValid(string phone)
        {
            return Regex.IsMatch(phone ?? "", "^[01]?[- .]?\\(?[2-9]\\d{2}\\)?[- .]?\\d{3}[- .]?\\d{4}$");
        }

        /// <summary>
        /// An empty address is valid (the field is optional); otherwise it must look like one.
        /// </summary>
        public static bool EmailIsValid(string email)
        {
            return string.IsNullOrEmpty(email) || Emailer.IsRealEmailAddress(email);
        }
    }
}
