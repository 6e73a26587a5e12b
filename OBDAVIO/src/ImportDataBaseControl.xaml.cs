/*
 * Walks a practitioner through importing a legacy SQLite database into the current data store.
 * Browse loads five tables into the shared DataSet dsGSData and links them with relations. The
 * list shows table 4 for choosing a practitioner, and a successful login derives that
 * practitioner's patients and gait scans through joined tables. Import then runs ImportPatient,
 * ImportScans and ImportExaminationFindings in that order on the UI thread: scans find the
 * patients the first step created, and findings take scan ids from the ScanRelations map that
 * ImportScans fills, so the order matters. PageIndex and the panels pnl1 to pnl4 track the wizard
 * step, the hosting ImportDataBase window owns the Next, Back, Import and Cancel buttons, and
 * IsClosing is polled so a running import can stop between rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Interop;
using Data;
using Facade;
using Model;
using OBDAVIO.Functions;
using welvario.logger;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for importDatabaseControl.xaml
    /// </summary>
    public partial class ImportDataBaseControl : UserControl
    {
        #region Private Variables

        /// <summary>
        /// Read before each import step and before each row inside the steps. When it is true the
        /// current step returns at once, and rows already stored stay stored. Loaded resets it to
        /// false.
        /// </summary>
        public bool IsClosing;

        /// <summary>
        /// Browse fills this DataSet in a fixed order: 0 patients, 1 measurements, 2 gait scan
        /// data, 3 orders, 4 practitioners. Login appends joined tables at 5, 6 and 7. Tables are
        /// reached by index throughout, so the order of the Tables.Add calls must not change.
        /// </summary>
        DataSet dsGSData;
        string FileName;
        /// <summary>
        /// Ranges from 0 to 3, matching the four cases in ViewPage. Next and Back move it by one.
        /// </summary>
        int PageIndex = 0; //keep track of pages in import process
        /// <summary>
        /// Remembered so that a second click on the same header reverses the sort, and so the arrow
        /// template can be removed from the previous header.
        /// </summary>
        GridViewColumnHeader lastHeaderClicked = null;
        ListSortDirection lastDirection = ListSortDirection.Ascending;
        LogControl objLogControl;

        /// <summary>
        /// Matches the signature of DependencyObject.SetValue, so a progress bar's SetValue can be
        /// queued through Dispatcher.Invoke.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);
        /// <summary>
        /// Set at login from table 0, filtered to the chosen practitioner and sorted by last name.
        /// It drives ImportPatient.
        /// </summary>
        private DataTable dtPatients;         //for all patients in access database
        /// <summary>
        /// Patients joined with measurements. It is added to the DataSet as table 5.
        /// </summary>
        private DataTable dtMeasurements;
        /// <summary>
        /// Measurements joined with scan rows, then filtered to the practitioner and sorted by
        /// PatientDetailID. It holds one row per scan side, so a patient detail usually spans
        /// several rows.
        /// </summary>
        private DataTable dtGaitScans;        //for all gait scans in access database
        private DataTable dtOrders;           //for all orders in access database
        /// <summary>
        /// Points at table 1 itself after login has deleted the rows whose finding fields are all
        /// blank. It is not filtered by practitioner.
        /// </summary>
        private DataTable dtExaminationFindings; //for all examination findings in access database
        /// <summary>
        /// Loaded fills it once. ImportPatient uses it to turn a legacy shoe size value into a size
        /// and gender.
        /// </summary>
        private DataTable dtShoeSizeConversion;
        private OBDAVIO.Dialogs.ImportDataBase importDataBase;
        /// <summary>
        /// Maps each handled PatientDetailID to the gait scan id returned for it. ImportScans
        /// rebuilds it on every run and ImportExaminationFindings reads it.
        /// </summary>
        private Dictionary<int, string> ScanRelations;
        #endregion

        #region Constructors and Destructors

        public ImportDataBaseControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Release the references to all data objects
        /// </summary>
        public void Dispose()
        {
            // Unloaded calls this. It only drops references so the data can be collected and does
            // not dispose the tables. importDataBase and objLogControl stay null until Loaded runs
            // again.
            dsGSData = null;
            dtPatients = null;
            dtMeasurements = null;
            dtGaitScans = null;
            dtOrders = null;
            dtShoeSizeConversion = null;
            importDataBase = null;
            objLogControl = null;

        }

        #endregion
        
        #region UI Events handling

        /// <summary>
        /// for sorting a list view by selecting a column header
        /// </summary>
        private void myGridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The handler sits on the ListView, so the header that was clicked is taken from
            // OriginalSource. The sender is the ListView, whose resources hold the arrow
            // templates.
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null)
            {
                // The padding header fills the space to the right of the last column and has no
                // column behind it, so clicks on it are ignored.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;
                    // A new header always starts ascending. Clicking the same header again flips
                    // the direction.
                    if (headerClicked != lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }
                    // A text header sorts by its text. An image header sorts by imageName only
                    // when its image source contains that word. Any other header returns before
                    // the sort state is stored.
                    if ((headerClicked.Column.Header as string) != null)
                    {
                        string header = (headerClicked.Column.Header as string);
                        Sort(header, direction);
                    }
                    else if ((headerClicked.Column.Header as Image) != null)
                    {
                        Image img = (headerClicked.Column.Header as Image);
                        string uriDirectory = img.Source.ToString();
                        if (uriDirectory.Contains("imageName"))
                        {
                            Sort("imageName", direction);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                    // Only text headers get the arrow template. Both templates are looked up by
                    // key in the ListView's resources.
                    if (headerClicked.Column.Header is String)
                    {
                        if (direction == ListSortDirection.Ascending)
                        {
                            headerClicked.Column.HeaderTemplate = ((ListView)sender).Resources["MyArrowUpColumnHeaderTemplate"] as DataTemplate;
                        }
                        else
                        {
                            headerClicked.Column.HeaderTemplate = ((ListView)sender).Resources["MyArrowDownColumnHeaderTemplate"] as DataTemplate;
                        }
                    }
                    // Clears the arrow from the previously sorted column so only one header shows
                    // a direction.
                    if (lastHeaderClicked != null && lastHeaderClicked != headerClicked)
                    {
                        lastHeaderClicked.Column.HeaderTemplate = null;
                    }
                    lastHeaderClicked = headerClicked;
                    lastDirection = direction;
                }
            }
        }
        private void Sort(string sortBy, ListSortDirection direction)
        {
            // The default view of the bound DataView. Clearing the sort descriptions first keeps a
            // single sort key.
            ICollectionView dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(myListView.ItemsSource);
            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                // Spaces are removed so that a header such as "First Name" names the column
                // FirstName. The result must match a column of the bound table, or the sort has no
                // column to use.
                SortDescription sd = new SortDescription(sortBy.Replace(" ", ""), direction);
                dataView.SortDescriptions.Add(sd);
            }
        }
        /// <summary>
        /// Binding ListView data
        /// </summary>
        public void BindListView()
        {
            // Binds the practitioners table's DefaultView, so each list item is a DataRowView over
            // a practitioner row and a header sort only reorders the view.
            if (dsGSData.Tables[4] != null)
            {
                myListView.ItemsSource = dsGSData.Tables[4].DefaultView;
            }
        }


        private void myListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Calls ViewPage directly, so PageIndex does not change.
            ViewPage(1);
        }


        #endregion

        #region UI Navigation Functions

        /// <summary>
        /// The function to tell what to display and what to handle 
        /// </summary>
        /// <param name="index"></param>
        protected void ViewPage(int index)
        {
            // Page 0 is the file choice, 1 the practitioner list, 2 the login and 3 the import.
            // Any other index changes nothing on screen.
            if (index == 0)
            {
                ChangeVisibility(pnl1);
                lblInfo.Content = "Click Browse to select a GaitScan 2.6 Database file to import:";

            }
            else if (index == 1)
            {
                // Rebinding here picks up the tables of the file that Browse just loaded.
                BindListView();
                objLogControl.tbLogInfo.Text += "File " + FileName + " is selected.\r\n";
                ChangeVisibility(pnl2);
                lblInfo.Content = "Select a practioner and then click on the next button";
            }
            else if (index == 2)
            {
                // As at login, the selected item is the practitioner's row of table 4, in whatever
                // order the list is sorted.
                DataRow dr = ((DataRowView)myListView.SelectedItem).Row;
                // A cast of a null SelectedItem throws on the line above, so page 2 assumes a
                // practitioner is selected in the list.
                objLogControl.tbLogInfo.Text += "Practitioner " + dr["FirstName"].ToString() + " " + dr["LastName"].ToString() + " (" + dr["UserName"].ToString() + ") is selected.\r\n";
                ChangeVisibility(pnl3);
                lblInfo.Content = "Enter the username and password associate with a practitioner";
                // The user name is prefilled from the selected row, and btnLogin_Click compares
                // the typed name against that same row.
                tbUserName.Text = dr["UserName"].ToString();
                tbUserName.Focus();

            }
            else if (index == 3)
            {
                // Reached only through btnLogin_Click, which calls ViewPage(3) without changing
                // PageIndex.
                ChangeVisibility(pnl4);
                lblInfo.Content = "click on the Import button to start importing";
            }

        }

        /// <summary>
        /// Go to the Next page
        /// </summary>
        public void Next()
        {
            // Once the index passes 1 the login page is showing. From there btnLogin_Click
            // advances the wizard, so Next is hidden.
            PageIndex++;
            if (PageIndex > 1)
            {
                importDataBase.btnNext.Visibility = Visibility.Collapsed;
            }
            ViewPage(PageIndex);
            importDataBase.btnBack.IsEnabled = true;
        }

        /// <summary>
        /// Change dockpanel visibility: after it got visited, go from visible to collapsed 
        /// </summary>
        /// <param name="pnl"></param>
        protected void ChangeVisibility(DockPanel pnl)
        {
            // Collapses all four panels and then shows the one passed in, so exactly one panel is
            // visible afterwards.
            pnl1.Visibility = Visibility.Collapsed;
            pnl2.Visibility = Visibility.Collapsed;
            pnl3.Visibility = Visibility.Collapsed;
            pnl4.Visibility = Visibility.Collapsed;
            pnl.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// Go to the Previous page
        /// </summary>
        public void Back()
        {
            // Login shows page 3 while PageIndex stays 2, so Back from the import page lands on
            // page 1, the practitioner list.
            PageIndex--;
            if (PageIndex < 1)
            {
                // At page 0 there is nothing to go back to, so Back is disabled.
                importDataBase.btnBack.IsEnabled = false;
            }
            ViewPage(PageIndex);
            // Every earlier page advances with Next, so Next is shown again and Import is hidden.
            importDataBase.btnNext.Visibility = Visibility.Visible;
            importDataBase.btnImport.Visibility = Visibility.Collapsed;
            objLogControl.tbLogInfo.Text += "User pressed Back button.\r\n";
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // The Enter-key handlers call this with null arguments, so the method must not use
            // sender or e.
            objLogControl.tbLogInfo.Text += "Try to Log in as user '" + tbUserName.Text + "'.\r\n";
            // The selected item is a view of the practitioner's row in table 4, so a list sorted
            // by a column header still gives that row. With no selection this line throws.
            DataRow dr = ((DataRowView)myListView.SelectedItem).Row;
            // The stored password is a byte array in the practitioner row. A DBNull value there
            // makes this cast throw.
            byte[] PracticeInserted = (byte[])dr["Password"];
            System.Text.StringBuilder buf = new System.Text.StringBuilder();

            string password = tbPassword.Password;
            // Encoding.ASCII gives one byte per character and replaces any non-ASCII character
            // with '?'. The buffer is therefore sized to the character count.
            byte[] byteArrayPassword = new byte[password.Length];
            System.Text.Encoding.ASCII.GetBytes(password.ToCharArray(), 0, password.Length, byteArrayPassword, 0);

            // Both the stored bytes and the typed bytes are passed with their lengths. Only the
            // integer result is checked below, and 0 counts as success.
            int result = PlateHandler.DecryptPassword(PracticeInserted, PracticeInserted.Length, byteArrayPassword, tbPassword.Password.Length, buf);



            // The typed user name must equal the row's UserName exactly, case included, and the
            // password check must return 0.
            if ((tbUserName.Text == dr["UserName"].ToString()) && (result == 0))
            {
                // Progress bars and labels are reset and hidden so a repeated login starts from a
                // clean import page.
                myPatientProgressBar.Value = 0;
                myScanProgressBar.Value = 0;
                myPatientProgressBar.Visibility = Visibility.Collapsed;
                lblImportedPatients.Visibility = Visibility.Collapsed;
                myScanProgressBar.Visibility = Visibility.Collapsed;
                lblImportedScans.Visibility = Visibility.Collapsed;
                importDataBase.btnImport.IsEnabled = true;
                lblErrorLogin.Visibility = Visibility.Collapsed;
                ViewPage(3);
                importDataBase.btnImport.Visibility = Visibility.Visible;
                // This id is placed directly into the DataTable filter expressions below.
                int PractitionerID = System.Convert.ToInt16(dr["PractitionerID"]);

                // The block adds relations named PatientScans and PatientOrders, and adding a
                // relation whose name already exists throws. Checking for the last one added keeps
                // the block to one run per loaded DataSet. Browse creates a new DataSet, so a
                // newly chosen file builds the joins again.
                if (!dsGSData.Relations.Contains("PatientOrders"))
                {
                    // Patients of this practitioner only, ordered by last name.
                    dtPatients = Facade.Helper.FilteredParentTable(dsGSData.Tables[0], "PractitionerID = " + PractitionerID, "LastName");
                    // Added as table 5. The indexes 5, 6 and 7 below hold because Browse adds
                    // exactly five tables.
                    dtMeasurements = Facade.Helper.JoinTables(dsGSData.Tables[0], dsGSData.Tables[1], dsGSData.Relations["PatientMeasurements"]);
                    dsGSData.Tables.Add(dtMeasurements);
                    // Measurements joined with gait scan rows, added as table 6.
                    DataTable dtMeasurementsScans = Facade.Helper.JoinTables(dsGSData.Tables[1], dsGSData.Tables[2], dsGSData.Relations["MeasurementScans"]);
                    dsGSData.Tables.Add(dtMeasurementsScans);
                    // col1 stays on table 5 and is reused below as the parent column of
                    // PatientOrders.
                    DataColumn col1 = dsGSData.Tables[5].Columns["PatientDetailID"];
                    DataColumn col2 = dsGSData.Tables[6].Columns["PatientDetailID"];
                    // Joins table 5 to table 6 on PatientDetailID so the next join can combine
                    // patient columns with scan columns.
                    DataRelation relPatientScans = new DataRelation("PatientScans", col1, col2);
                    dsGSData.Relations.Add(relPatientScans);
                    DataTable dtPatientScans = Facade.Helper.JoinTables(dsGSData.Tables[5], dsGSData.Tables[6], dsGSData.Relations["PatientScans"]);
                    // Filtered on PractitionerID, which comes from the patient side of the join.
                    dtGaitScans = Facade.Helper.FilteredParentTable(dtPatientScans, "PractitionerID = " + PractitionerID, "PatientDetailID");
                    // Measurements joined with orders, added as table 7, then linked back to table
                    // 5 in the same way as the scans.
                    DataTable dtMeasurementsOrders = Facade.Helper.JoinTables(dsGSData.Tables[1], dsGSData.Tables[3], dsGSData.Relations["MeasurementOrders"]);
                    dsGSData.Tables.Add(dtMeasurementsOrders);
                    col2 = dsGSData.Tables[7].Columns["PatientDetailID"];
                    relPatientScans = new DataRelation("PatientOrders", col1, col2);
                    dsGSData.Relations.Add(relPatientScans);
                    DataTable dtPatientOrders = Facade.Helper.JoinTables(dsGSData.Tables[5], dsGSData.Tables[7], dsGSData.Relations["PatientOrders"]);
                    dtOrders = Facade.Helper.FilteredParentTable(dtPatientOrders, "PractitionerID = " + PractitionerID, "PatientID");
                }
                objLogControl.tbLogInfo.Text += "Log in successful.\r\n";
                // Counts use the invariant culture so the log text does not depend on regional
                // settings.
                objLogControl.tbLogInfo.Text += dtPatients.Rows.Count.ToString(System.Globalization.CultureInfo.InvariantCulture) + " patient(s) found.\r\n";
                objLogControl.tbLogInfo.Text += dtGaitScans.Rows.Count.ToString(System.Globalization.CultureInfo.InvariantCulture) + " scan(s) found.\r\n";

                // This is the measurement table itself, not a copy, so the deletions below change
                // table 1 of the DataSet.
                dtExaminationFindings = dsGSData.Tables[1];
                string strGaitLeft = "";
                string strSupinationLeft = "";
                string strPronationLeft = "";
                string strForeFootVarusLeft = "";
                string strForeFootValgusLeft = "";
                string strAnkleDorsiFlexionLeft = "";
                string strGeneralFootMotionLevelLeft = "";
                string strArchHeightWBLeft = "";
                string strArchHeightNWBLeft = "";
                string strGaitRight = "";
                string strSupinationRight = "";
                string strPronationRight = "";
                string strForeFootVarusRight = "";
                string strForeFootValgusRight = "";
                string strAnkleDorsiFlexionRight = "";
                string strGeneralFootMotionLevelRight = "";
                string strArchHeightWBRight = "";
                string strArchHeightNWBRight = "";

                // Each field is lowered and trimmed before the test, so a field of only spaces
                // counts as blank. A row is kept when any one of its eighteen fields has text; a
                // row whose only value is "Mild" in PronationLeft stays.
                foreach (DataRow dataRow in dtExaminationFindings.Rows)
                {
                    strGaitLeft = dataRow["GaitLeft"].ToString().ToLower().Trim();
                    strSupinationLeft = dataRow["SupinationLeft"].ToString().ToLower().Trim();
                    strPronationLeft = dataRow["PronationLeft"].ToString().ToLower().Trim();
                    strForeFootVarusLeft = dataRow["ForeFootVarusLeft"].ToString().ToLower().Trim();
                    strForeFootValgusLeft = dataRow["ForeFootValgusLeft"].ToString().ToLower().Trim();
                    strAnkleDorsiFlexionLeft = dataRow["AnkleDorsiFlexionLeft"].ToString().ToLower().Trim();
                    strGeneralFootMotionLevelLeft = dataRow["GeneralFootMotionLevelLeft"].ToString().ToLower().Trim();
                    strArchHeightWBLeft = dataRow["ArchHeightWBLeft"].ToString().ToLower().Trim();
                    strArchHeightNWBLeft = dataRow["ArchHeightNWBLeft"].ToString().ToLower().Trim();
                    strGaitRight = dataRow["GaitRight"].ToString().ToLower().Trim();
                    strSupinationRight = dataRow["SupinationRight"].ToString().ToLower().Trim();
                    strPronationRight = dataRow["PronationRight"].ToString().ToLower().Trim();
                    strForeFootVarusRight = dataRow["ForeFootVarusRight"].ToString().ToLower().Trim();
                    strForeFootValgusRight = dataRow["ForeFootValgusRight"].ToString().ToLower().Trim();
                    strAnkleDorsiFlexionRight = dataRow["AnkleDorsiFlexionRight"].ToString().ToLower().Trim();
                    strGeneralFootMotionLevelRight = dataRow["GeneralFootMotionLevelRight"].ToString().ToLower().Trim();
                    strArchHeightWBRight = dataRow["ArchHeightWBRight"].ToString().ToLower().Trim();
                    strArchHeightNWBRight = dataRow["ArchHeightNWBRight"].ToString().ToLower().Trim();
                    if (string.IsNullOrEmpty(strGaitLeft) &&
                        string.IsNullOrEmpty(strSupinationLeft) &&
                        string.IsNullOrEmpty(strPronationLeft) &&
                        string.IsNullOrEmpty(strForeFootVarusLeft) &&
                        string.IsNullOrEmpty(strForeFootValgusLeft) &&
                        string.IsNullOrEmpty(strAnkleDorsiFlexionLeft) &&
                        string.IsNullOrEmpty(strGeneralFootMotionLevelLeft) &&
                        string.IsNullOrEmpty(strArchHeightWBLeft) &&
                        string.IsNullOrEmpty(strArchHeightNWBLeft) &&
                        string.IsNullOrEmpty(strGaitRight) &&
                        string.IsNullOrEmpty(strSupinationRight) &&
                        string.IsNullOrEmpty(strPronationRight) &&
                        string.IsNullOrEmpty(strForeFootVarusRight) &&
                        string.IsNullOrEmpty(strForeFootValgusRight) &&
                        string.IsNullOrEmpty(strAnkleDorsiFlexionRight) &&
                        string.IsNullOrEmpty(strGeneralFootMotionLevelRight) &&
                        string.IsNullOrEmpty(strArchHeightWBRight) &&
                        string.IsNullOrEmpty(strArchHeightNWBRight))
                    {
                        // Delete only marks the row here. The AcceptChanges call after the loop
                        // removes the marked rows, so the count logged next covers rows with
                        // findings.
                        dataRow.Delete();
                    }
                }
                dtExaminationFindings.AcceptChanges();
                objLogControl.tbLogInfo.Text += dtExaminationFindings.Rows.Count.ToString(System.Globalization.CultureInfo.InvariantCulture) + " examination finding(s) found.\r\n";


            }
            else
            {
                // Shows the error label and keeps the user on the login page, with no import data
                // built.
                lblErrorLogin.Visibility = Visibility.Visible;
                objLogControl.tbLogInfo.Text += "Log in failed.\r\n";
            }
        }

        /// <summary>
        /// Reads the whole state and country table through a stored procedure name. ImportPatient
        /// calls it once for every patient row.
        /// </summary>
        public static DataTable GetStateCountryDT()
        {
            return Facade.Helper.GetTable("spStateCountrySelectAll");
        }

        #endregion

        #region Import to new schema
        /// <summary>
        /// Creates one new patient for each practitioner patient who has both names and no existing
        /// match by name and birth date. It also adds each new patient to the main window's tree
        /// data. Per-row exceptions are logged and the loop moves on.
        /// </summary>
        private void ImportPatient()
        {
            if (IsClosing)
            {
                return;
            }
            LoggerAsync.Current.LogInfo("Import Patient Started.");
            // Bound to this bar's SetValue so the value can be queued to the dispatcher at the end
            // of each row.
            UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(myPatientProgressBar.SetValue);
            int Counter = 0;
            myPatientProgressBar.Visibility = Visibility.Visible;
            lblImportedPatients.Visibility = Visibility.Visible;
            // One step per patient row. The bar advances before any check, so skipped rows move it
            // too.
            myPatientProgressBar.Maximum = dtPatients.Rows.Count;
            DataTable dt;

            foreach (DataRow dataRow in dtPatients.Rows)
            {
                try
                {
                    if (IsClosing)
                    {
                        return;
                    }
                    myPatientProgressBar.Value = myPatientProgressBar.Value + 1;
                    lblImportedPatients.Content = "Importing " + myPatientProgressBar.Value.ToString(CultureInfo.InvariantCulture) + " of " + dtPatients.Rows.Count.ToString(CultureInfo.InvariantCulture) + " patient(s)";
                    // Each row starts from a new Patient, so fields that a row does not set, such
                    // as ShoeSizeId or LastScannedDate, stay unset instead of keeping the previous
                    // patient's values.
                    Patient PatientManager = new Patient();
                    // Imported patients belong to the user who is logged in to the application,
                    // not to the legacy practitioner.
                    PatientManager.DoctorId = Globals.User.UserId;
                    PatientManager.FirstName = dataRow["FirstName"].ToString().Trim();
                    PatientManager.LastName = dataRow["LastName"].ToString().Trim();

                    LoggerAsync.Current.LogInfo(string.Format("Importing Patient ID:{0} ; Name:{1} {2} ", dataRow["PatientId"].ToString(), dataRow["FirstName"].ToString().Trim(), dataRow["LastName"].ToString().Trim()));


                    // A row missing either name is skipped. It is not added and is reported among
                    // the failed count at the end.
                    if ((PatientManager.FirstName.Trim() == "") || (PatientManager.LastName.Trim() == ""))
                    {
                        continue;
                    }
                    // An indexer never returns null, so this guard always passes. A DBNull Title
                    // would make Convert.ToInt16 throw, and the catch below would then skip the
                    // patient. Codes outside 0..4 leave the Salutation empty.
                    if (dataRow["Title"] != null)
                        if (Convert.ToInt16(dataRow["Title"]) == 0)
                        { PatientManager.Salutation = ""; }
                        else if (Convert.ToInt16(dataRow["Title"]) == 1)
                        { PatientManager.Salutation = "Dr."; }
                        else if (Convert.ToInt16(dataRow["Title"]) == 2)
                        { PatientManager.Salutation = "Mr."; }
                        else if (Convert.ToInt16(dataRow["Title"]) == 3)
                        { PatientManager.Salutation = "Ms."; }
                        else if (Convert.ToInt16(dataRow["Title"]) == 4)
                        { PatientManager.Salutation = "Mrs."; }
                    // Code 2 gives F and every other code gives M.
                    if (dataRow["Sex"] != null)
                        if (Convert.ToInt16(dataRow["Sex"]) == 0)
                        { PatientManager.Gender = "M"; }
                        else if (Convert.ToInt16(dataRow["Sex"]) == 1)
                        { PatientManager.Gender = "M"; }
                        else if (Convert.ToInt16(dataRow["Sex"]) == 2)
                        { PatientManager.Gender = "F"; }
                        else
                        { PatientManager.Gender = "M"; }

                    // A DBNull weight makes the conversion throw, and the catch then skips the
                    // whole patient.
                    if (dataRow["Weight"] != null)
                    {
                        PatientManager.Weight = (float)Convert.ToDouble(dataRow["Weight"]);
                    }
                    // The stored value counts seconds from 1 January 1904. For example,
                    // 3,000,000,000 seconds is 34,722 days and 19,200 seconds, which is 24 January
                    // 1999 at 05:20:00.
                    if (dataRow["Dateofbirth"] != null)
                    {
                        long longDOB = Convert.ToInt64(dataRow["Dateofbirth"]);
                        DateTime epoch = new DateTime(1904, 1, 1);
                        PatientManager.DOB = epoch.AddSeconds(longDOB);
                    }
                    else
                    {
                        PatientManager.DOB = DateTime.Today;
                    }
                    // Same seconds-from-1904 rule as the birth date. A missing value falls back to
                    // today.
                    if (dataRow["Dateentered"] != null)
                    {
                        long longCreatedDate = Convert.ToInt64(dataRow["Dateentered"]);
                        DateTime epoch = new DateTime(1904, 1, 1);
                        PatientManager.CreatedDate = epoch.AddSeconds(longCreatedDate);
                    }
                    else
                    {
                        PatientManager.CreatedDate = DateTime.Today;
                    }
                    // Fields with no legacy column are set to empty strings.
                    PatientManager.Note = "";
                    PatientManager.Line1 = dataRow["Address1"].ToString();
                    PatientManager.Line2 = dataRow["Address2"].ToString();
                    PatientManager.Line3 = "";
                    PatientManager.City = dataRow["City"].ToString();
                    dt = GetStateCountryDT();
                    // A linear search of the state table; the first row whose ID equals ProvinceID
                    // sets the state and country and ends the search.
                    if (dataRow["ProvinceID"] != null)
                    {
                        int iProvinceId = Convert.ToInt16(dataRow["ProvinceID"]);
                        foreach (DataRow row in dt.Rows)
                        {
                            if (Convert.ToInt16(row["ID"]) == iProvinceId)
                            {
                                PatientManager.StateOrProvince = row["State"].ToString();
                                // Only Canada and USA are mapped. Any other country becomes empty,
                                // and an unknown ProvinceID leaves state and country empty.
                                if (row["Country"].ToString().Trim().ToUpper() == "CANADA")
                                {
                                    PatientManager.Country = "CANADA";
                                }
                                else if (row["Country"].ToString().Trim().ToUpper() == "USA")
                                {
                                    PatientManager.Country = "UNITED STATES";
                                }
                                else
                                {
                                    PatientManager.Country = "";
                                }
                                break;
                            }
                        }
                    }
                    // Sorting by Date DESC puts the patient's newest scan first, so its date
                    // becomes LastScannedDate after the fixed shift. A patient with no scans
                    // leaves LastScannedDate unset.
                    dt = Facade.Helper.FilteredParentTable(dtGaitScans, "PatientDetailId = " + dataRow["PatientId"], "Date DESC");
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        if (row["Date"] != DBNull.Value)
                        {
                            long longDate = Convert.ToInt64(row["Date"]) - 18000; //UTC time -5 hours = -18000
                            DateTime epoc = new DateTime(1904, 1, 1);
                            PatientManager.LastScannedDate = epoc.AddSeconds(longDate);

                        }
                    }
                    PatientManager.PostalCode = dataRow["PostalCode"].ToString();
                    // Two lookups map the size. The legacy value finds a conversion row with Size
                    // and Gender, and those two find the Id in the application's shoe size table.
                    // For example, a conversion row with Size 9 and Gender M leads to the filter
                    // USSizes = 9 AND Gender = 'M'. If either lookup finds nothing, ShoeSizeId
                    // stays unset.
                    dt = Facade.Helper.FilteredParentTable(dtShoeSizeConversion, "Value =" + dataRow["Shoesize"].ToString().Trim(), "");
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        if (row["Size"] != DBNull.Value)
                        {
                            dt = Facade.Helper.FilteredParentTable(DataCache.ShoeSizeTable, "USSizes = " + row["Size"].ToString().Trim() + " AND Gender = '" + row["Gender"].ToString().Trim() + "'", "");
                            if (dt.Rows.Count > 0)
                            {
                                row = dt.Rows[0];
                                PatientManager.ShoeSizeId = Convert.ToInt16(row["Id"]);
                            }
                        }
                    }
                    PatientManager.Email = dataRow["Email"].ToString();
                    PatientManager.Phone = dataRow["Phone"].ToString();
                    PatientManager.Cell = "";
                    PatientManager.Fax = "";
                    PatientManager.Occupation = "";
                    string strPatientId, strDoctorId;
                    // A patient who already exists with matching names and birth date is neither
                    // added nor counted, and no tree entry is made for them.
                    FindPatientParameters(PatientManager.FirstName, PatientManager.LastName, PatientManager.DOB, out strPatientId, out strDoctorId);
                    if (strPatientId == "")
                    {
                        // Add returns the new id, or an empty string on failure. The id is stored
                        // before ModifyLastScannedDate so that call updates the new record.
                        string id = PatientManager.Add();
                        PatientManager.PatientId = id;
                        PatientManager.ModifyLastScannedDate();
                        if (id != "") //success
                        {
                            Counter++;

                        }
                        // The short label is the last name, a comma and the first initial. For
                        // example, "john" and "Smith" give "Smith, J.". The FirstName check above
                        // guarantees that Substring(0, 1) has a character to take.
                        MyApp.AppMainWindow.myPatientsScanListExpanderControl.tvPatient.Add(new TreeViewPatientData(id, Globals.User.UserId, PatientManager.LastName + ", " + PatientManager.FirstName.Substring(0, 1).ToUpper() + ".", PatientManager.FirstName + " " + PatientManager.LastName, PatientManager.LastName + ", " + PatientManager.FirstName, PatientManager.LastName + "  . . .", PatientManager.LastScannedDate));

                    }
                    // Running the setter through Dispatcher.Invoke at Background priority lets
                    // pending work of higher priority, such as rendering, run first, so the bar
                    // repaints while this loop keeps the UI thread busy.
                    Dispatcher.Invoke(updatePbDelegate,
                    System.Windows.Threading.DispatcherPriority.Background,
                    new object[] { ProgressBar.ValueProperty, myPatientProgressBar.Value });
                }
                catch (Exception ex)
                {
                    // The row is skipped. It counts as failed only through the subtraction after
                    // the loop.
                    LoggerAsync.Current.LogInfo("Failed");
                    LoggerAsync.Current.LogError(ex);

                }

            }
            // Failed is derived as total rows minus added. With 10 rows, 2 blank names, 1 existing
            // patient and 7 added, the log shows 7 imported and 3 failed.
            objLogControl.tbLogInfo.Text += Counter.ToString(System.Globalization.CultureInfo.InvariantCulture) + " patient(s) imported successfully.\r\n";
            objLogControl.tbLogInfo.Text += "Importing " + (dtPatients.Rows.Count - Counter).ToString(System.Globalization.CultureInfo.InvariantCulture) + " patient(s) failed.\r\n";
            // FindPatientParameters in ImportScans searches DataCache.PatientTable, so the cache
            // is refreshed here before that step runs.
            DataCache.RefreshPatientTable();
            MyApp.AppMainWindow.myPatientSearchControl.UpdateCounter(DataCache.PatientTable.Rows.Count);
            LoggerAsync.Current.LogInfo("Import Patient finished.");

        }

        /// <summary>
        /// Groups the practitioner's scan rows by PatientDetailID and saves each group as one gait
        /// scan with left, right and static parts. It then records a scan entry, gait reports and
        /// images, and maps the detail id to the new scan id. A group that fails the data checks is
        /// counted as failed and skipped.
        /// </summary>
        private void ImportScans()
        {
            if (IsClosing)
            {
                return;
            }
            LoggerAsync.Current.LogInfo("Import Scans Started.");
            // Declared outside the loop and reused across details. Each detail overwrites what it
            // needs before use.
            int PatientDetailID = -1;
            byte[] bScanData = null;
            Scan ScanManager = new Scan();
            long longImportedScanDate = 0;
            string stringPatientId, stringDoctorId, stringGaitScanId, strReturnScanId;
            UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(myScanProgressBar.SetValue);
            int iScansImported = 0;
            int Counter = 0;
            myScanProgressBar.Visibility = Visibility.Visible;
            lblImportedScans.Visibility = Visibility.Visible;
            myScanProgressBar.Maximum = dtGaitScans.Rows.Count;
            // One GaitScan object is reused for every detail. Its sides are cleared at the start
            // of each detail.
            GaitScan gaitScan = new GaitScan();
            gaitScan.DoctorId = Globals.User.UserId;

            // Detail ids already handled, so the remaining rows of a detail are skipped after its
            // first row has imported every side.
            List<long> ls = new List<long>();
            ScanRelations = new Dictionary<int, string>();

            PlateHandler.AbortMeasurement();

            // Slot 0 holds left, slot 1 right and slot 2 static. The checks and the save calls
            // below rely on that layout.
            GaitScanData[] gaitScanData = new GaitScanData[3];
            int Counter2 = 1;

            foreach (DataRow dataRowGaitScan in dtGaitScans.Rows)
            {
                try
                {
                    if (IsClosing)
                    {
                        return;
                    }
                    welvario.logger.LoggerAsync.Current.LogInfo("      Counter:" + Counter2++);
                    // A row without a detail id is counted as a failed scan and skipped.
                    if ((dataRowGaitScan["PatientDetailID"] == DBNull.Value) || (dataRowGaitScan["PatientDetailID"] == null))
                    {

                        Counter++;
                        continue;
                    }
                    else
                    {
                        PatientDetailID = Convert.ToInt32(dataRowGaitScan["PatientDetailID"]);
                    }
                    // Only the first row of each detail does the work. For example, detail 17 with
                    // rows for sides 1, 2 and 3 is fully imported on its first row, and the other
                    // two rows only pass the progress value to the dispatcher.
                    if (!ls.Contains(PatientDetailID))
                    {
                        LoggerAsync.Current.LogInfo(string.Format("Importing Scan for patient ID:{0}; Name {1} {2}", dataRowGaitScan["PatientDetailID"].ToString(), dataRowGaitScan["FirstName"].ToString().Trim(), dataRowGaitScan["LastName"].ToString().Trim()));

                        // Defaults to today when the row has no birth date. Otherwise the
                        // seconds-from-1904 rule of ImportPatient applies, so the date matches the
                        // one stored for the patient.
                        DateTime DateOfBirth = DateTime.Today;
                        if (dataRowGaitScan["Dateofbirth"] != null && (dataRowGaitScan["Dateofbirth"] != DBNull.Value))
                        {
                            longImportedScanDate = Convert.ToInt64(dataRowGaitScan["Dateofbirth"]);
                            DateTime epoch = new DateTime(1904, 1, 1);
                            DateOfBirth = epoch.AddSeconds(longImportedScanDate);
                        }
                        // Finds the patient created or matched by ImportPatient from the same
                        // names and birth date. With no match the id is an empty string.
                        FindPatientParameters(dataRowGaitScan["FirstName"].ToString().Trim(), dataRowGaitScan["LastName"].ToString().Trim(), DateOfBirth, out stringPatientId, out stringDoctorId);
                        gaitScan.PatientId = stringPatientId;
                        // Every row of this detail, ordered by SideID, so the sides are read as
                        // left, right, then static.
                        DataTable dt = Facade.Helper.FilteredParentTable(dtGaitScans, "PatientDetailID = " + PatientDetailID, "SideID");
                        ls.Add(PatientDetailID);
                        // The sides that a failed detail leaves, and the detail ids of an earlier
                        // detail, are cleared, so this detail is checked and saved with its own only.
                        for (int i = 0; i < gaitScanData.Length; i++)
                        {
                            if (gaitScanData[i] != null)
                            {
                                gaitScanData[i].Dispose();
                                gaitScanData[i] = null;
                            }
                        }
                        gaitScan.Left = gaitScan.Right = gaitScan.Static = null;
                        //loop start:Gait Left, Gait Right, Static
                        foreach (DataRow row in dt.Rows)
                        {
                            // The bar counts side rows, which is why its maximum is the row count
                            // of dtGaitScans.
                            myScanProgressBar.Value = myScanProgressBar.Value + 1;
                            lblImportedScans.Content = "Importing " + myScanProgressBar.Value.ToString(CultureInfo.InvariantCulture) + " of " + dtGaitScans.Rows.Count.ToString(CultureInfo.InvariantCulture) + " scan(s)";
                            // A DBNull Data value makes this cast throw. The catch then counts the
                            // detail as failed, and since ls already holds the detail id its other
                            // rows are skipped.
                            bScanData = (byte[])row["Data"];
                            byte[] data = bScanData;

                            // The date comes from the detail's first row, so all sides of one scan
                            // share a single CreatedDate.
                            if (dataRowGaitScan["Date"] != null && dataRowGaitScan["Date"] != DBNull.Value)
                            {
                                longImportedScanDate = (Convert.ToInt64(dataRowGaitScan["Date"])) - 18000; //UTC time -5 hours = -18000
                                DateTime epoch = new DateTime(1904, 1, 1);
                                gaitScan.CreatedDate = epoch.AddSeconds(longImportedScanDate);
                            }
                            else
                            {
                                gaitScan.CreatedDate = DateTime.Today;
                            }

                            // Parsed gait data is kept only for non-empty data, but SaveDetails
                            // runs for the side either way. Its third argument is 4 when
                            // PlateFrequency is below 300 and 3 otherwise.
                            if (Convert.ToInt16(row["SideId"]) == 1)
                            {
                                if (data != null && data.Length != 0)
                                {
                                    gaitScanData[0] = GaitScanFunctions.RetrieveGaitScanData(data, 1);
                                }
                                if (AppSettings.PlateFrequency < 300)
                                {
                                    gaitScan.Left = GaitScanFunctions.SaveDetails(data, "Left", 4, gaitScan.CreatedDate, "");
                                }
                                else if (AppSettings.PlateFrequency >= 300)
                                {
                                    gaitScan.Left = GaitScanFunctions.SaveDetails(data, "Left", 3, gaitScan.CreatedDate, "");
                                }
                            }
                            else if (Convert.ToInt16(row["SideId"]) == 2)
                            {
                                if (data != null && data.Length != 0)
                                {
                                    gaitScanData[1] = GaitScanFunctions.RetrieveGaitScanData(data, 1);
                                }
                                if (AppSettings.PlateFrequency < 300)
                                {
                                    gaitScan.Right = GaitScanFunctions.SaveDetails(data, "Right", 4, gaitScan.CreatedDate, "");
                                }
                                else if (AppSettings.PlateFrequency >= 300)
                                {
                                    gaitScan.Right = GaitScanFunctions.SaveDetails(data, "Right", 3, gaitScan.CreatedDate, "");
                                }
                            }
                            else if (Convert.ToInt16(row["SideId"]) == 3)
                            {
                                // The static side always passes 0 to both SaveDetails and
                                // RetrieveGaitScanData.
                                gaitScan.Static = GaitScanFunctions.SaveDetails(data, "Static", 0, gaitScan.CreatedDate, "");
                                if (data != null && data.Length != 0)
                                {
                                    gaitScanData[2] = GaitScanFunctions.RetrieveGaitScanData(data, 0);
                                }
                            }
                        }
                        PlateHandler.CleanMemory();
                        bool bStaticOnly = false;
                        // Without usable static data, both gait sides must exist with frames and
                        // centre-of-pressure points, or the detail counts as failed. For example,
                        // no static, left with 200 frames and right with 0 frames fails at the
                        // second test.
                        if ((gaitScanData[2] == null || (!(gaitScanData[2].NumberOfFrames > 0) || gaitScanData[2].COPBuffer == null || gaitScanData[2].COPBuffer.Count == 0)))
                        {
                            if ((gaitScanData[0] == null || gaitScanData[1] == null))
                            {
                                LoggerAsync.Current.LogInfo(string.Format("Import Failed, counter {0}", Counter2));
                                Counter++;
                                // continue leaves the slots filled until the next detail clears
                                // them.
                                continue;
                            }
                            else if ((!(gaitScanData[0].NumberOfFrames > 0) || !(gaitScanData[1].NumberOfFrames > 0)))
                            {
                                LoggerAsync.Current.LogInfo(string.Format("Import Failed, counter {0}", Counter2));
                                Counter++;
                                continue;
                            }
                            else if ((gaitScanData[0].COPBuffer == null || gaitScanData[1].COPBuffer == null || gaitScanData[0].COPBuffer.Count == 0 || gaitScanData[1].COPBuffer.Count == 0))
                            {
                                LoggerAsync.Current.LogInfo(string.Format("Import Failed, counter {0}", Counter2));
                                Counter++;
                                continue;
                            }
                        }
                        // Static data with more than 50 frames and more than 50 centre-of-pressure
                        // points, and no usable gait side, makes a static-only scan. For example,
                        // 120 static frames and points with both gait slots null sets bStaticOnly.
                        if ((gaitScanData[2] != null
                            && ((gaitScanData[2].NumberOfFrames > 50)
                            && gaitScanData[2].COPBuffer != null && gaitScanData[2].COPBuffer.Count > 50)))
                        {
                            if ((gaitScanData[0] == null) && (gaitScanData[1] == null))
                            {
                                bStaticOnly = true;
                            }
                            else if ((gaitScanData[0] == null || !(gaitScanData[0].NumberOfFrames > 0))
                                && (gaitScanData[1] == null || !(gaitScanData[1].NumberOfFrames > 0)))
                            {
                                bStaticOnly = true;
                            }
                            else if ((gaitScanData[0] == null || gaitScanData[0].COPBuffer == null || gaitScanData[0].COPBuffer.Count == 0)
                                && (gaitScanData[1] == null || gaitScanData[1].COPBuffer == null || gaitScanData[1].COPBuffer.Count == 0))
                            {
                                bStaticOnly = true;
                            }
                        }
                        // For a static-only scan, leftover gait data is released so that no gait
                        // report or gait image is built from it.
                        if (bStaticOnly)
                        {
                            if (gaitScanData[0] != null)
                            {
                                gaitScanData[0].Dispose();
                                gaitScanData[0] = null;
                            }
                            if (gaitScanData[1] != null)
                            {
                                gaitScanData[1].Dispose();
                                gaitScanData[1] = null;
                            }

                        }
                        // The gait scan is stored first, and its id then keys the Scan entry, the
                        // reports and the images.
                        stringGaitScanId = gaitScan.Add();

                        ScanManager.ScanId = stringGaitScanId;
                        ScanManager.DoctorId = gaitScan.DoctorId;
                        ScanManager.PatientId = gaitScan.PatientId;
                        // Every imported scan is stored with TypeId 1.
                        ScanManager.TypeId = 1;
                        ScanManager.CreatedOn = gaitScan.CreatedDate;

                        strReturnScanId = ScanManager.Add();
                        // An empty returned id means the scan entry was not stored. The detail
                        // then counts as failed, and no reports or images are saved for it.
                        if (strReturnScanId != "") //success
                        {
                            iScansImported++;
                            // The new scan is also added to the main window's scan list.
                            MyApp.AppMainWindow.myPatientsScanListExpanderControl.AddScan(ScanManager, true);
                            if (!bStaticOnly)
                            {
                                GaitReportFunctions.SaveGaitReport(gaitScanData[0], "L", stringGaitScanId, false);
                                GaitReportFunctions.SaveGaitReport(gaitScanData[1], "R", stringGaitScanId, false);
                            }
                            // Each present side is marked as an old gait scan before the images
                            // are built from it.
                            if (gaitScanData[0] != null)
                            {
                                gaitScanData[0].ScanTypeId = ScanTypeId.OldGaitScan;
                            }
                            if (gaitScanData[1] != null)
                            {
                                gaitScanData[1].ScanTypeId = ScanTypeId.OldGaitScan;
                            }
                            if (gaitScanData[2] != null)
                            {
                                gaitScanData[2].ScanTypeId = ScanTypeId.OldGaitScan;
                            }

                            // After the images are saved, every slot is disposed and cleared so
                            // the next detail starts empty.
                            ScanImageFunctions.SaveGaitScanImages(gaitScanData[0], gaitScanData[1], gaitScanData[2], stringGaitScanId);
                            if (gaitScanData[0] != null)
                            {
                                gaitScanData[0].Dispose();
                                gaitScanData[0] = null;
                            }

                            if (gaitScanData[1] != null)
                            {
                                gaitScanData[1].Dispose();
                                gaitScanData[1] = null;
                            }
                            if (gaitScanData[2] != null)
                            {
                                gaitScanData[2].Dispose();
                                gaitScanData[2] = null;
                            }

                        }
                        else
                        {
                            Counter++;
                        }
                        // The mapping is recorded whether or not the Scan entry succeeded. Because
                        // ls lets each detail through only once, the key is never added twice.
                        ScanRelations.Add(PatientDetailID, stringGaitScanId);
                    }

                    Dispatcher.Invoke(updatePbDelegate,
                    System.Windows.Threading.DispatcherPriority.Background,
                    new object[] { ProgressBar.ValueProperty, myScanProgressBar.Value });

                }
                catch (Exception ex)
                {
                    // Any exception, including a bad cast of scan data, is logged and counts one
                    // failure. The loop then moves to the next row.
                    LoggerAsync.Current.LogError("Import item failed.", ex);
                    Counter++;
                }
            }
            DataCache.RefreshScanTable();
            objLogControl.tbLogInfo.Text += iScansImported.ToString(System.Globalization.CultureInfo.InvariantCulture) + " scan(s) imported successfully.\r\n";
            // Both counts are per detail, not per side row. Failures also include rows that had no
            // detail id.
            objLogControl.tbLogInfo.Text += "Importing " + Counter.ToString(System.Globalization.CultureInfo.InvariantCulture) + " scan(s) failed.\r\n";
            LoggerAsync.Current.LogInfo("Import Scans Finished.");
        }

        /// <summary>
        /// Turns each remaining measurement row into a left and a right examination detail from
        /// fixed text choices. It then links both to the scan recorded for the row's
        /// PatientDetailID and stores the examination. A row without a detail id counts as failed.
        /// </summary>
        private void ImportExaminationFindings()
        {
            if (IsClosing)
            {
                return;
            }
            LoggerAsync.Current.LogInfo("Import Examination Findings Started.");
            UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(myExaminationFindingProgressBar.SetValue);
            int Counter = 0;
            int Counter2 = 0;
            myExaminationFindingProgressBar.Visibility = Visibility.Visible;
            lblImportedExaminationFinding.Visibility = Visibility.Visible;
            myExaminationFindingProgressBar.Maximum = dtExaminationFindings.Rows.Count;
            int PatientDetailID;
            string strLeftId = "";
            string strRightId = "";
            string strGaitLeft = "";
            string strSupinationLeft = "";
            string strPronationLeft = "";
            string strForeFootVarusLeft = "";
            string strForeFootValgusLeft = "";
            string strAnkleDorsiFlexionLeft = "";
            string strGeneralFootMotionLevelLeft = "";
            string strArchHeightWBLeft = "";
            string strArchHeightNWBLeft = "";
            string strGaitRight = "";
            string strSupinationRight = "";
            string strPronationRight = "";
            string strForeFootVarusRight = "";
            string strForeFootValgusRight = "";
            string strAnkleDorsiFlexionRight = "";
            string strGeneralFootMotionLevelRight = "";
            string strArchHeightWBRight = "";
            string strArchHeightNWBRight = "";

            // The keys and values are copied into two arrays at matching indexes. A Dictionary
            // enumerates Keys and Values in the same order, so Keys[i] belongs with Values[i].
            // ScanRelations must already exist, so ImportScans has to run first.
            int[] Keys = new int[ScanRelations.Count];
            string[] Values = new string[ScanRelations.Count];
            Dictionary<int, string>.KeyCollection coll1 = ScanRelations.Keys;
            coll1.CopyTo(Keys, 0);
            Dictionary<int, string>.ValueCollection coll = ScanRelations.Values;
            coll.CopyTo(Values, 0);

            foreach (DataRow dataRow in dtExaminationFindings.Rows)
            {
                try
                {
                    if (IsClosing)
                    {
                        return;
                    }
                    // A row without a detail id counts as failed and is skipped before any detail
                    // is stored.
                    if ((dataRow["patientDetailID"] != DBNull.Value) && (dataRow["patientDetailID"] != null))
                    {
                        PatientDetailID = Convert.ToInt32(dataRow["patientDetailID"]);
                        LoggerAsync.Current.LogInfo(string.Format("Importing Examination Findings PatientDetailID: {0}.", PatientDetailID));
                    }
                    else
                    {
                        Counter++;
                        continue;
                    }
                    // Each row starts from new objects, so a blank or unknown side value stores 0,
                    // as for no choice, and a row without a scan no ScanId, instead of the previous
                    // row's.
                    Examination ExaminationManager = new Examination();
                    Examination ExaminationLeft = new Examination();
                    Examination ExaminationRight = new Examination();

                    // The text is lowered and trimmed before matching, so "Toe Out " is read as
                    // toe out and sets GaitId 3. Any other text leaves the id unset.
                    strGaitLeft = dataRow["GaitLeft"].ToString().ToLower().Trim();

                    if (strGaitLeft == "toe out")
                    {
                        ExaminationLeft.GaitId = 3;
                    }
                    else if (strGaitLeft == "straight")
                    {
                        ExaminationLeft.GaitId = 2;
                    }
                    else if (strGaitLeft == "toe in")
                    {
                        ExaminationLeft.GaitId = 1;
                    }
                    strSupinationLeft = dataRow["SupinationLeft"].ToString().ToLower().Trim();
                    if (strSupinationLeft == "mild")
                    {
                        ExaminationLeft.SupinationId = 1;
                    }
                    else if (strSupinationLeft == "moderate")
                    {
                        ExaminationLeft.SupinationId = 2;
                    }
                    else if (strSupinationLeft == "severe")
                    {
                        ExaminationLeft.SupinationId = 3;
                    }
                    strPronationLeft = dataRow["PronationLeft"].ToString().ToLower().Trim();
                    if (strPronationLeft == "mild")
                    {
                        ExaminationLeft.PronationId = 1;
                    }
                    else if (strPronationLeft == "moderate")
                    {
                        ExaminationLeft.PronationId = 2;
                    }
                    else if (strPronationLeft == "severe")
                    {
                        ExaminationLeft.PronationId = 3;
                    }

                    strForeFootVarusLeft = dataRow["ForeFootVarusLeft"].ToString().ToLower().Trim();
                    if (strForeFootVarusLeft == "mild")
                    {
                        ExaminationLeft.ForeFootVarusId = 1;
                    }
                    else if (strForeFootVarusLeft == "moderate")
                    {
                        ExaminationLeft.ForeFootVarusId = 2;
                    }
                    else if (strForeFootVarusLeft == "severe")
                    {
                        ExaminationLeft.ForeFootVarusId = 3;
                    }
                    strForeFootValgusLeft = dataRow["ForeFootValgusLeft"].ToString().ToLower().Trim();
                    if (strForeFootValgusLeft == "mild")
                    {
                        ExaminationLeft.ForeFootValgusId = 1;
                    }
                    else if (strForeFootValgusLeft == "moderate")
                    {
                        ExaminationLeft.ForeFootValgusId = 2;
                    }
                    else if (strForeFootValgusLeft == "severe")
                    {
                        ExaminationLeft.ForeFootValgusId = 3;
                    }

                    strAnkleDorsiFlexionLeft = dataRow["AnkleDorsiFlexionLeft"].ToString().ToLower().Trim();
                    // Ankle dorsiflexion has two choices only: adequate is 1 and limited is 2.
                    if (strAnkleDorsiFlexionLeft == "adequate")
                    {
                        ExaminationLeft.AnkleId = 1;
                    }
                    else if (strAnkleDorsiFlexionLeft == "limited")
                    {
                        ExaminationLeft.AnkleId = 2;
                    }
                    strGeneralFootMotionLevelLeft = dataRow["GeneralFootMotionLevelLeft"].ToString().ToLower().Trim();
                    if (strGeneralFootMotionLevelLeft == "normal")
                    {
                        ExaminationLeft.GeneralFootMotionId = 1;
                    }
                    else if (strGeneralFootMotionLevelLeft == "restricted")
                    {
                        ExaminationLeft.GeneralFootMotionId = 2;
                    }
                    else if (strGeneralFootMotionLevelLeft == "hyper-mobile")
                    {
                        ExaminationLeft.GeneralFootMotionId = 3;
                    }
                    strArchHeightWBLeft = dataRow["ArchHeightWBLeft"].ToString().ToLower().Trim();
                    if (strArchHeightWBLeft == "high")
                    {
                        ExaminationLeft.ArchHeightWBId = 1;
                    }
                    else if (strArchHeightWBLeft == "medium")
                    {
                        ExaminationLeft.ArchHeightWBId = 2;
                    }
                    else if (strArchHeightWBLeft == "low")
                    {
                        ExaminationLeft.ArchHeightWBId = 3;
                    }

                    strArchHeightNWBLeft = dataRow["ArchHeightNWBLeft"].ToString().ToLower().Trim();
                    if (strArchHeightNWBLeft == "high")
                    {
                        ExaminationLeft.ArchHeightNWBId = 1;
                    }
                    else if (strArchHeightNWBLeft == "medium")
                    {
                        ExaminationLeft.ArchHeightNWBId = 2;
                    }
                    else if (strArchHeightNWBLeft == "low")
                    {
                        ExaminationLeft.ArchHeightNWBId = 3;
                    }
                    // The left detail is stored before the right one, and the returned ids are
                    // kept for the examination record.
                    strLeftId = ExaminationLeft.AddDetail();



                    strGaitRight = dataRow["GaitRight"].ToString().ToLower().Trim();

                    if (strGaitRight == "toe out")
                    {
                        ExaminationRight.GaitId = 3;
                    }
                    else if (strGaitRight == "straight")
                    {
                        ExaminationRight.GaitId = 2;
                    }
                    else if (strGaitRight == "toe in")
                    {
                        ExaminationRight.GaitId = 1;
                    }
                    strSupinationRight = dataRow["SupinationRight"].ToString().ToLower().Trim();
                    if (strSupinationRight == "mild")
                    {
                        ExaminationRight.SupinationId = 1;
                    }
                    else if (strSupinationRight == "moderate")
                    {
                        ExaminationRight.SupinationId = 2;
                    }
                    else if (strSupinationRight == "severe")
                    {
                        ExaminationRight.SupinationId = 3;
                    }
                    strPronationRight = dataRow["PronationRight"].ToString().ToLower().Trim();
                    if (strPronationRight == "mild")
                    {
                        ExaminationRight.PronationId = 1;
                    }
                    else if (strPronationRight == "moderate")
                    {
                        ExaminationRight.PronationId = 2;
                    }
                    else if (strPronationRight == "severe")
                    {
                        ExaminationRight.PronationId = 3;
                    }

                    strForeFootVarusRight = dataRow["ForeFootVarusRight"].ToString().ToLower().Trim();
                    if (strForeFootVarusRight == "mild")
                    {
                        ExaminationRight.ForeFootVarusId = 1;
                    }
                    else if (strForeFootVarusRight == "moderate")
                    {
                        ExaminationRight.ForeFootVarusId = 2;
                    }
                    else if (strForeFootVarusRight == "severe")
                    {
                        ExaminationRight.ForeFootVarusId = 3;
                    }
                    strForeFootValgusRight = dataRow["ForeFootValgusRight"].ToString().ToLower().Trim();
                    if (strForeFootValgusRight == "mild")
                    {
                        ExaminationRight.ForeFootValgusId = 1;
                    }
                    else if (strForeFootValgusRight == "moderate")
                    {
                        ExaminationRight.ForeFootValgusId = 2;
                    }
                    else if (strForeFootValgusRight == "severe")
                    {
                        ExaminationRight.ForeFootValgusId = 3;
                    }

                    strAnkleDorsiFlexionRight = dataRow["AnkleDorsiFlexionRight"].ToString().ToLower().Trim();
                    if (strAnkleDorsiFlexionRight == "adequate")
                    {
                        ExaminationRight.AnkleId = 1;
                    }
                    else if (strAnkleDorsiFlexionRight == "limited")
                    {
                        ExaminationRight.AnkleId = 2;
                    }
                    strGeneralFootMotionLevelRight = dataRow["GeneralFootMotionLevelRight"].ToString().ToLower().Trim();
                    if (strGeneralFootMotionLevelRight == "normal")
                    {
                        ExaminationRight.GeneralFootMotionId = 1;
                    }
                    else if (strGeneralFootMotionLevelRight == "restricted")
                    {
                        ExaminationRight.GeneralFootMotionId = 2;
                    }
                    else if (strGeneralFootMotionLevelRight == "hyper-mobile")
                    {
                        ExaminationRight.GeneralFootMotionId = 3;
                    }
                    strArchHeightWBRight = dataRow["ArchHeightWBRight"].ToString().ToLower().Trim();
                    if (strArchHeightWBRight == "high")
                    {
                        ExaminationRight.ArchHeightWBId = 1;
                    }
                    else if (strArchHeightWBRight == "medium")
                    {
                        ExaminationRight.ArchHeightWBId = 2;
                    }
                    else if (strArchHeightWBRight == "low")
                    {
                        ExaminationRight.ArchHeightWBId = 3;
                    }

                    strArchHeightNWBRight = dataRow["ArchHeightNWBRight"].ToString().ToLower().Trim();
                    if (strArchHeightNWBRight == "high")
                    {
                        ExaminationRight.ArchHeightNWBId = 1;
                    }
                    else if (strArchHeightNWBRight == "medium")
                    {
                        ExaminationRight.ArchHeightNWBId = 2;
                    }
                    else if (strArchHeightNWBRight == "low")
                    {
                        ExaminationRight.ArchHeightNWBId = 3;
                    }
                    // A failure inside either AddDetail call throws to the catch, so the
                    // examination itself is not stored.
                    strRightId = ExaminationRight.AddDetail();

                    // The full array is scanned and the last match wins. A finding whose patient
                    // detail has no imported scan is stored without a ScanId.
                    for (int iCounter = 0; iCounter < Keys.Length; iCounter++)
                    {
                        if (Keys[iCounter] == PatientDetailID)
                        {
                            ExaminationManager.ScanId = Values[iCounter];
                        }
                    }
                    ExaminationManager.LeftId = strLeftId;
                    ExaminationManager.RightId = strRightId;
                    // Notes are copied as they are. ChiefComplaint must convert to an integer, or
                    // the row throws, is logged, and adds to neither count.
                    ExaminationManager.Note = dataRow["Notes"].ToString();
                    ExaminationManager.ChiefComplaintId = Convert.ToInt32(dataRow["ChiefComplaint"]);
                    // The bar advances only for rows that reach this point, so rows without a
                    // detail id or with a failing conversion leave it short.
                    myExaminationFindingProgressBar.Value = myExaminationFindingProgressBar.Value + 1;
                    lblImportedExaminationFinding.Content = "Importing " + myExaminationFindingProgressBar.Value.ToString(CultureInfo.InvariantCulture) + " of " + dtExaminationFindings.Rows.Count.ToString(CultureInfo.InvariantCulture) + " examination finding(s)";
                    // Add returns whether the examination was stored. A false result is counted
                    // and logged with the running failure count.
                    if (ExaminationManager.Add())
                    {
                        Counter2++;
                    }
                    else
                    {
                        Counter++;
                        LoggerAsync.Current.LogInfo(string.Format("Importing Examination Findings item failed {0}.", Counter));
                    }
                    Dispatcher.Invoke(updatePbDelegate,
                    System.Windows.Threading.DispatcherPriority.Background,
                    new object[] { ProgressBar.ValueProperty, myExaminationFindingProgressBar.Value });
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                }
            }
            // Rows that throw are only logged, so the two counts together can be fewer than the
            // table's row count.
            objLogControl.tbLogInfo.Text += Counter2.ToString(System.Globalization.CultureInfo.InvariantCulture) + " examination finding(s) imported successfully.\r\n";
            objLogControl.tbLogInfo.Text += "Importing " + Counter.ToString(System.Globalization.CultureInfo.InvariantCulture) + " examination finding(s) failed.\r\n";
            LoggerAsync.Current.LogInfo("Import Examination finidings finished.");
        }
        /// <summary>
        /// Called from the hosting window's Import button after a successful login, since the three
        /// steps read tables that login builds. Import is disabled while it runs. Any exception
        /// outside the per-row handlers is logged and leaves the window in its current state.
        /// </summary>
        public void Import()
        {
            try
            {
                LoggerAsync.Current.LogInfo("Info:Import Process Started.");
                importDataBase.btnImport.IsEnabled = false;
                ImportPatient();
                ImportScans();
                ImportExaminationFindings();
                // If the window began closing during a step, the finishing changes to the window
                // are skipped.
                if (IsClosing)
                {
                    return;
                }
                objLogControl.tbLogInfo.Text += "-- Finished --\r\n";
                importDataBase.btnBack.Visibility = Visibility.Collapsed;
                importDataBase.btnImport.Visibility = Visibility.Collapsed;
                importDataBase.btnCancel.Content = "Finish";
                // The bars are set to their maximum and disabled because skipped rows can leave
                // them short of full.
                myScanProgressBar.Value = myScanProgressBar.Maximum;
                myPatientProgressBar.Value = myPatientProgressBar.Maximum;
                myExaminationFindingProgressBar.Value = myExaminationFindingProgressBar.Maximum;
                myScanProgressBar.IsEnabled = false;
                myPatientProgressBar.IsEnabled = false;
                myExaminationFindingProgressBar.IsEnabled = false;
                lblInfo.Content = "Import GaitScan 2.6 SQL database Successful";
                // The tree's ItemsSource is set again to the collection that ImportPatient added
                // entries to.
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.ItemsSource = MyApp.AppMainWindow.myPatientsScanListExpanderControl.tvPatient;
                MyApp.AppMainWindow.myPatientsOrderListExpanderControl.SetTreeView();
                LoggerAsync.Current.LogInfo("Import Process Finished.");
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }
        }

        /// <summary>
        /// Matches a stored patient by names and birth date and returns its ids, or two empty
        /// strings when no row matches.
        /// </summary>
        private void FindPatientParameters(string FirstName, string LastName, DateTime DOB, out string PatientId, out string DoctorId)
        {
            PatientId = DoctorId = "";
            // LIKE with % on both sides matches substrings, so "Ann" also matches "Anne" and
            // "Joanne". Single quotes are doubled so names such as O'Neil keep the filter
            // expression valid.
            DataTable dt = Facade.Helper.FilteredParentTable(DataCache.PatientTable, "FirstName Like '%" + FirstName.Replace("'", "''") + "%' AND LastName Like '%" + LastName.Replace("'", "''") + "%'", "LastName");
            foreach (DataRow dataRow in dt.Rows)
            {
                // Only year, month and day are compared, so a time of day in either date does not
                // stop a match.
                DateTime a = new DateTime(Convert.ToDateTime(dataRow["DateOfBirth"]).Year, Convert.ToDateTime(dataRow["DateOfBirth"]).Month, Convert.ToDateTime(dataRow["DateOfBirth"]).Day);
                DateTime b = new DateTime(DOB.Year, DOB.Month, DOB.Day);
                if (DateTime.Equals(a, b))
                {
                    // With several matches, the first in last-name order wins.
                    PatientId = dataRow["PatientId"].ToString().Trim();
                    DoctorId = dataRow["DoctorId"].ToString().Trim();
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Loads the chosen file into a new DataSet and links its tables with relations. Next is
        /// enabled only when every step succeeds, and any error is logged and shown in a message
        /// box.
        /// </summary>
        private void myBrawse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Title = "Select a file to convert";
            dlg.Filter = "SQLite DB (*.db)|*.db|All Files (*.*)|*.*";
            dlg.RestoreDirectory = true;
            dlg.InitialDirectory = System.Environment.SpecialFolder.MyComputer.ToString();
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    Facade.SQLite objSQLite = new Facade.SQLite();
                    // A new DataSet replaces the previous one, along with its relations and joined
                    // tables, so login builds the joins again for this file.
                    dsGSData = new DataSet();
                    objSQLite.MaintainReferentialIntegerity(dlg.FileName);
                    // Copy detaches the table from the DataSet the loader returned, since a
                    // DataTable can belong to only one DataSet.
                    DataTable dtPatient = objSQLite.LoadAllPatients(dlg.FileName).Tables[0].Copy();
                    dsGSData.Tables.Add(dtPatient);
                    // Primary keys make the key columns unique, and the relations below rely on
                    // unique parent values.
                    dtPatient.PrimaryKey = new DataColumn[] { dtPatient.Columns["PatientID"] };
                    DataTable dtMeasurements = objSQLite.LoadAllMeasurements(dlg.FileName).Tables[0];
                    dsGSData.Tables.Add(dtMeasurements.Copy());
                    dtMeasurements.PrimaryKey = new DataColumn[] { dtMeasurements.Columns["PatientDetailID"] };
                    DataTable dtGaitScans = objSQLite.LoadAllGaitScanData(dlg.FileName).Tables[0].Copy();
                    dsGSData.Tables.Add(dtGaitScans);
                    dtGaitScans.PrimaryKey = new DataColumn[] { dtGaitScans.Columns["dataID"] };
                    DataTable dtOrders = objSQLite.LoadAllOrders(dlg.FileName).Tables[0].Copy();
                    dsGSData.Tables.Add(dtOrders);
                    dtOrders.PrimaryKey = new DataColumn[] { dtOrders.Columns["orderID"] };
                    DataTable dtPractitioners = objSQLite.LoadAllPractitioners(dlg.FileName).Tables[0].Copy();
                    dsGSData.Tables.Add(dtPractitioners);
                    dtPractitioners.PrimaryKey = new DataColumn[] { dtPractitioners.Columns["PractitionerID"] };

                    //Patients and Measurement DataRelation
                    DataColumn col1 = dsGSData.Tables[0].Columns["PatientID"];
                    // Adding a relation also creates constraints, so a measurement whose PatientID
                    // has no patient makes Add throw. The catch then shows the error.
                    DataColumn col2 = dsGSData.Tables[1].Columns["PatientID"];
                    DataRelation relPatientMeasurements = new DataRelation("PatientMeasurements", col1, col2);
                    dsGSData.Relations.Add(relPatientMeasurements);

                    //Measurement and Gait scan Relation
                    col1 = dsGSData.Tables[1].Columns["PatientDetailID"];
                    // Links measurements to scan rows by PatientDetailID. The same constraint
                    // rules apply.
                    col2 = dsGSData.Tables[2].Columns["PatientDetailID"];
                    DataRelation relMeasurementsScan = new DataRelation("MeasurementScans", col1, col2);
                    dsGSData.Relations.Add(relMeasurementsScan);
                    {
                        // Before MeasurementOrders is added, orders whose PatientDetailID has no
                        // measurement are removed, because the relation's constraint would reject
                        // such orphan rows.
                        int iCounter = 0;
                        while (iCounter < dsGSData.Tables[3].Rows.Count)
                        {
                            // Takes up to 25 rows from the current position. Removed rows shift
                            // the later rows down, and the position logic below accounts for that.
                            List<DataRow> rows = (from row in dsGSData.Tables[3].Rows.Cast<DataRow>().Skip(iCounter).Take(25)
                                                  select row).ToList();
                            int removedCount = 0;
                            // The loop runs over the copied list, so removing rows from the table
                            // does not disturb the enumeration.
                            foreach (DataRow row in rows.AsParallel())
                            {
                                // Finds the measurements with this order's PatientDetailID. If
                                // there are none, the order is removed.
                                var relatedRows = (from row1 in dsGSData.Tables[1].Select("PatientDetailID = '" + row["PatientDetailID"] + "'") select row1).ToList();
                                if (relatedRows.Count == 0)
                                {
                                    dsGSData.Tables[3].Rows.Remove(row);
                                    removedCount++;
                                }
                            }
                            // Only rows that were kept move the position forward. For example, if
                            // 3 of 25 are removed, it moves by 22, because the next unchecked row
                            // has moved down into the gap.
                            iCounter += rows.Count - removedCount;
                            rows.Clear();
                            rows = null;
                        }
                    }
                    // Measurement and Order Relation
                    col1 = dsGSData.Tables[1].Columns["PatientDetailID"];
                    col2 = dsGSData.Tables[3].Columns["PatientDetailID"];
                    DataRelation relMeasurementsOrders = new DataRelation("MeasurementOrders", col1, col2);
                    dsGSData.Relations.Add(relMeasurementsOrders);

                    //Practioner and Patients
                    col2 = dsGSData.Tables[0].Columns["PractitionerID"];
                    // Practitioners, table 4, are the parent and patients, table 0, the child, so
                    // every patient's PractitionerID must match a practitioner.
                    col1 = dsGSData.Tables[4].Columns["PractitionerID"];
                    DataRelation relPractionerPatients = new DataRelation("PractitionerPatients)", col1, col2);
                    dsGSData.Relations.Add(relPractionerPatients);


                    // Next becomes usable only after every table and relation has loaded. Loaded
                    // disables it.
                    importDataBase.btnNext.IsEnabled = true;
                    FileName = dlg.FileName;
                    tbDBFile.Text = FileName;
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogFatalError(ex);
                    // The message shows the exception text. Next keeps its earlier state.
                    MessageBox.Show(ex.Message, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void tbUserName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Login ignores both of its arguments, so passing null is allowed.
                btnLogin_Click(null, null); //prevent having to scale up the Importdatabasecontrol by allowing enter key on the Login window
            }
        }

        private void tbPassword_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnLogin_Click(null, null); //prevent having to scale up the Importdatabasecontrol by allowing enter key on the Login window
            }
        }


        private void myImportDataBaseControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Releases the data references when the control leaves the visual tree.
            Dispose();
        }

        private void myImportDataBaseControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer the host window and the data services are skipped.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                InitializeComponent();
            }
            else
            {
                IsClosing = false;
                // The control expects to be hosted in the ImportDataBase dialog. Without a host
                // window, importDataBase and objLogControl stay null.
                importDataBase = (OBDAVIO.Dialogs.ImportDataBase)Window.GetWindow(this);
                if (importDataBase != null)
                {
                    objLogControl = importDataBase.myLogControl;
                    // The log text is replaced rather than appended, so every load starts a fresh
                    // log.
                    objLogControl.tbLogInfo.Text = "-- Started --\r\n";
                    importDataBase.btnNext.IsEnabled = false;
                }
                // The conversion table is loaded here once per load. ImportPatient filters it for
                // each patient.
                dtShoeSizeConversion = Facade.Helper.GetTable("spShoeSizeConversionSelectAll");

            }
        }

    }
}
