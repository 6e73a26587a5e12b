/*
 * Reads the system log from the database, shows it in a list inside the dialog, and can save it to
 * a text file. Load queues LoadSystemLogs on the dispatcher. LoadSystemLogs fetches a DataSet
 * through SystemLogs, turns each row of the first table into a SystemLogInfo with GetValue and
 * GetDate, and binds the rows to mySystemLogViewer. Refresh clears the list and calls Load again.
 * Save calls LoadSystemLogs directly, so saving also rebinds the on-screen list and disables
 * Refresh while it runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using welvario.logger;
using Fluent;
using Microsoft.Win32;
using Facade;
using Data;
using Resources = TeltaTec.Resources;

namespace OBDAVIO.Dialogs
{
    public partial class SystemLogViewDialog
    {
        public SystemLogViewDialog()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Load();           
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The list is cleared and the loading label shown before the reload is queued.
            mySystemLogViewer.myLogs.ItemsSource = new List<string>();
            mySystemLogViewer.lbLoading.Visibility = Visibility.Visible;
            Load();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text documents (.txt)|*.txt";

                var result = dlg.ShowDialog();

                // ShowDialog returns a nullable bool, and only true (a path was chosen) goes on;
                // false or null leaves nothing to do.
                if (result == true)
                {
                    // Writing is queued at ContextIdle, so it runs after this handler returns and
                    // its errors are not caught by the catch below.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The path comes from the dialog, so an existing file is overwritten. The
                        // using block flushes and closes the file before the confirmation box
                        // appears.
                        using (var streamWriter = new StreamWriter(dlg.FileName))
                        {
                            // The logs are read again from the database, so the file may differ
                            // from what is on screen.
                            foreach(var l in LoadSystemLogs())
                            {
                                streamWriter.WriteLine($"Date:{l.LogDate}");
                                streamWriter.WriteLine($"Level:{l.Level}");
                                streamWriter.WriteLine($"Message:{l.Message}");
                                streamWriter.WriteLine($"Exception Details:{l.ExceptionDetails}");
                                // Writing Environment.NewLine with WriteLine gives two line
                                // breaks, which leaves one blank line before and one after the two
                                // rule lines that separate entries.
                                streamWriter.WriteLine(Environment.NewLine);
                                streamWriter.WriteLine("=========================================================================================");
                                streamWriter.WriteLine("=========================================================================================");
                                streamWriter.WriteLine(Environment.NewLine);
                            }
                        }

                        MessageBox.Show(TeltaTec.Resources.Strings.TCS_SystemLogViewDialog_MessageBox_FileSavedSuccess, TeltaTec.Resources.Strings.TCS_SystemLogViewDialog_MessageBox_FileSaved, MessageBoxButton.OK, MessageBoxImage.Information);
                    }), DispatcherPriority.ContextIdle);
                }
            }
            catch(Exception ex)
            {
                // Only failures while building or showing the save dialog reach here; write errors
                // happen later inside the queued action.
                LoggerAsync.Current.LogError(ex);
                MessageBox.Show(TeltaTec.Resources.Strings.TCS_SystemLogViewDialog_MessageBox_UnableSaveLogs, TeltaTec.Resources.Strings.TCS_SystemLogViewDialog_MessageBox_SaveError, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Load()
        {
            // Queued at ContextIdle so the window renders first; the list returned is discarded.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => LoadSystemLogs()), DispatcherPriority.ContextIdle);
        }

        private List<Model.SystemLogInfo> LoadSystemLogs()
        {
            try
            {
                // Refresh stays disabled until rows arrive; with no tables, or on error, it stays
                // disabled.
                btnRefresh.IsEnabled = false;

                var systemLogFacade = new SystemLogs();
                var systemLogs = systemLogFacade.SelectSystemLogs();
                var systemLogInfos = new List<Model.SystemLogInfo>();

                // A null DataSet or one with no tables returns an empty list and leaves the list,
                // the label and the Refresh button as they were.
                if(systemLogs != null && systemLogs.Tables.Count > 0)
                {
                    // The indexer throws if the DATE, LEVEL, MESSAGE or EXCEPTION column is
                    // missing, and the catch below handles it.
                    systemLogInfos.AddRange(systemLogs.Tables[0].Rows.Cast<DataRow>().Select(row => new Model.SystemLogInfo
                    {
                        LogDate = GetDate(row["DATE"]),
                        Level = GetValue(row["LEVEL"]),
                        Message = GetValue(row["MESSAGE"]),
                        ExceptionDetails = GetValue(row["EXCEPTION"])
                    }));

                    // Newest first; LogDate is a string, so the order is text order, not true date
                    // order.
                    mySystemLogViewer.myLogs.ItemsSource = systemLogInfos.OrderByDescending(l => l.LogDate);
                    // The label is hidden only here, so after an empty result or an error the
                    // loading label stays visible.
                    mySystemLogViewer.lbLoading.Visibility = Visibility.Hidden;
                    btnRefresh.IsEnabled = true;
                }

                // The returned list keeps database order, so the saved file can be ordered
                // differently from the newest-first screen.
                return systemLogInfos;
            }
            catch(Exception e)
            {
                LoggerAsync.Current.LogError(e);
                // The localized text, the exception message and the stack trace are joined with no
                // separator between them.
                MessageBox.Show(TeltaTec.Resources.Strings.TCS_SystemLogViewDialog_MessageBox_UnableLoadLogs + e.Message + (e.StackTrace ?? string.Empty), TeltaTec.Resources.Strings.TCS_SystemLogViewDialog_MessageBox_LogsError, MessageBoxButton.OK, MessageBoxImage.Error);
                // Callers get an empty list after an error, so a save in that case writes an empty
                // file.
                return new List<Model.SystemLogInfo>();
            }
        }

        private string GetValue(object obj)
        {
            // A database null arrives as DBNull.Value, not null, and its ToString gives an empty
            // string, so it becomes empty text.
            return obj != null ? obj.ToString() : string.Empty;
        }

        private string GetDate(object obj)
        {
            // A missing date becomes the current time in invariant format.
            return obj != null ? obj.ToString() : DateTime.Now.ToString(CultureInfo.InvariantCulture);
        }
    }
}
