/*
 * Describes SQL Server instances that may hold the application's database and checks whether each
 * one can be used. TcsDbInstanceInfoList keeps a lazily created shared list of entries.
 * CheckAvailable connects through the QuickOpen extension and looks for a specific column.
 * TcsShoeSizes formats a gender and size pair for display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using DataAccess;
using Facade;
using TCSAppBase;

namespace OBDAVIO.Classes.Common
{
    public static class TcsDbInstanceInfoList
    {
        private static List<TcsDbInstanceInfo> _tcsClientDbList;
        public static List<TcsDbInstanceInfo> TcsClientDbList => _tcsClientDbList ?? (_tcsClientDbList = new List<TcsDbInstanceInfo>());

        public static bool IsEmpty()
        {
            // A list never created counts as empty, and so does a list holding a single entry.
            return _tcsClientDbList == null || _tcsClientDbList.Count < 2;
        }
    }

    public static class SqlExtensions
    {
        /// <summary>
        /// Opens the connection on a background thread and polls every millisecond for at most
        /// timeout milliseconds. With timeout 2000 and a server answering in 300 ms, it returns
        /// after about 300 ms. If the open fails or is not done in time, it throws and leaves the
        /// thread to finish on its own.
        /// </summary>
        public static void QuickOpen(this SqlConnection conn, int timeout)
        {
            var sw = new Stopwatch();
            var connectSuccess = false;

            var t = new Thread(() => {
                try
                {
                    // The stopwatch starts inside the thread, so the wait is counted from when the
                    // thread runs. Until then ElapsedMilliseconds is 0 and the loop keeps waiting.
                    sw.Start();
                    conn.Open();
                    connectSuccess = true;
                }
                catch { }
            });

            // A background thread does not keep the process alive at exit if the open hangs.
            t.IsBackground = true;
            t.Start();

            while (timeout > sw.ElapsedMilliseconds) if (t.Join(1)) break;
            if (!connectSuccess) throw new Exception("Timed out while trying to connect.");
        }
    }

    public class TcsDbInstanceInfo
    {
        public bool IsChecked => _isChecked;
        public string ServerName { get; set; }
        public string InstanceName { get; set; }
        public string IsClustered { get; set; }
        public string Version { get; set; }
        public string IsLocal { get; set; }
        public bool IsDummy { get; private set; }
        public bool IsAvailable { get; private set; }

        private bool _isChecked;

        public TcsDbInstanceInfo(bool isDummy)
        {
            IsDummy = isDummy;
        }

        public TcsDbInstanceInfo(DataRow row)
        {
            ServerName = row["ServerName"].ToString();
            InstanceName = row["InstanceName"].ToString();
            IsClustered = row["IsClustered"].ToString();
            Version = row["Version"].ToString();
            IsDummy = false;
        }

        /// <summary>
        /// An entry built from a server name alone counts as already checked and available, without
        /// any connection attempt.
        /// </summary>
        public TcsDbInstanceInfo(string serverName)
        {
            ServerName = serverName;
            _isChecked = true;
            IsAvailable = true;
            IsDummy = false;
        }

        public override string ToString()
        {
            // Fields are joined with commas and null ones become empty text. ServerName "A",
            // InstanceName "B" and the rest null give "A,B,,,".
            return ServerName + "," + InstanceName + "," + IsClustered + "," + Version + "," + IsLocal;
        }

        /// <summary>
        /// Marks the instance available only if it connects within 2 seconds and its database has
        /// the IsReportUpgraded column on the GaitScan table. IsAvailable is cleared first, so any
        /// failure leaves it false. A blank ServerName returns before _isChecked is set.
        /// </summary>
        public void CheckAvailable()
        {
            IsAvailable = false;

            if (string.IsNullOrWhiteSpace(ServerName)) return;

            using (var con =
                new SqlConnection(AppBaseSettings.GetDBConnectionStringForServer(ServerName) + ";Connection Timeout=5"))
            using (
                var cmd =
                    new SqlCommand(
                        "SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GaitScan' AND  COLUMN_NAME = 'IsReportUpgraded'",
                        con))
            {
                try
                {
                    con.QuickOpen(2000);

                    using (var reader = cmd.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        // HasRows is true only when that column exists, so a database without it
                        // counts as unavailable.
                        IsAvailable = reader.HasRows;
                    }
                }
                catch
                {
                    IsAvailable = false;
                }

                _isChecked = true;
            }
        }
    }

    public class TcsShoeSizes
    {
        public Gender ShoeGender { get; set; }
        public string ShoeSize { get; set; }

        public override string ToString()
        {
            // Gender.Unknow gives an empty string; any other gender gives its description and the
            // size as "description - size".
            if (ShoeGender == Gender.Unknow) return "";
            return $"{Helper.GetDescription<Gender>(ShoeGender)} - {ShoeSize}";
        }
    }
}
