/*
 * Runs a five-page wizard that imports data from an SQLite database file into the application,
 * inside a host dialog whose Next, Back, Import and Cancel buttons it enables, hides or relabels.
 * Page 0 checks the TCS login and creates the ImportController, page 1 picks the file, page 2
 * lists its users, page 3 checks the chosen user's password and filters the data, and page 4 runs
 * the import. _pageIndex is the cursor shared by Next, Back and ViewPage. The Loaded handler must
 * run first, because it caches the host window and the log and error controls that every later
 * step uses.
 */
#pragma warning disable 1591

namespace OBDAVIO.Controls.GsImport
{
	using System;
	using System.ComponentModel;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Threading;
	using GSImportController;

	/// <summary>
	///     Interaction logic for GsImportControl.xaml
	/// </summary>
	public partial class GsImportControl
	{
		private LogControl _logControl;
		private ErrorControl _crtlError;
		private Dialogs.GsImport.GsDataBaseImportDialog _mainWindow;
		private ImportController _importController;
		private readonly StringBuilder _infoText;
		private readonly StringBuilder _errorText;
		private bool _isClosing;
		/// <summary>
		/// Start time of the current import phase. It is reset before patients and again before
		/// scans, so GetRemainedTime measures each phase on its own.
		/// </summary>
		private DateTime _start;

		public bool IsClosing
		{
			get => _isClosing;

			set
			{
				_isClosing = value;

				// The controller exists only after a successful LoginTcs. A value set before then
				// stays in _isClosing alone and is not passed on when the controller is created.
				if (_importController != null)
				{
					_importController.IsClosing = value;
				}
			}
		}

		public GsImportControl()
		{
			this.InitializeComponent();
			_infoText = new StringBuilder();
			_errorText = new StringBuilder();
		}

		/// <summary>
		/// Current wizard page, 0 to 4. ViewPage stores any value but only switches panels for
		/// these five.
		/// </summary>
		private int _pageIndex;

		private void GsImportControlLoaded(object sender, RoutedEventArgs e)
		{
			// In the designer there is no host dialog to cast or buttons to wire, so nothing else
			// runs.
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}

			// The cast throws if the control sits in any other window type. The value is null only
			// when the control is not yet in a window.
			_mainWindow = (Dialogs.GsImport.GsDataBaseImportDialog)Window.GetWindow(this);
			if (_mainWindow == null)
			{
				return;
			}

			// Next stays disabled until Connect opens a database file successfully.
			_mainWindow.btnNext.IsEnabled = false;

			_logControl = _mainWindow.myLogControl;
			_crtlError = _mainWindow.CrtlError;

			OnStatusUpdate(TeltaTec.Resources.Strings.TCS_GsImportControl_startedStatus);

			ViewPage(0);

			txtTcsUserName.Focus();
		}

		private void btnLoginTcs_Click(object sender, RoutedEventArgs e)
		{
			LoginTcs();
		}

		private void LoginKeyUp(object sender, KeyEventArgs e)
		{
			// Any key hides both login error labels, so a failure message clears once the user
			// types again.
			lblTcsErrorLogin.Visibility = Visibility.Collapsed;
			lblErrorLogin.Visibility = Visibility.Collapsed;
			if (e.Key == Key.Return)
			{
				// Return submits only from the two password boxes, each to its own login. Other
				// fields ignore it.
				if (Equals(sender, tbPassword))
				{
					Login();
				}
				else if (Equals(sender, txtTcsPassword))
				{
					LoginTcs();
				}
			}
		}

		private void btnBrowse_Click(object sender, RoutedEventArgs e)
		{
			Connect();
		}

		private void btnLogin_Click(object sender, RoutedEventArgs e)
		{
			Login();
		}

		private void myListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			Next();
		}

		public void BindListView()
		{
			if (_importController.UsersSource != null)
			{
				// ViewPage 3 and Login use the list's SelectedIndex as an index into
				// UsersSource.Rows, so the view must keep the table's row order.
				myListView.ItemsSource = _importController.UsersSource.DefaultView;
			}
		}

		protected void ViewPage(int index)
		{
			_pageIndex = index;
			switch (index)
			{
				case 0:
					{
						lblTcsErrorLogin.Visibility = Visibility.Collapsed;
						ChangeVisibility(pnl0);
						lblInfo.Content = TeltaTec.Resources.Strings.TCS_GsImportControl_usernamePasswordPrompt;
						break;
					}

				case 1:
					{
						ChangeVisibility(pnl1);
						lblInfo.Content = TeltaTec.Resources.Strings.TCS_GsImportControl_selectDatabasePrompt;
						break;
					}

				case 2:
					{
						BindListView();
						ChangeVisibility(pnl2);
						lblInfo.Content = TeltaTec.Resources.Strings.TCS_GsImportControl_selectPractitionerPrompt;
						break;
					}

				case 3:
					{
						ChangeVisibility(pnl3);
						lblErrorLogin.Visibility = Visibility.Collapsed;
						// Next refuses to leave page 2 without a selection, so SelectedIndex is at
						// least 0 here.
						var row = _importController.UsersSource.Rows[myListView.SelectedIndex];
						OnStatusUpdate($"{TeltaTec.Resources.Strings.TCS_GsImportControl_practitionerSelectStatus1} {row["FirstName"]} {row["LastName"]} ({row["UserName"]}) {TeltaTec.Resources.Strings.TCS_GsImportControl_practitionerSelectStatus2}");
						lblInfo.Content = TeltaTec.Resources.Strings.TCS_GsImportControl_practitionerAssociateUsernamePasswordPrompt;
						// Fills in the selected user's name, so only the password has to be typed.
						tbUserName.Text = row["UserName"].ToString();
						tbPassword.Focus();
						break;
					}

				case 4:
					{
						ChangeVisibility(pnl4);
						myPatientProgressBar.Value = 0;
						myScanProgressBar.Value = 0;
						// The Import button is only shown on the final page. Back hides it again.
						_mainWindow.btnImport.IsEnabled = true;
						_mainWindow.btnImport.Visibility = Visibility.Visible;
						lblInfo.Content = TeltaTec.Resources.Strings.TCS_GsImportControl_startImportPrompt;
						break;
					}
			}
		}

		public void Next()
		{
			// Double-clicking the list also comes through here, so an empty selection on page 2 is
			// ignored rather than advancing.
			if (_pageIndex == 2 && myListView.SelectedIndex < 0)
			{
				return;
			}
			_pageIndex++;
			// From page 3 on, Next is hidden: page 3 advances through Login and page 4 through the
			// Import button.
			if (_pageIndex > 2)
			{
				_mainWindow.btnNext.Visibility = Visibility.Collapsed;
			}

			ViewPage(_pageIndex);
			// Back is enabled only from page 2 on, so the user cannot return to the TCS login that
			// created the controller. For example, after LoginTcs moves to page 1, Back stays
			// disabled.
			_mainWindow.btnBack.IsEnabled = _pageIndex > 1;
		}

		public void Back()
		{
			_pageIndex--;
			// Stepping back onto page 1 disables Back again, matching Next.
			if (_pageIndex < 2)
			{
				_mainWindow.btnBack.IsEnabled = false;
			}

			ViewPage(_pageIndex);
			// Leaving the final page restores Next and hides Import.
			_mainWindow.btnNext.Visibility = Visibility.Visible;
			_mainWindow.btnImport.Visibility = Visibility.Collapsed;
		}

		protected void ChangeVisibility(DockPanel pnl)
		{
			pnl0.Visibility = Visibility.Collapsed;
			pnl1.Visibility = Visibility.Collapsed;
			pnl2.Visibility = Visibility.Collapsed;
			pnl3.Visibility = Visibility.Collapsed;
			pnl4.Visibility = Visibility.Collapsed;

			// ... and make only the one we want visible
			pnl.Visibility = Visibility.Visible;
		}

		private void Connect()
		{
			var openFileDialog = new System.Windows.Forms.OpenFileDialog
			{
				Title = TeltaTec.Resources.Strings.TCS_GsImportControl_selectFilePrompt,
				Filter = "SQLite DB (*.db)|*.db|All Files (*.*)|*.*",
				RestoreDirectory = true,
				InitialDirectory = Environment.SpecialFolder.MyComputer.ToString()
			};

			// Cancelling the dialog changes nothing. If Connect returns false, Next stays disabled
			// and no message is shown.
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				try
				{
					if (_importController.Connect(openFileDialog.FileName))
					{
						tbDBFile.Text = _importController.DbFileName;
						_mainWindow.btnNext.IsEnabled = true;
					}
				}
				catch (Exception ex)
				{
					OnLog(ex);
					MessageBox.Show(TeltaTec.Resources.Strings.TCS_GsImportControl_selectFileToConvertFailedMsg, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}
		}

		private void LoginTcs()
		{
			// Checks the credentials against the application's own database. A null user means
			// they were rejected.
			var checkUsernameAndPassword = new GSImportController.DataAccess.ObdavioDbService();
			var tcsUser = checkUsernameAndPassword.Login(txtTcsUserName.Text.Trim(), txtTcsPassword.Password);
			if (tcsUser == null)
			{
				lblTcsErrorLogin.Visibility = Visibility.Visible;
				OnStatusUpdate(TeltaTec.Resources.Strings.TCS_GsImportControl_loginTcsFailedMsg);
			}
			else
			{
				// Each successful login builds a new controller that carries the user id and the
				// two log callbacks. Every page after 0 depends on it.
				_importController = new ImportController(OnStatusUpdate, OnEventUpdate, tcsUser.UserId);
				OnStatusUpdate($"{tcsUser.FirstName} {tcsUser.LastName} {TeltaTec.Resources.Strings.TCS_GsImportControl_loginTcsSucceededMsg}");
				Next();
			}
		}

		private void Login()
		{
			// Returns the authenticated user id, and only a value above zero counts as success.
			var authUserId = _importController.Login(tbPassword.Password, myListView.SelectedIndex);
			if (authUserId > 0)
			{
				OnStatusUpdate($"{TeltaTec.Resources.Strings.TCS_GsImportControl_LoginAndConnectDbSucceededMsg} '{tbUserName.Text}'.");
				// Next runs before FilterDataSet, so page 4 is shown with its bars reset before
				// filtering starts.
				Next();
				_importController.FilterDataSet(authUserId);
			}
			else
			{
				lblErrorLogin.Visibility = Visibility.Visible;
				OnStatusUpdate(TeltaTec.Resources.Strings.TCS_GsImportControl_LoginAndConnectDbFailedMsg);
			}
		}

		public void Import()
		{
			// Locks the controls so the import cannot be started twice or navigated away from
			// while it runs.
			_mainWindow.btnImport.IsEnabled = false;
			ChbDoNotCreateReport.IsEnabled = false;
			_mainWindow.btnBack.IsEnabled = false;
			_crtlError.Visibility = Visibility.Visible;

			try
			{
				_start = DateTime.Now;
				PanelPatientProgressbar.Visibility = Visibility.Visible;
				Dispatcher.Invoke(() => { }, DispatcherPriority.Background); // lets the panel render before the import starts
				_importController.ImportPatient(OnUpdatePatientProgress);
				// Restarts the clock so the scan estimate is not stretched by the time spent on
				// patients.
				_start = DateTime.Now;
				PanelScanProgressbar.Visibility = Visibility.Visible;
				PanelExamProgressbar.Visibility = Visibility.Visible;
				Dispatcher.Invoke(() => { }, DispatcherPriority.Background); // lets the panel render before the import starts
				// Reports are created unless the box is checked. An unset box counts as unchecked.
				_importController.ImportScans(OnUpdateScanProgress, OnUpdateExamFindingsProgress, ChbDoNotCreateReport.IsChecked != true);
			}
			catch (Exception ex)
			{
				// An exception skips the remaining import steps, but the finishing code below
				// still runs.
				OnLog(ex);
			}

			OnStatusUpdate(TeltaTec.Resources.Strings.TCS_GsImportControl_finishedStatus);
			_mainWindow.btnBack.Visibility = Visibility.Collapsed;
			_mainWindow.btnImport.Visibility = Visibility.Collapsed;
			_mainWindow.btnCancel.Content = TeltaTec.Resources.Strings.TCS_GsImportControl_finishedButtonCaption;
			// All bars are set to full whether or not every item was imported.
			myScanProgressBar.Value = myScanProgressBar.Maximum;
			myPatientProgressBar.Value = myPatientProgressBar.Maximum;
			myExaminationFindingProgressBar.Value = myExaminationFindingProgressBar.Maximum;
		}

		public void OnLog(Exception ex)
		{
		}

		public void OnStatusUpdate(string message)
		{
			// The status log grows at the bottom, and the whole text is reassigned on each call.
			_infoText.AppendLine(message);
			_logControl.tbLogInfo.Text = _infoText.ToString();
		}

		public void OnEventUpdate(string message)
		{
			// The event log is newest-first: each timestamped line is inserted at the start.
			_errorText.Insert(0, $"{DateTime.Now:HH:mm:ss.fff}\t{message}\r\n");
			_crtlError.tbLogInfo.Text = _errorText.ToString();
		}

		private string GetRemainedTime(int max, int current)
		{
			// When every item is done, the label shows the done text instead of an estimate.
			if (max.Equals(current))
			{
				return TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressDone;
			}

			double elapsedSeconds = (DateTime.Now - _start).TotalSeconds;
			// Stays blank until at least one item is done and time has passed, which avoids
			// dividing by zero.
			if (elapsedSeconds.CompareTo(0) == 0 || current == 0)
			{
				return string.Empty;
			}

			// Remaining items divided by the average rate. For example, max 100 and current 25
			// after 50 s give 0.5 items/s, so 75 / 0.5 = 150 s, shown as 00:02:30.
			double eta = (max - current) * 1.0 / ((current * 1.0) / elapsedSeconds);
			return $"{TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressTimeLeftMsg} {TimeSpan.FromSeconds(eta).ToString(@"hh\:mm\:ss")} ";
		}

		public void OnUpdatePatientProgress(int max, int current)
		{
			myPatientProgressBar.Maximum = max;
			myPatientProgressBar.Value = current;
			// Reads back the bar's value, which WPF keeps within 0 to Maximum.
			var message = GetRemainedTime(max, (int)myPatientProgressBar.Value);
			lblImportedPatients.Content = $"{TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressPatientsImportedMsg1} {myPatientProgressBar.Value} {TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressPatientsImportedMsg2} {max} {TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressPatientsImportedMsg3} {message}";
			// The import runs on the UI thread, so each progress callback invokes at Background
			// priority to let the dispatcher render the bars and the log before the next item.
			Dispatcher.Invoke(() => { }, DispatcherPriority.Background);
		}

		public void OnUpdateScanProgress(int max, int current)
		{
			myScanProgressBar.Maximum = max;
			myScanProgressBar.Value = current;
			var message = GetRemainedTime(max, current);
			lblImportedScans.Content = $"{TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressScansImportedMsg1} {current} {TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressScansImportedMsg2} {max} {TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressScansImportedMsg3} {message}";
			Dispatcher.Invoke(() => { }, DispatcherPriority.Background);
		}

		public void OnUpdateExamFindingsProgress(int max, int current)
		{
			myExaminationFindingProgressBar.Maximum = max;
			myExaminationFindingProgressBar.Value = current;
			// Unlike the other two counters, this label has no remaining-time estimate.
			lblImportedExaminationFinding.Content = $"{TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressExaminationFindingsImportedMsg1} {myExaminationFindingProgressBar.Value} {TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressExaminationFindingsImportedMsg2} {max} {TeltaTec.Resources.Strings.TCS_GsImportControl_importProgressExaminationFindingsImportedMsg3}";
			Dispatcher.Invoke(() => { }, DispatcherPriority.Background);
		}
	}
}
