/*
 * Runs the whole update on the UI thread of a splash form. On load it reads an encrypted settings
 * file to set the database server and the install folder. It then asks the update service for
 * versions, picks the newest "Software" entry and compares it with the newest one recorded locally
 * for this computer. If the server version is newer, it offers to kill running TCS processes,
 * downloads the package with progress, decrypts it, splits it into per-file XML blocks holding
 * Base64 payloads and writes each block into the install folder. Success records the version
 * locally and on the server and shows the Login button; any error is shown and the application
 * exits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using TeltaTec.Helpers;
using TCSAppBase;
using BelleRoEx.Classes;
using BelleRoEx.Controllers;
using ElveVan;
using welvario.logger;
using TransferServiceController = TCSServices.Controllers.TransferServiceController;

namespace BelleRoEx
{
    public partial class UpdaterForm : Form
    {
        /// <summary>
        /// Folder under the user's local application data where the encrypted settings file is
        /// looked for.
        /// </summary>
        private readonly string _appLocalTempPath;        
        /// <summary>
        /// Install folder that receives the updated files and holds TCS.exe; it is set only by
        /// Decrypt, so it stays null until Decrypt succeeds.
        /// </summary>
        private string _tcsPath;
        /// <summary>
        /// Files-updated summary, filled only after an error-free update and inserted into the
        /// success label.
        /// </summary>
        private string _filesCount = string.Empty;
        /// <summary>
        /// Starts as an empty record used only to read the local version history; UpdateSoftware
        /// replaces it with a record built from the server version, and that record is the one
        /// saved.
        /// </summary>
        private Classes.Version _versionController;
        /// <summary>
        /// Newest server version, set as a side effect of IsUpdateAvailable.
        /// </summary>
        private VersionInfo _versionToUpdate;
        private const string APP_SETTING_INI = "TCS.Settings.ini";
        /// <summary>
        /// Used both to filter the local history to this machine and to stamp the newly saved
        /// record.
        /// </summary>
        private readonly string _thisComputerName;

        public UpdaterForm()
        {
            InitializeComponent();
            var appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            _appLocalTempPath = Path.Combine(appDataPath, AppBaseSettings.AppLocalTempPath);
            _versionController = new Classes.Version();
            _thisComputerName = ComputerInfo.GetComputerName(out _);
        }

        private void UpdaterForm_Load(object sender, EventArgs e)
        {
            btnClose.Text = TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_btnClose_Text;
            bnLogin.Text = TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_bnLogin_Text;
            lblDemo.Text = TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_lblDemo_Text;

            BackgroundImage = TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_MELROREL_Splash;

            // The Demo label is shown only when Helper.IsPointingToTest returns true.
            var isTest = Helper.IsPointingToTest();
            lblDemo.Visible = isTest;
            
            // Decrypt must succeed first because it sets the server name used by the local version
            // queries and the folder the files are written to; on failure the application exits
            // without checking for updates.
            if (Decrypt())
            {
                // The form is forced on screen and painted now because the update that follows
                // blocks the UI thread until it finishes.
                Application.DoEvents();
                Show();
                Refresh();
                StartUpdate();
            }
            else
            {
                Application.Exit();
            }
        }

        #region UI Methods

        private void StartUpdate()
        {
            lblInfo.Visible = true;
            // IsUpdateAvailable fills _versionToUpdate, so it has to be evaluated before the null
            // check.
            if (IsUpdateAvailable() && _versionToUpdate != null)
            {
                UpdateTCS(_versionToUpdate);
            }
            else
            {
                UpdateLabel(lblInfo, TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_NoUpdate);
            }          
        }

        private void UpdateLabel(Label label, string text)
        {
            label.Text = text;
            // Update repaints the label immediately; without it the new text would not appear
            // while the UI thread is busy.
            label.Update();
        }

        private void UpdateTCS(VersionInfo version)
        {
            CloseInstances();
            var result = UpdateSoftware(version);

            // UpdateSoftware reports failure only through its returned list, so an empty list is
            // treated as success, and by then _filesCount has been filled.
            if (result.Count == 0)
            {
                UpdateLabel(lblInfo, string.Format(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_UpdatedSuccess, _filesCount));
                bnLogin.Visible = true;
                bnLogin.Focus();                
            }
            else
            {
                MessageBox.Show(string.Format(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_MessageBox_AnError, string.Join("\n", result.ToArray())), TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_MessageBox_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
        }

        private void bnLogin_Click(object sender, EventArgs e)
        {
            LaunchTCS();
        }

        private void LaunchTCS()
        {
            Application.Exit();
            // Application.Exit returns after asking the message loops to close, so this line still
            // runs and starts TCS.exe from the install folder.
            Process.Start(Path.Combine(_tcsPath, "TCS.exe"));            
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        #endregion

        #region Core Methods

        /// <summary>
        /// Asks the user to close running TCS instances before the update is applied.
        /// </summary>
        private void CloseInstances()
        {
            Process[] runninginstance = Process.GetProcessesByName("TCS");
            // Nothing happens when no process named TCS is running.
            if (runninginstance.Length > 0)
            {
                DialogResult tcsCloseReqdialogResult = MessageBox.Show(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_MessageBox_TCSCloseUpdating, TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_MessageBox_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (tcsCloseReqdialogResult == DialogResult.Yes)
                {
                    foreach (Process runningapplication in runninginstance)
                    {
                        runningapplication.Kill();
                        // WaitForExit makes sure each process has ended before the caller goes on
                        // to overwrite files.
                        runningapplication.WaitForExit();
                    }
                }
                else
                {
                    // Declining ends the whole updater at once with exit code 0, without returning
                    // to UpdateTCS.
                    Environment.Exit(0);
                }
            }
        }

        /// <summary>
        /// Returns the server's version list, or null when the service call throws; the error is
        /// logged and the caller treats null as no update.
        /// </summary>
        private static IEnumerable<VersionInfo> GetVersions()
        {           
            try
            {
                var sc = new UpdateServiceController("BasicHttpBinding_IUpdateService");
                return sc.GetVersionList().ToList();
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
            
        }
       
        /// <summary>
        /// Sends one "Software" record stamped with the current time and the caller's account
        /// number and PC id from the command line; exceptions from the service call are not caught
        /// here.
        /// </summary>
        private static void AddTrackingRecords(string version)
        {
            var records = new List<VersionTrackerRecord>
            {
                new VersionTrackerRecord
                {
                    AccountNumber = Globals.CallerAccountNumber,
                    SystemId = Globals.CallerPcid,
                    UpdateDate = DateTime.Now,
                    UpdateType = "Software",
                    VersionString = version
                }
            };

            var sc = new UpdateServiceController("BasicHttpBinding_IUpdateService");
            sc.AddTrackingRecords(records);
        }

        /// <summary>
        /// Picks the newest server "Software" version and compares it with the newest local
        /// "Software" record for this computer. Example: with no local rows for this machine,
        /// localLatest stays null and the result is true; otherwise it is true only when
        /// CompareVersion returns a positive value.
        /// </summary>
        private bool IsUpdateAvailable()
        {
            UpdateLabel(lblInfo, TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_CheckingAvailableUpdates);
            
            var versions = GetVersions();
            VersionInfo localLatest = null;

            if (versions == null)
                return false;

            var files = versions.Where(v => v.Type.Equals("Software")).ToList();

            if (!files.Any())
                return false;

            _versionToUpdate = Helper.GetLatestVersion(files);

            UpdateLabel(lblInfo, TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_ValidatingUpdate);
            // Reads every stored local version row through the controller created in the
            // constructor.
            var localVersions = _versionController.FromDataTable(_versionController.LoadAll().Tables[0]);

            // An empty local history is treated as needing the update.
            if (!localVersions.Any())
                return true;
            
            var localFiles = localVersions.Where(v => v.Type.Equals("Software") && v.ComputerName.Equals(_thisComputerName)).ToList();

            if (localFiles.Any())
                localLatest = Helper.GetLatestVersion(localFiles);

            return localLatest == null || Helper.CompareVersion(_versionToUpdate.VersionString, localLatest.VersionString) > 0;
        }

        /// <summary>
        /// Shared first-call marker and total for both progress callbacks: megabytes during the
        /// download, raw units during decryption; UpdateSoftware resets it to zero between the two.
        /// </summary>
        private double _totalLenght;
        private Stopwatch _downloadClock;
        private const double MEGABYTE = 1048576.0;

        /// <summary>
        /// Download progress callback with byte counts. Example: total 5,242,880 and current
        /// 2,621,440 after 2000 ms give _totalLenght 5.0 (bar maximum 5), curLen 2.5 (bar value 2)
        /// and a speed of 1310.72 bytes per ms, which exceeds 1024 and is shown as 1.28 with "Mb".
        /// </summary>
        private void UpdateDownloadProgress(long total, long current)
        {
            if (_totalLenght == 0)
            {
                _totalLenght = total/MEGABYTE;
                pbMain.Maximum = (int)_totalLenght;
                UpdateLabel(lblInfo, TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_DownloadingUpdates);
            }

            double curLen = current/MEGABYTE;
            var sp = (double)current/_downloadClock.ElapsedMilliseconds;

            string sf = "Kb";

            // Remaining size in whole kilobytes; in the example (5,242,880 - 2,621,440) / 1024 =
            // 2560.
            var estimatedsize = (total - current)/1024;
            // Uses the speed before it is rescaled below. In the example 2560 / 1310.72 ≈ 1.95 is
            // truncated to 1, and multiplying by 10,000,000 ticks gives one second, so estimates
            // are whole seconds.
            var estimatedtimetoarrive = new TimeSpan((long)(estimatedsize/sp)*10000*1000);

            if (sp > 1024)
            {
                sp /= 1024.0;
                sf = "Mb";
            }

            UpdateLabel(lblProgress, string.Format(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_FileDownloadTime, curLen, _totalLenght, sp, sf));
            UpdateLabel(lblTiming, string.Format(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_TimeLeft, estimatedtimetoarrive));
            pbMain.Value = (int)curLen;
            pbMain.Update();
            // DoEvents lets the form handle paint and input messages between chunks, since the
            // download runs on the UI thread.
            Application.DoEvents();            
        }

        /// <summary>
        /// Decryption progress callback; the bar range comes from the first call's total and uses
        /// raw counts without unit conversion.
        /// </summary>
        private void UpdateDecryptProgress(long total, long current)
        {
            if (_totalLenght == 0)
            {
                _totalLenght = total;
                pbMain.Maximum = (int)_totalLenght;
                pbMain.Visible = true;
            }
           
            pbMain.Value = (int)current;
            pbMain.Update();
            Application.DoEvents();
        }

        private List<string> UpdateSoftware(VersionInfo version)
        {
            var errorResult = new List<string>();
            // A null version produces a single error entry instead of an exception.
            if (version == null)
            {
                errorResult.Add(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_Result_VersionDataNotFound);
                return errorResult;
            }

            _versionController = new Classes.Version(version)
            {
                ComputerName = _thisComputerName,
                ComputerUser = $@"{Environment.UserDomainName}\{Environment.UserName}"
            };

            pbMain.Visible = true;
            lblTiming.Visible = true;
            lblProgress.Visible = true;

            Stream compressedContent;

            try
            {
                UpdateLabel(lblInfo, TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_ConnectingToUpdateServer);
                var transferController = new TransferServiceController();
                _downloadClock = new Stopwatch();
                _downloadClock.Start();
                // The package is fetched under the server version's FileName; compressedContent
                // receives an in-memory copy positioned at its start.
                transferController.DownloadFile(_versionController.FileName, UpdateDownloadProgress, out compressedContent);
            }
            catch(Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                errorResult.Add(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_Result_UnableToDownload + ex.Message);
                return errorResult;
            }
            finally
            {
                // Runs whether the download succeeded or threw, so the clock always stops and the
                // rate labels are hidden.
                _downloadClock.Stop();
                UpdateLabel(lblInfo, TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_Done);
                lblTiming.Visible = false;
                lblProgress.Visible = false;
            }

            UpdateLabel(lblInfo, TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_UnzippingUpdatePackage);
            // Reset so that UpdateDecryptProgress treats its first call as initialisation, as the
            // download callback did.
            _totalLenght = 0;
            // The trimmed security code of the version is the decryption key, and the result is
            // text.
            var content = CSEncryptDecrypt.DecryptData(compressedContent, _versionController.SecurityCode.Trim(), UpdateDecryptProgress);
            
            // Everything up to and including the last </Version> tag is dropped; 10 is that tag's
            // length. No match, or a match at position 0, leaves the text unchanged.
            int verIndx = content.LastIndexOf(@"</Version>", StringComparison.InvariantCultureIgnoreCase);
            if (verIndx > 0)
                content = content.Substring(verIndx + 10);
            
            // Splitting on the closing tag removes it, so each block gets it back below before
            // parsing.
            string[] xmllist = Regex.Split(content, @"</SoftwareXml>");
            var fileNames = new List<string>();
            var dataBlocks = new List<byte[]>();
            for (int i = 0; i < xmllist.Length; i++)
            {
                // Blocks of six characters or fewer after trimming, such as whitespace after the
                // last closing tag, are skipped.
                if (xmllist[i].Trim().Length > 6)
                {
                    xmllist[i] = xmllist[i].Replace("<TCS>", "").Replace("</TCS>", "") + "</SoftwareXml>"; //we need to add that closing tag back in since we had to split on them                                
                    XmlDocument xmldoc = new XmlDocument();
                    string str = xmllist[i];
                    try
                    {
                        // One unparsable block aborts the whole update before any file is written.
                        xmldoc.LoadXml(str);
                    }
                    catch (Exception xmlExcept)
                    {
                        LoggerAsync.Current.LogError(xmlExcept);
                        errorResult.Add(xmlExcept.Message);
                        return errorResult;
                    }

                    XmlNodeList returnNodes = xmldoc.SelectNodes("/SoftwareXml");
                    if (returnNodes != null)
                        foreach (XmlNode currentNode in returnNodes)
                        {
                            // Only nodes with both a file and a data child are used; adding both
                            // at once keeps fileNames and dataBlocks index-aligned for the write
                            // loop.
                            if (currentNode["file"] != null && currentNode["data"] != null)
                            {
                                UpdateLabel(lblInfo, string.Format(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_ReadingData, currentNode["file"].InnerText));
                                fileNames.Add(currentNode["file"].InnerText);
                                dataBlocks.Add(Convert.FromBase64String(currentNode["data"].InnerText));
                            }
                        }                    
                }
            }

            pbMain.Maximum = fileNames.Count;
            pbMain.Value = 0;
            pbMain.Visible = true;
            pbMain.Update();

            // Grants the current user full control of the install folder; only
            // PlatformNotSupportedException is absorbed, and any other failure leaves this method.
            string userAccount = Environment.UserDomainName + "\\" + Environment.UserName;
            DirectoryInfo dirInfo = new DirectoryInfo(_tcsPath);
            try
            {
                var dirSecurity = dirInfo.GetAccessControl();
                dirSecurity.AddAccessRule(new FileSystemAccessRule(userAccount, FileSystemRights.FullControl, AccessControlType.Allow));
                dirInfo.SetAccessControl(dirSecurity);
            }
            catch (PlatformNotSupportedException)
            {
                // Folder ACLs exist only on Windows.
            }


            int filesUpdt = 0;
            for (int i = 0; i < fileNames.Count; i++)
            {
                UpdateLabel(lblInfo, string.Format(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_Updating, fileNames[i]));
                string filepath = Path.Combine(_tcsPath, fileNames[i]);
                // A name with ".." or a rooted path can resolve outside the install folder; such
                // entries are reported and skipped without writing.
                if (!IsInsideFolder(_tcsPath, filepath))
                {
                    errorResult.Add(fileNames[i] + ": path is outside the application folder");
                    continue;
                }
                if (File.Exists(filepath))
                {
                    // The read-only flag is cleared first because FileMode.Create cannot open a
                    // read-only file for writing.
                    FileAttributes attributes = File.GetAttributes(filepath);
                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        attributes = attributes & ~FileAttributes.ReadOnly;
                        File.SetAttributes(filepath, attributes);
                    }
                }

                try
                {
                    // FileMode.Create truncates an existing file, so the old content is replaced
                    // entirely.
                    using (FileStream updatefs = new FileStream(filepath, FileMode.Create, FileAccess.Write))
                    {
                        updatefs.Write(dataBlocks[i], 0, dataBlocks[i].Length);
                        updatefs.Close();
                    }
                }
                catch (IOException ioex)
                {
                    //If there is a problem updating an existing dll it might be in use.. lets save it with a new temp name            
                    filepath = filepath + ".new";
                    // On IOException the data goes to a sibling file named with ".new" appended,
                    // the file still counts as updated and no error is added; an exception from
                    // this second write is not caught here.
                    using (FileStream updatefs = new FileStream(filepath, FileMode.Create, FileAccess.Write))
                    {
                        updatefs.Write(dataBlocks[i], 0, dataBlocks[i].Length);
                        updatefs.Close();
                    }
                    LoggerAsync.Current.LogError(ioex);
                }
                catch (Exception ex2)
                {
                    // Other failures are recorded and the file is skipped, so neither the count
                    // nor the progress bar advances.
                    LoggerAsync.Current.LogError(ex2);
                    errorResult.Add(filepath + ":" + ex2.Message);
                    continue;
                }

                filesUpdt++;
                pbMain.Value++;
                pbMain.Update();
            }

            // The local version row and the tracking record are written only when no file failed,
            // so a partial update leaves no new local record.
            if (errorResult.Count == 0)
            {
                _filesCount = string.Format(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_FilesUpdated, filesUpdt, fileNames.Count);
                _versionController.Add();
                AddTrackingRecords(_versionController.VersionString);
            }

            pbMain.Visible = false;
            return errorResult;
        }

        /// <summary>
        /// Compares full paths after adding a separator to the base, so C:\App matches C:\App\x.dll
        /// but not C:\AppData\x.dll; case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Decrypts the settings file from local application data, which must hold a TCS root with
        /// ServerName and Path children. ServerName is passed to HelperDAC. The install folder is
        /// taken from this executable's location, and Path is only checked for presence. A missing
        /// file shows an error box, and malformed XML throws from LoadXml uncaught.
        /// </summary>
        private bool Decrypt()
        {
            string tcssettingfile = Path.Combine(_appLocalTempPath, APP_SETTING_INI);

            if (new FileInfo(tcssettingfile).Exists)
            {
                var data = CSEncryptDecrypt.DecryptData(tcssettingfile);
                var xmld = new XmlDocument();
                xmld.LoadXml(data);

                //read
                XmlNode tcssettingsnode = xmld.SelectSingleNode("/TCS");

                if (tcssettingsnode == null ||
                    tcssettingsnode["ServerName"] == null ||
                    tcssettingsnode["Path"] == null )
                {
                    return false;
                }

                HelperDAC.ServerName = tcssettingsnode["ServerName"].InnerText;
                _tcsPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                return true;
            }

            MessageBox.Show(string.Format(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdatingProcessTerminated, APP_SETTING_INI), TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_MessageBox_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        #endregion
    }
}
