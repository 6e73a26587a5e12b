/*
 * Collects and sends a clinical review request for one scan. The caller sets ScanId, UserId,
 * patientName, scandate and GotoReview before showing it. Loaded fills the header label, shows
 * foot images from the in-memory flatbed scan or from the database, and preselects electronic
 * messaging. Send runs CheckScanHasExamFindingOrNot and, depending on its answer and the chosen
 * contact mode, calls SendReviewRequest, which stores the review through ScanDAC, pushes review
 * comments to the ordering service, closes the dialog and refreshes the main window. IsLoad
 * separates the preselection made during loading from later user changes, so only the latter raise
 * the warning prompt.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OBDAVIO.Functions;
using Facade;
using System.Data;
using Data;
using welvario.logger;
using DataAccess;
using Model;
using CM = OBDAVIO.Dialogs.Common;
using OrderingSystem.Services.Helpers;
using TCSServices.DataContracts;

namespace OBDAVIO
{
    public partial class ScanReviewDialog : Window
    {
        #region Variable Defintion
        /// <summary>
        /// Scan key used for the image lookup, the findings check, the stored review and the
        /// examination editor.
        /// </summary>
        public string ScanId;
        /// <summary>
        /// Stored as the review's DoctorId.
        /// </summary>
        public string UserId;
        public string ScanTypeId;
        /// <summary>
        /// When true, a send also switches the main ribbon to the review tab if it is not already
        /// selected.
        /// </summary>
        public bool GotoReview;
        /// <summary>
        /// True from the end of Loaded until call back is checked; while true, checking electronic
        /// messaging skips the warning prompt.
        /// </summary>
        public bool IsLoad; // LOAD FORM DATA 
        /// <summary>
        /// Placeholder text for the comments box, compared case-insensitively to tell an untouched
        /// box from typed text.
        /// </summary>
        string msg = TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_msg;
        /// <summary>
        /// Message template; LoadImages formats the flatbed or gait-scan name into it, and it stays
        /// unformatted when neither scan is loaded.
        /// </summary>
        string eMessageBoxText = TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_eMessageBoxText;     
        #endregion

        #region Constructure
        public ScanReviewDialog()
        {
            InitializeComponent();            
        }
        #endregion

        #region Window Load
        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {   
            // LoadInfo reads patientName and scandate, so the caller must set those before the
            // window is shown.
            LoadInfo();         
            LoadImages();
            SetExaminationFinidingsMenu();
            // IsLoad is set before electronic messaging is checked below, so any Checked handler
            // call this causes takes the silent branch instead of prompting.
            IsLoad = true;
            btnCallBack.IsChecked = false;
            btnElectronicMessaging.IsChecked = true;
            txtComments.Focus();
            btnSend.IsEnabled = true;
            // CheckScanHasExamFindingOrNot reads this box when Send is pressed.
            cbxIncludeExamination.IsChecked = true;
        }

        /// <summary>
        /// Header values supplied by the caller; LoadInfo skips empty values, and scandate only
        /// appears if it parses as a date.
        /// </summary>
        public string patientName = string.Empty;
        public string scandate = string.Empty;
        #endregion

        #region Check IsScanHasExamFindingOrNot
        /// <summary>
        /// Decides whether Send may go ahead at once. It queries ExaminationEx under the
        /// new-examination flag, otherwise Examination, for the scan's findings table. Rows present
        /// give true and force Include examination on. No rows give true only when Include
        /// examination is unchecked, so the one false case is an empty findings table with the box
        /// checked. Convert.ToBoolean turns a null IsChecked into false.
        /// </summary>
        private bool CheckScanHasExamFindingOrNot(string scanId)
        {
            bool IsScanHasExamFindingOrNot = false;
            if (Globals.IsNewExaminationMaintenance)
            {
                ExaminationEx exam = new ExaminationEx();
                exam.ScanId = scanId;
                DataTable dtExam = exam.LoadDS().Tables[0];
                if (dtExam.Rows.Count > 0)
                {
                    IsScanHasExamFindingOrNot = true;
                    if (!Convert.ToBoolean(cbxIncludeExamination.IsChecked))
                    {
                        cbxIncludeExamination.IsChecked = true;
                    }
                }
                else
                {
                    if (!Convert.ToBoolean(cbxIncludeExamination.IsChecked))
                    {
                        IsScanHasExamFindingOrNot = true;
                    }
                }
            }
            else
            {
                // Same logic as the branch above, using the Examination type.
                Examination exam = new Examination();
                exam.ScanId = scanId;
                DataTable dtExam = exam.LoadDS().Tables[0];
                if (dtExam.Rows.Count > 0)
                {
                    IsScanHasExamFindingOrNot = true;
                    if (!Convert.ToBoolean(cbxIncludeExamination.IsChecked))
                    {
                        cbxIncludeExamination.IsChecked = true;
                    }
                }
                else
                {
                    if (!Convert.ToBoolean(cbxIncludeExamination.IsChecked))
                    {
                        IsScanHasExamFindingOrNot = true;
                    }
                }
            }
            return IsScanHasExamFindingOrNot;
        }
        #endregion

        #region Window Closing

        /// <summary>
        /// Optional companion window that CloseWindow closes when this dialog closes.
        /// </summary>
        public Window BackGroundLayer { get; set; }

        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close path, including Cancel and the Close at the end of
            // SendReviewRequest.
            CloseWindow();
        }

        #endregion

        #region Image
        /// <summary>
        /// Loads the images.
        /// </summary>
        private void LoadImages()
        {
            // Flatbed takes precedence over gait scan. A flatbed with both in-memory images skips
            // the database. A gait scan, a flatbed missing either image, or no loaded scan all
            // fall back to LoadImageFromDB.
            if (Globals.Flatbed != null)
            {
                // The template is replaced by its formatted result, so the scan-type name is
                // inserted once per dialog.
                eMessageBoxText = string.Format(eMessageBoxText, TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_Flatbad);
                if (Globals.Flatbed.LeftImage == null || Globals.Flatbed.RightImage == null)
                {
                    LoadImageFromDB();
                }
                else
                {
                    RightFootImage.Source = GetThumbnail(Globals.Flatbed.LeftImage);
                    LeftFootImage.Source = GetThumbnail(Globals.Flatbed.RightImage);
                }
            }
            else if (Globals.GaitScan != null)
            {
                eMessageBoxText = string.Format(eMessageBoxText, TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_GaitScan);
                LoadImageFromDB();
            }
            else
            {
                LoadImageFromDB();
            }
        }
        /// <summary>
        /// Loads the image from db.
        /// </summary>
        private void LoadImageFromDB()
        {
            // Uses only the first row of the first table returned for ScanId. A complete
            // left/right pair wins over the static image. A row with neither image, or a table
            // with zero rows, leaves the image areas unchanged. A null result or one without
            // tables shows a bundled placeholder image instead.
            Facade.ScanImage _image = new Facade.ScanImage();
            _image.ScanId = ScanId;
            using (DataSet images = _image.LoadLeft_RightImagesByScanID())
            {
                if (images != null && images.Tables.Count > 0)
                {
                    if (images.Tables[0].Rows.Count > 0)
                    {
                        if (images.Tables[0].Rows[0]["LEFTIMG"] != null && images.Tables[0].Rows[0]["LEFTIMG"] != DBNull.Value &&
                            images.Tables[0].Rows[0]["RIGHTIMG"] != null && images.Tables[0].Rows[0]["RIGHTIMG"] != DBNull.Value)
                        {
                            StaticGrid.Visibility = Visibility.Collapsed;
                            Left_RightGrid.Visibility = Visibility.Visible;
                            // The null and DBNull checks above keep DBNull.Value away from these
                            // byte[] casts.
                            RightFootImage.Source = GetThumbnail((byte[])images.Tables[0].Rows[0]["LEFTIMG"]);
                            LeftFootImage.Source = GetThumbnail((byte[])images.Tables[0].Rows[0]["RIGHTIMG"]);
                        }
                        else if (images.Tables[0].Rows[0]["STATICIMG"] != null &&
                            images.Tables[0].Rows[0]["STATICIMG"] != DBNull.Value)
                        {
                            Left_RightGrid.Visibility = Visibility.Collapsed;
                            StaticGrid.Visibility = Visibility.Visible;
                            StaticImage.Source = GetThumbnail((byte[])images.Tables[0].Rows[0]["STATICIMG"]);
                        }
                    }
                }
                else
                {
                    Left_RightGrid.Visibility = Visibility.Collapsed;
                    StaticGrid.Visibility = Visibility.Visible;
                    StaticImage.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/Maskfeet.jpg");
                }
                // images can be null here when the loader returns null, so Clear is guarded.
                if (images != null) images.Clear();
            }
            _image = null;
        }
        #endregion

        #region CLick Methods

        /// <summary>
        /// Appends to whatever lblComments already shows, so each call adds the text again; Loaded
        /// calls it once.
        /// </summary>
        private void LoadInfo()
        {
            if (!string.IsNullOrEmpty(patientName))
            {
                lblComments.Content += patientName.Trim();
            }
            if (!string.IsNullOrEmpty(scandate))
            {
                DateTime scanTime = DateTime.MinValue;
                // A scandate that does not parse adds nothing; a parsed one is shown as two-digit
                // month/day/year plus 12-hour time with an AM/PM marker.
                lblComments.Content += DateTime.TryParse(scandate, out scanTime) ? " " + TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_Scanned + " " + scanTime.ToString("MM/dd/yy hh:mmtt") : string.Empty;
            }
        }
        /// <summary>
        /// Send button click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // When the check passes, the request is sent at once. Otherwise electronic messaging
            // only shows a notice and sends nothing, while call back still sends.
            if (CheckScanHasExamFindingOrNot(ScanId))
            {
                SendReviewRequest();
            }
            else
            {
                if (btnElectronicMessaging.IsChecked == true)
                {
                    CM.CustomMessageBox msgBox = new CM.CustomMessageBox();
                    msgBox.SetMessageboxContentAndButtons(TeltaTec.Resources.Strings.TCS_MessageBox_Title, TeltaTec.Resources.Strings.TCS_ScanReviewDialog_txtIncludeExamination_Text, TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_CustomMessageBox_btnButton1_Content, TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_CustomMessageBox_btnButton2_Content);

                    msgBox.Owner = this;
                    msgBox.ShowDialog();
                    // The choice is read from a static property after ShowDialog returns; neither
                    // button leads to a send from this branch.
                    switch (CM.CustomMessageBox.Result)
                    {
                        case CM.CustomMessageBoxResult.btnButton1:
                            msgBox.Close();
                            break;
                    }
                }

                if (btnCallBack.IsChecked == true)
                {
                    SendReviewRequest();
                }
            }
        }

        /// <summary>
        /// Builds and stores the review, pushes it out and then updates the main window. The
        /// progress values are fixed milestones on the main status bar, not measured progress.
        /// </summary>
        private void SendReviewRequest()
        {
            MyApp.AppMainWindow.SetProgressBarValue(5);
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;
            string reviewComments = txtComments.Text.Trim();
            // An untouched placeholder is replaced by a default comment for the chosen mode. With
            // neither mode checked, the placeholder text itself is stored.
            if (reviewComments.ToLower() == msg.ToLower())
            {
                if (btnCallBack.IsChecked == true)
                    reviewComments = TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_comments;
                else if (btnElectronicMessaging.IsChecked == true)
                    reviewComments = TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_btnElectronicMessaging_Header;
            }
            MyApp.AppMainWindow.SetProgressBarValue(15);
            DataAccess.ScanDAC sd = new DataAccess.ScanDAC();
            sd.ScanId = ScanId;
            sd.DoctorId = UserId;
            sd.ReviewComments = reviewComments;
            MyApp.AppMainWindow.SetProgressBarValue(35);
            // Flag values are 1 for call back, 2 for electronic messaging and 0 for neither.
            if (btnCallBack.IsChecked == true)
            {
                sd.ReviewCommentFlag = 1;
            }
            else if (btnElectronicMessaging.IsChecked == true)
            {
                sd.ReviewCommentFlag = 2;
            }
            else
            {
                sd.ReviewCommentFlag = 0;
            }
            MyApp.AppMainWindow.SetProgressBarValue(55);
            sd.IsKeepReviewState = 1;
            bool issuccess = sd.AddReviewComments();
            MyApp.AppMainWindow.SetProgressBarValue(80);
            // A failed save is reported, but the service push and the closing steps below still
            // run.
            if (!issuccess)
            {
                MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_ScanReviewDialog_MessageBox_AddReviewFailed, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            try
            {
                // Outcomes not listed here raise no notice. Several service-specific failures
                // share the connection-failed notice, and exceptions are only logged.
                switch (OrderingSystemHelper.SendAllScanReviewComments())
                {
                    case SvcExecutionErrorType.TimeDiff:
                        Helper.NotifyServerTimeDifference();
                        break;
                    case SvcExecutionErrorType.NoServiceConnection:
                        Helper.NotifyServiceConnectionFailedError();
                        break;
                    case SvcExecutionErrorType.MethodError:
                        Helper.NotifyServiceRemoteMethodError();
                        break;
                    case SvcExecutionErrorType.omsnotavailable:
                    case SvcExecutionErrorType.webapi:
                    case SvcExecutionErrorType.epractices:
                    case SvcExecutionErrorType.epop:
                    case SvcExecutionErrorType.Other:
                        Helper.NotifyServiceConnectionFailedError();
                        break;
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }
            MyApp.AppMainWindow.SetProgressBarValue(100);
            // Close raises Window_Closing, which closes BackGroundLayer and activates the main
            // window before the tree and ribbon updates below.
            this.Close();
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Hidden;
            // Save current selected item in tree view
            object item = MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
            // The tree selection captured above is restored at the end, after the review node is
            // added and the tab may have changed.
            MyApp.AppMainWindow.myPatientsOrderListExpanderControl.AddReviewNode();
            // With GotoReview set, the review tab is selected if it is not already. If it was
            // already selected, the clinic console is shown instead. Without GotoReview and with
            // the tab unselected, neither happens.
            if (GotoReview && !MyApp.AppMainWindow.ribbon.tabReview.IsSelected)
                MyApp.AppMainWindow.ribbon.tabReview.IsSelected = true;
            else if (MyApp.AppMainWindow.ribbon.tabReview.IsSelected)
            {
                //show review tab
                OrderFunctions.ShowclinicConsole();
                
            }
            // Restore previous selected item in tree view
            TreeViewHelper.SelectItem(MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView, item);
        }
        #endregion


        #region Cancel button click
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing fires Window_Closing, so the background layer is closed on cancel too.
            this.Close();
        }
        #endregion


        #region Comment textbox get focus
        /// <summary>
        /// Handles the GotFocus event of the txtComments control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void txtComments_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only the placeholder, matched ignoring case, is cleared; typed text is kept.
            if (txtComments.Text.ToLower() == msg.ToLower())
            {
                txtComments.Clear();
                txtComments.Foreground = Brushes.Black;
            }
        }
        #endregion

        #region Comment textbox lost focus
        /// <summary>
        /// Handles the LostFocus event of the TxtComments control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void txtComments_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty box gets the grey placeholder back; whitespace-only text counts as not
            // empty and stays.
            if (string.IsNullOrEmpty(txtComments.Text.ToLower()))
            {
                txtComments.Clear();
                txtComments.Text = msg;
                txtComments.Foreground = Brushes.LightGray;
            }
        }
        #endregion

        #region Radio button click Methods
        private void btnCallBack_Checked(object sender, RoutedEventArgs e)
        {
            // Any move to call back ends the load phase, so a later switch to electronic messaging
            // asks for confirmation.
            IsLoad = false;
            if (btnCallBack.IsChecked == true)
            {
                // Keeps the two contact options exclusive.
                btnElectronicMessaging.IsChecked = false;
                btnSend.IsEnabled = true;
            }

        }

        /// <summary>
        /// Handles the Checked event of the btnElectronicMessaging control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnElectronicMessaging_Checked(object sender, RoutedEventArgs e)
        {
            if (btnElectronicMessaging.IsChecked == true)
            {
                // During loading the switch is silent and clears the comments box for typing.
                if (IsLoad == true)
                {
                    btnCallBack.IsChecked = false;
                    txtComments.Focus();
                    txtComments.Clear();
                    txtComments.Foreground = Brushes.Black;
                }
                else
                {
                    // The formatted eMessageBoxText is followed by a fixed English note that does
                    // not come from the resource strings.
                    MessageBoxResult result = MessageBox.Show(eMessageBoxText + "\n Please note the highlighted section of clinical findings is required for a Clinical Review.", TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                    if (result == MessageBoxResult.OK)
                    {
                        btnCallBack.IsChecked = false;
                        txtComments.Focus();
                        txtComments.Clear();
                        txtComments.Foreground = Brushes.Black;
                    }
                    else
                    {
                        // Cancel reverts the choice; checking call back raises its own Checked
                        // handler, which keeps IsLoad false.
                        btnElectronicMessaging.IsChecked = false;
                        btnCallBack.IsChecked = true;
                    }
                }
            }
        }
        /// <summary>
        /// Handles the Click event of the btnExamination control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnExamination_Click(object sender, RoutedEventArgs e)
        {
            // The dialog hides while the modal examination editor runs and reappears after it
            // closes. The findings icon is refreshed in between so it reflects
            // AppSettings.IsExaminationFindingsAvailable after editing.
            Hide();
            ExaminationMaintenance examinationMaintenance = new ExaminationMaintenance(ScanId);
            // The header text depends on the active scan type; other scan types leave the editor's
            // default header.
            if (AppSettings.CurrentActiveScanType == ActiveScanType.GaitScan)
            {
                examinationMaintenance.tbInfo.Text = GaitScanFunctions.SetTopBarHeader(Globals.GaitScan);
            }
            else if (AppSettings.CurrentActiveScanType == ActiveScanType.Flatbed)
            {
                examinationMaintenance.tbInfo.Text = FlatbedFunctions.SetTopBarHeader(Globals.Flatbed);
            }
            // The editor is owned by the main window rather than by this hidden dialog.
            examinationMaintenance.Owner = MyApp.AppMainWindow;
            examinationMaintenance.ShowDialog();
            SetExaminationFinidingsMenu();
            Show();
        }

        /// <summary>
        /// Sets the examination finidings menu.
        /// </summary>
        private void SetExaminationFinidingsMenu()
        {
            // Shows edit icons when findings are available and add icons otherwise; runs on load
            // and after the examination editor closes.
            if (AppSettings.IsExaminationFindingsAvailable)
            {
                btnExamination.LargeIcon = "/TCS;component/Images/fingdings_edit32.png";
                btnExamination.Icon = "/TCS;component/Images/fingdings_edit16.png";

            }
            else
            {
                btnExamination.LargeIcon = "/TCS;component/Images/fingdings_add32.png";
                btnExamination.Icon = "/TCS;component/Images/fingdings_add16.png";
            }
        }
        #endregion


        #region GetThumbnail function
        /// <summary>
        /// Gets the thumbnail.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns></returns>
        private BitmapImage GetThumbnail(byte[] image)
        {
            // A null image gives a null source. The bytes are decoded at full size because no
            // decode width is set, and Freeze makes the bitmap read-only so it can be shared
            // across threads.
            if (image == null) return null;
            MemoryStream ms = new MemoryStream(image);
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.StreamSource = ms;
            bi.EndInit();
            bi.Freeze();
            return bi;
        }

        #endregion

        #region Close window
        /// <summary>
        /// Closes the window.
        /// </summary>
        public void CloseWindow()
        {
            // Runs from Window_Closing; activating the main window hands focus back to it once the
            // dialog goes away.
            if (BackGroundLayer != null)
            {
                BackGroundLayer.Close();
            }
            Application.Current.MainWindow.Activate();
        }
        #endregion

    }

}
