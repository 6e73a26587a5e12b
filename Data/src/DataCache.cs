/*
 * Caches the signed-in user's records and shared lookup lists as static DataTables, filled from
 * stored procedures through Helper and from the model classes' LoadAll and SelectAll.
 * LoadTablesOnStartup fills most tables in a fixed order, and each Refresh method later replaces a
 * single table reference. The patient, scan, order and review tables are scoped to Globals.User,
 * so that user must be set before they load. The fields have no locking, so a refresh swaps the
 * reference while code holding the old table keeps reading it.
 */
using System.Data;
using Facade;
using Facade.TcsLocalizeLookup;
using Model;

namespace Data
{
    public static class DataCache
    {
        #region Class Data Members

        public static DataTable PatientTable;
        public static DataTable PractitionerTable;
        public static DataTable ScanTable;
        public static DataTable OrderTable;
        public static DataTable ReviewTable;
        public static DataTable ShoeSizeTable;
        public static DataTable CountryTable;
        public static DataTable StateProvinceTable;
        public static DataTable ResourceTable;

        public static DataTable GaitScanTable;
        public static DataTable FlatbedScanTable;

        #endregion

        #region Methods

        /// <summary>
        /// PractitionerTable, GaitScanTable and FlatbedScanTable are not filled here. An exception
        /// from any getter stops the sequence, so the tables after it stay unfilled.
        /// </summary>
        public static void LoadTablesOnStartup()
        {
            LookupLangContainer.Init(); // Нужен для локализации
            RefreshResourceTable(); // Залить перед другими таблицами для локализации - локализация выполняется во время их построения
            RefreshPatientTable();
            RefreshScanTable();
            RefreshOrderTable();
            RefreshReviewTable();
            ShoeSizeTable = GetShoeSizeDT();
            CountryTable = GetCountryDT();
            StateProvinceTable = GetStateProvinceDT();
        }

        public static void RefreshPatientTable()
        {
            PatientTable = GetPatientDt();
        }

        public static void RefreshPractitionerTable(User user)
        {
            PractitionerTable = GetUserDT(user);
        }

        public static void RefreshScanTable()
        {
            ScanTable = GetScanDT();
        }

        public static void RefreshOrderTable()
        {
            OrderTable = GetOrderDT();
        }

        public static void RefreshReviewTable()
        {
            ReviewTable = GetReviewDT();
        }

        public static void RefreshResourceTable()
        {
            ResourceTable = GetResourceDT(); // Не локализуется, не вызывает локализации
        }

        public static DataTable GetAllUserDT()
        {
            return Helper.GetTable("spUserSelectAll");
        }

        private static DataTable GetPatientDt()
        {
            // Gives null when there is no user, when the id is empty, or when LoadAll returns no
            // tables.
            if (Globals.User != null && !string.IsNullOrEmpty(Globals.User.UserId))
            {
                var patient = new Patient { DoctorId = Globals.User.UserId };
                using (var ds = patient.LoadAll())
                    if (ds != null && ds.Tables.Count > 0) return ds.Tables[0];
            }

            return null;
        }

        private static DataTable GetUserDT(User user)
        {
            var tmpUserTbl = Helper.GetTable("spUserSelectAll");

            // AccessType "A" in either case lists every user sharing the account number. Any other
            // access type lists only the user's own row.
            if (user.AccessType.ToUpper() == "A")
                return Helper.FilteredParentTable(tmpUserTbl,
                    "[AccountNumber] = '" + EscapeFilterValue(user.AccountNumber) + "'", "");

            return Helper.FilteredParentTable(tmpUserTbl, "[UserId] = '" + EscapeFilterValue(user.UserId) + "'", "");
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside the quoted filter literal, e.g. ab'c
        /// becomes ab''c. A null value stays null and concatenates as nothing.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value?.Replace("'", "''");
        }

        private static DataTable GetScanDT()
        {
            // Unlike the patient check, an empty id still runs the load, and the first table is
            // taken without checking the DataSet.
            if (Globals.User.UserId != null)
            {
                var scan = new Scan { DoctorId = Globals.User.UserId };
                return scan.LoadAll().Tables[0];
            }

            return null;
        }

        private static DataTable GetOrderDT()
        {
            // Orders are scoped by account number, not user id, so they cover every user on the
            // account.
            if (Globals.User.AccountNumber != null)
            {
                var order = new Order { AccountNumber = Globals.User.AccountNumber };
                return order.LoadAll().Tables[0];
            }

            return null;
        }

        private static DataTable GetReviewDT()
        {
            if (!string.IsNullOrEmpty(Globals.User.UserId))
            {
                var review = new ScanReviewComment { UserId = Globals.User.UserId };
                var filteredReviewData = review.SelectAll();

                // A null result from SelectAll leaves the table null.
                if (filteredReviewData != null) return filteredReviewData.Tables[0];
            }

            return null;
        }

        /// <summary>
        /// The lookup tables below do not depend on the current user.
        /// </summary>
        private static DataTable GetShoeSizeDT()
        {
            return Helper.GetTable("spShoeSizeSelectAll");
        }

        private static DataTable GetCountryDT()
        {
            return Helper.GetTable("spCountrySelectAll");
        }

        private static DataTable GetStateProvinceDT()
        {
            return Helper.GetTable("spStateProvinceSelectAll");
        }

        private static DataTable GetResourceDT()
        {
            return Helper.GetTable("spResourceSelectAll");
        }
        #endregion
    }
}
