/*
 * Drives a small window that backs up or restores a database through SQLDatabaseMaintenance,
 * running each operation on a BackgroundWorker and reporting progress in a status bar. On load it
 * reads app settings, makes sure the temp and common data folders exist, and hides one of the two
 * buttons when the first command-line argument is b or r. Backup and restore disable the buttons
 * while work runs, then set the label and progress bar from the returned error text, where empty
 * text means success. The Close button launches TCS.exe with /b when the restore button is
 * visible, and a hidden Repair button is toggled with the R key.
 */
using welvario.logger;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using TeltaTec.Properties;
using TeltaTec.Helpers;


namespace SelreRen
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Runs before InitializeComponent, ahead of the creation of any XAML-defined element.
            TcsLocalizationHelper.SetDefaultLocalization(this);         
            InitializeComponent();

        }


        /// <summary>
        /// Settings are loaded first because the temp path and the TcsTemp folder name used below
        /// are read from TCSAppBase.AppBaseSettings.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Init app settings.
            TCSAppBase.AppBaseSettings.LoadAppSettings();

            // local TCS common data folder path.
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The common path is the machine-wide application data folder joined with the TcsTemp
            // name.
            AppSettings.AppLocalCommonPath = System.IO.Path.Combine(appDataPath, TCSAppBase.AppBaseSettings.TcsTemp);

            if (!Directory.Exists(TCSAppBase.AppBaseSettings.AppLocalTempPath))
            {
                // A failure to create a folder is only logged, so loading carries on even when the
                // folder is missing.
                try
                {
                    Directory.CreateDirectory(TCSAppBase.AppBaseSettings.AppLocalTempPath);

                }
                catch (Exception ex)
                {
                   
                    LoggerAsync.Current.LogError(ex);
                }

            }

            if (!Directory.Exists(AppSettings.AppLocalCommonPath))
            {
                try
                {
                    Directory.CreateDirectory(AppSettings.AppLocalCommonPath);

                }
                catch (Exception ex)
                {
                  
                    LoggerAsync.Current.LogError(ex);
                }
            }

            // The first argument has its slashes stripped, is lowercased and is trimmed, so "/B",
            // "\b" and "b" all match; b hides restore, r hides backup, and any other value leaves
            // both buttons shown.
            if (MyApp.myArgs != null && MyApp.myArgs.Length > 0) {
                string arg = MyApp.myArgs[0].ToString().Replace("/", "").Replace("\\", "").ToLower().Trim();
                if (arg == "b")
                    this.btnRestoreDB.Visibility = Visibility.Collapsed;
                else if (arg == "r")
                    this.btnBackUpDB.Visibility = Visibility.Collapsed;
            }



        }

        /// <summary>
        /// Closing calls Dispose, whose body is empty, so nothing is released here.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Dispose();

        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        public void Dispose()
        {
        }

        #region Backup / Restore database

        /// <summary>
        /// Returns a localized error text only when the name without extension is empty and no such
        /// file exists, for example a path ending in a separator such as "C:\Backups\"; otherwise
        /// it returns an empty string, and callers treat any non-empty result as a reason to stop.
        /// </summary>
        private string CheckBackupFile(string filePath)
        {
            string backupName = System.IO.Path.GetFileNameWithoutExtension(filePath);

            if (string.IsNullOrEmpty(backupName) && !File.Exists(filePath))
            {

                return TeltaTec.Resources.Strings.SelreRen_MainWindow_backupDirectoryCannotBeNull;
            }

            return string.Empty;
        }

        /// <summary>
        /// Asks for a folder and runs the backup on a BackgroundWorker; the selected folder path is
        /// what gets passed to BackupDatabase.
        /// </summary>
        private void btnBackUpDB_Click(object sender, RoutedEventArgs e)
        {
            string errorMsg = "";

            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            // The wait cursor is set before the dialog opens and is reset at the end of the
            // method, whether or not a folder was chosen.
            this.Cursor = Cursors.Wait;
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string backupFileName = fbd.SelectedPath;

                statusbar.Visibility = Visibility.Visible;

                LoggerAsync.Current.LogDebug("Backup started...");

                try
                {
                    
                    lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_waitingBackingUpMsg;
                    progressBar.IsIndeterminate = true;

                    // All three buttons are disabled so that no second operation and no close can
                    // start while the worker runs; on completion only Close is enabled again.
                    btnBackUpDB.IsEnabled = false;
                    btnRestoreDB.IsEnabled = false;
                    btnClose.IsEnabled = false;

                     
                    // Start BackgroundWorker.
                    using (BackgroundWorker oWorker = new BackgroundWorker())
                    {
                        oWorker.DoWork += (o, ea) => 
                        { 
                            // Runs on a worker thread, and the result is handed back through the
                            // captured errorMsg variable, which the completion handler reads on
                            // the UI thread.
                            errorMsg = SQLDatabaseMaintenance.BackupDatabase(backupFileName, this);
                            
                        };

                        oWorker.RunWorkerCompleted += (o, ea) =>
                        {

                            try
                            {
                                btnClose.IsEnabled = true;
                                // An exception thrown inside DoWork arrives here as ea.Error, and
                                // its message replaces errorMsg so it is reported as a failure.
                                if (ea.Error != null)
                                    errorMsg = ea.Error.Message;
                                // Empty or whitespace text means success; in both branches the
                                // backup and restore buttons stay disabled afterwards, leaving
                                // Close as the only action.
                                if (string.IsNullOrEmpty(errorMsg.Trim()))
                                {
                                    lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_backingUpCompletedMsg;
                                    progressBar.IsIndeterminate = false;
                                    progressBar.Value = progressBar.Maximum;
                                    this.Cursor = Cursors.Arrow;

                                    btnBackUpDB.IsEnabled = false;
                                    btnRestoreDB.IsEnabled = false;

                                }
                                else
                                {
                                    // The localized prefix is followed by a space and the error
                                    // text.
                                    lblProgress.Text = string.Format(TeltaTec.Resources.Strings.SelreRen_MainWindow_backingUpCanNotCompletedMsg + " {0}", errorMsg);
                                    progressBar.IsIndeterminate = false;
                                    progressBar.Value = progressBar.Minimum;
                                    this.Cursor = Cursors.Arrow;

                                    btnBackUpDB.IsEnabled = false;
                                    btnRestoreDB.IsEnabled = false;

                                }
                            }
                            catch (Exception ex)
                            {
                               
                                LoggerAsync.Current.LogError(ex);
                            }

                        };

                        // Start work.
                        oWorker.RunWorkerAsync();
                    }
                }
                catch (Exception ex)
                {
                   
                    LoggerAsync.Current.LogError(ex);
                }
               
            }
            // RunWorkerAsync returns at once, so the cursor goes back to the arrow while the
            // backup is still running.
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Picks a backup file, checks it with CheckBackupFile and hands it to
        /// PerformRestoreDatabase; a canceled dialog only resets the label, the progress bar and
        /// the cursor.
        /// </summary>
        private void btnRestoreDB_Click(object sender, RoutedEventArgs e)
        {
            var aOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            aOpenFileDialog.Title = TeltaTec.Resources.Strings.SelreRen_MainWindow_selectBackupFileTitle;
            aOpenFileDialog.RestoreDirectory = true;
            // Lists .fdb files first and offers all files as the second choice.
            aOpenFileDialog.Filter = "MELROREL Firebird Backup Files (*.fdb)|*.fdb|All Files (*.*)|*.*";
            aOpenFileDialog.InitialDirectory = Environment.SpecialFolder.MyComputer.ToString();

            if (aOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var aBackupFileName = aOpenFileDialog.FileName;

                // Any non-empty message aborts the restore after a warning is logged and an error
                // box is shown.
                string errorMsg = CheckBackupFile(aBackupFileName); 

                if (!string.IsNullOrEmpty(errorMsg))
                {
                    LoggerAsync.Current.LogWarn(errorMsg);                   
                    MessageBox.Show(errorMsg, TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Show the progress bar
                statusbar.Visibility = Visibility.Visible;

                PerformRestoreDatabase(aBackupFileName);
            }
            else
            {
                lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_restoreCanceled;
                progressBar.IsIndeterminate = false;
                progressBar.Value = progressBar.Minimum;
                this.Cursor = Cursors.Arrow;              
            }
        }
        /// <summary>
        /// Runs RestoreDatabase on a BackgroundWorker and re-enables every button on completion;
        /// after a failure, answering Yes retries by calling this method again with the same file.
        /// </summary>
        private void PerformRestoreDatabase(string backupFileName)
        {
            string errorMsg = string.Empty;
            try
            {
                lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_restoreProgressWaitRestoring;
                progressBar.IsIndeterminate = true;
                btnBackUpDB.IsEnabled = false;
                btnRestoreDB.IsEnabled = false;
                btnClose.IsEnabled = false;

            using (BackgroundWorker oWorker = new BackgroundWorker())
            {
                oWorker.DoWork += (s, args) => 
                { 
                    // As with backup, the string result reaches the completion handler through the
                    // captured errorMsg.
                    errorMsg = SQLDatabaseMaintenance.RestoreDatabase(backupFileName, this); 
                };

                oWorker.RunWorkerCompleted += (s, args) =>
                {
                    // The buttons are re-enabled before the result is checked, so a restore or
                    // backup can be started again after either outcome.
                    if (args.Error != null)
                        errorMsg = args.Error.Message;
                    btnClose.IsEnabled = true;
                    progressBar.IsIndeterminate = false;
                    this.Cursor = Cursors.Arrow;
                    btnBackUpDB.IsEnabled = true;
                    btnRestoreDB.IsEnabled = true;

                        

                    if (string.IsNullOrWhiteSpace(errorMsg))
                    {
                        lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_restoreProgressRestoreCompleted;
                        progressBar.Value = progressBar.Maximum;

                    }
                    else
                    {
                        string message = string.Format(TeltaTec.Resources.Strings.SelreRen_MainWindow_restoreFailedMsg1 + " {0}{1} " + TeltaTec.Resources.Strings.SelreRen_MainWindow_restoreFailedMsg2, errorMsg, Environment.NewLine);
                        // A retry starts a new worker and returns at once, so this handler still
                        // writes the failure text and logs it; the new run's own handler
                        // overwrites the label when it finishes.
                        if (MessageBox.Show(this, message, TeltaTec.Resources.Strings.SelreRen_MainWindow_restoreFailedTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                            PerformRestoreDatabase(backupFileName);
                        lblProgress.Text = string.Format(TeltaTec.Resources.Strings.SelreRen_MainWindow_restoreProgressRestoreCanNotCompleted + " {0}", errorMsg);
                        LoggerAsync.Current.LogError(errorMsg);                       
                        progressBar.Value = progressBar.Minimum;
                    }

                };

                // Start work.
                oWorker.RunWorkerAsync();
            }

        }
            catch (Exception ex)
            {
                
                LoggerAsync.Current.LogError(ex);
            }
        }

        /// <summary>
        /// When the restore button is visible, TCS.exe from the application folder is started with
        /// /b before shutdown, and the launch is skipped if that file is absent.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (btnRestoreDB.IsVisible)
            {
                string filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TCS.exe");
                if (File.Exists(filePath))
                    System.Diagnostics.Process.Start(filePath, "/b");
            }

            Application.Current.Shutdown();
        }

        /// <summary>
        /// The repair call runs synchronously on the UI thread, after which the status bar is shown
        /// with a done label.
        /// </summary>
        private void btnRepair_Click(object sender, RoutedEventArgs e)
        {
            SQLDatabaseMaintenance.ReapirDatabase();
            statusbar.Visibility = Visibility.Visible;
            lblProgress.Text = TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_Done;

        }

        /// <summary>
        /// Pressing R toggles the repair button and the status bar together; isVisible is true when
        /// the button is currently Hidden and is about to be shown, and the label is cleared in
        /// that case, while a Collapsed button counts as shown and becomes Hidden.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.R)
            {
                var isVisible = btnRepair.Visibility == Visibility.Hidden;
                btnRepair.Visibility = isVisible? Visibility.Visible : Visibility.Hidden;
                statusbar.Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;

                if (isVisible)
                    lblProgress.Text = "";
            }
        }
        #endregion

      
    }
}
