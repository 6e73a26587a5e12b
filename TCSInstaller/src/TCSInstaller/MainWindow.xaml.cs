/*
 * Runs a WPF setup wizard that, once it is running elevated on a non-X86 machine with no TCS.exe
 * already installed, installs a Visual C++ runtime, a driver certificate and drivers, the client
 * software, a bundled Firebird database and an updater, then shows a summary. Control starts in
 * the constructor (elevation, platform and existing-install checks) and continues in Window_Loaded
 * (machine facts, progress delegates, optional quiet start). From btnProceed_Click it goes through
 * InstallOtherComponent into DriverInstallation, which chains most remaining steps and ends in
 * Report. The steps share window fields: appPath and appFile are scratch values that each step
 * overwrites, objInstall is created in DriverInstallation and used by the database helpers, and
 * the b… flags and msg… strings carry results to the summary. Quiet mode, tested inline as at
 * least three arguments with the first equal to /q in any case, hides most message boxes and
 * accepts the agreement automatically.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using log4net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TeltaTec.Helpers;
using Microsoft.Win32;
using System.Reflection;
using TCSInstaller.Classes;
using WPFLocalizeExtension.Engine;
using welvario.logger;

namespace TCSInstaller
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Class-wide log4net logger; each catch block below writes the message, stack trace and
        /// source as three separate error entries.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(MainWindow));

        #region Variables

        /// <summary>
        /// Set false in the constructor; when true, Window_Closing offers a restart before the
        /// application exits.
        /// </summary>
        private bool bShutDown;
        /// <summary>
        /// Result flags, all cleared together at the start of btnProceed_Click; DriverInstallation
        /// and its helpers set the driver and client flags, and Report picks the summary icon from
        /// bClientInstallation alone.
        /// </summary>
        private bool bSQLInstallation;
        private bool bDriverInstallation;
        private bool bClientInstallation;

        /// <summary>
        /// msgClientInstallation ends up as either CLIENT_INSTALL_OK or a newline-prefixed error
        /// and becomes the summary text; msgDriverInstallation collects the driver steps' outcome
        /// text, and later steps may overwrite it.
        /// </summary>
        private string msgDriverInstallation;
        private string msgClientInstallation;

        /// <summary>
        /// rootPath is the folder holding this executable and is the base for every bundled payload
        /// folder. appPath and appFile are overwritten by each install step before use, so their
        /// values only hold within the step that set them.
        /// </summary>
        private string rootPath;
        private string appFile;
        private string appPath;

        private string ComputerName;
        private string ComputerUser;
        /// <summary>
        /// Label chosen in Window_Loaded from the OS version; InstallSQLInstance uses it to pick
        /// the SQL service account, and it stays null when no branch matches.
        /// </summary>
        private string windowsVersion;

        /// <summary>
        /// Read in Window_Loaded and read again in DriverInstallation just before the driver
        /// package is chosen.
        /// </summary>
        private Platform wndPlatform;
        private System.Version wndVersion;

        /// <summary>
        /// Created lazily in DriverInstallation with a Firebird connection string.
        /// InstallSQLInstance, the patch importers, BuildInsertItems and the migration method all
        /// dereference it, so they depend on DriverInstallation having run first.
        /// </summary>
        private SQLExpressInstall objInstall;

        /// <summary>
        /// One delegate per progress bar, each bound in Window_Loaded to that bar's SetValue so the
        /// helper methods can set the bar's value through it.
        /// </summary>
        private UpdateProgressBarDelegate updateCurrentProcessProgressDelegate;
        private UpdateProgressBarDelegate updateInstallationProcessProgressDelegate;
        private UpdateProgressBarDelegate updateDriverProgressDelegate;
        private UpdateProgressBarDelegate updateClientProcessProgressDelegate;

        /// <summary>
        /// Fixed folder holding a previous client install's uninstaller; ClientSoftwareInstallation
        /// runs unins000.exe from here before it installs.
        /// </summary>
        const string INSTALLATION_PATH = "C:\\Program Files (x86)\\MELROREL\\TCS Client\\";
        /// <summary>
        /// Elapsed-time timer; StartTimer creates a new one each time the install starts.
        /// </summary>
        DispatcherTimer _timer;

        /// <summary>
        /// Success marker that ClientSoftwareInstallation returns and DriverInstallation compares
        /// against. It is a localized resource string and is re-read whenever the language
        /// selection changes.
        /// </summary>
        private string CLIENT_INSTALL_OK = 
            TeltaTec.Resources.Strings.TCSInstaller_MainWindow_CLIENT_INSTALL_OK;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs the gatekeeping checks in order: elevation, then platform, then an existing
        /// TCS.exe. Any failed check closes the window and shuts the application down, so the
        /// wizard stays open only when all three pass; the event-source step in between only logs
        /// its failures.
        /// </summary>
        public MainWindow()
        {
            log.Debug("MainWindow Create...");

            bShutDown = false;

            TcsLocalizationHelper.SetDefaultLocalization(this);

            InitializeComponent();

            // The list comes back sorted so that the current UI culture is first, and selecting
            // index 0 therefore keeps the active language selected at start.
            cbLanguage.ItemsSource = GetLanguages();
            cbLanguage.SelectedIndex = 0;
            cbLanguage.DisplayMemberPath = "Name";

            // When the process is not an administrator, Helper.RunElevated is asked to relaunch
            // this executable. Whether that succeeds or not, this instance closes and shuts down,
            // leaving any elevated copy to carry out the install.
            WindowsPrincipal wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            if (wp.IsInRole(WindowsBuiltInRole.Administrator) == false)
            {
                string strResult = "";

                if (!Helper.RunElevated(System.Reflection.Assembly.GetExecutingAssembly().Location, out strResult))
                {
                    // The elevation error is shown only outside quiet mode, which needs at least
                    // three arguments with /q first.
                    if(!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q")) { 
                    MessageBox.Show(strResult, TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                this.Close();
                Application.Current.Shutdown();
                return;
            }

            try
            {
                // Registers the Restarter source under the Init log when it is absent; creating an
                // event source needs administrator rights, so this step comes after the elevation
                // check.
                if (!EventLog.SourceExists("Restarter"))
                {
                    EventLog.CreateEventSource("Restarter", "Init");
                }
            }
            catch (Exception ex)
            {
                // no permission to read .NET Event Source 
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
            }

            // An X86 platform is rejected with an error box (unless quiet) and the app shuts down;
            // every other platform value continues.
            if (ComputerInfo.GetPlatform() == Platform.X86)
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q")) { 
                MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_x86SystemNotSupported,
                    TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error); }

                this.Close();
                Application.Current.Shutdown();
                return;
            }

            // Expected location of an installed TCS.exe under Program Files (x86); the middle
            // folder name is taken from the TCS_MessageBox_Title resource string.
            string TCSPath = Path.Combine(
                    Helper.GetProgramFilesx86(),
                    "MELROREL",
                    TeltaTec.Resources.Strings.TCS_MessageBox_Title,
                    "TCS.exe"
                );

            // An existing TCS.exe blocks the install. Its file version is formatted into the
            // message, which is logged, shown unless quiet, and followed by shutdown. No return
            // follows, but this block is the constructor's last statement.
            if (File.Exists(TCSPath))
            {
                FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(TCSPath);
                var messageSb = new StringBuilder();
                messageSb.AppendFormat(
                    TeltaTec.Resources.Strings.TCSInstaller_MainWindow_messageSb1,
                    myFileVersionInfo.FileVersion
                );
                messageSb.Append(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_messageSb2);

                // send to raygun
                LoggerAsync.Current.LogError(messageSb.ToString());

                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    MessageBox.Show(
                        messageSb.ToString(),
                        TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title,
                        MessageBoxButton.OK, MessageBoxImage.Error
                    );
                }

                this.Close();
                Application.Current.Shutdown();
            }
        }

        #endregion

        /// <summary>
        /// Builds the two-entry language list and sorts it by DisplayOrder against the current
        /// LocalizeDictionary culture. Example: en-US gives Chinese 1 and English 0, so English
        /// comes first; zh-CN gives 0 and 2; any other culture, such as de-DE, gives 1 and 2, so
        /// Chinese comes first. The English test is a substring match, so any culture name
        /// containing "en" counts.
        /// </summary>
        private List<TCSLanguage> GetLanguages()
        {
            var items = new List<TCSLanguage>()
            {
                new TCSLanguage()
                {
                    Name = TeltaTec.Resources.Strings.TCSInstaller_MainWindow_LanguageChinese,
                    Culture = "zh-CN",
                    DisplayOrder = LocalizeDictionary.Instance.Culture.Name == "zh-CN" ? 0 : 1
                },
                new TCSLanguage()
                {
                    Name = "English",
                    Culture = "en",
                    DisplayOrder = LocalizeDictionary.Instance.Culture.Name.Contains("en") ? 0 : 2
                }
            };
            // OrderBy is stable, so if the two orders were ever equal the declared order would be
            // kept.
            return items.OrderBy(s => s.DisplayOrder).ToList();
        }

        #region Controls Events Handlring

        /// <summary>
        /// Gathers machine facts and binds the progress delegates before anything can use them. The
        /// quiet-mode check runs last, because in quiet mode the whole install starts from there
        /// and needs these fields to be set.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string ComErrorInfo = "";

            // The error text returned through ComErrorInfo is not used.
            ComputerName = ComputerInfo.GetComputerName(out ComErrorInfo);
            ComputerUser = Environment.UserDomainName + @"\" + Environment.UserName;

            // Each delegate wraps one bar's SetValue, and every later progress update goes through
            // these four.
            updateCurrentProcessProgressDelegate = new UpdateProgressBarDelegate(progressbarCurrentProcess.SetValue);
            updateInstallationProcessProgressDelegate = new UpdateProgressBarDelegate(progressbarInstallationpPogress.SetValue);
            updateDriverProgressDelegate = new UpdateProgressBarDelegate(progressbarDriverCurrentProcess.SetValue);
            updateClientProcessProgressDelegate = new UpdateProgressBarDelegate(progressbarClientCurrentProcess.SetValue);

            rootPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            wndPlatform = ComputerInfo.GetPlatform();
            wndVersion = Environment.OSVersion.Version;
            if (Version.CompareVersions(wndVersion.ToString(), "6.0.0.0") < 0)
            {
                windowsVersion = "Windows XP";
            }
            else
            {
                if (wndVersion.Minor == 0)
                {
                    windowsVersion = "Windows Vista";
                }
                else if (wndVersion.Minor == 1)
                {
                    windowsVersion = "Windows 7";
                }
                else if (wndVersion.Minor == 2)
                {
                    windowsVersion = "Windows 8";
                }
                else if (wndVersion.Minor == 3)
                {
                    windowsVersion = "Windows 10";
                }
            }

            // The language box is enabled whenever a current culture object exists.
            if (Thread.CurrentThread.CurrentCulture is null)
            {
                cbLanguage.IsEnabled = false;
            }
            else
            {
                cbLanguage.IsEnabled = true;
            }

            // Must come after the setup above, because in quiet mode the whole installation runs
            // from this call.
            DoCheckSlientInstall();
        }

        /// <summary>
        /// In quiet mode, replays the wizard clicks in the order a user would make them: open the
        /// agreement page, accept, then proceed.
        /// </summary>
        private void DoCheckSlientInstall()
        {
            if (App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q")
            {
                if (App.App_Args[0].ToLower() != "/q")
                {
                    MessageBox.Show("Please use Setup.exe /q /y /s or /q /y /c !");
                    return;
                }

                btnInstall_Click(this.btnInstall, null);
                // These lines must follow btnInstall_Click, because that handler disables Proceed
                // and clears both radio buttons.
                btnProceed.IsEnabled = true;
                rbAgree.IsChecked = true;
                rbNotAgree.IsChecked = false;
                // A null event argument is passed; btnProceed_Click does not read it.
                btnProceed_Click(this.btnProceed, null);
            }
        }

        /// <summary>
        /// Moves from the welcome grid to the agreement grid with Proceed disabled and neither
        /// choice checked, so the user has to pick Agree to continue.
        /// </summary>
        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            btnProceed.IsEnabled = false;
            rbAgree.IsChecked = false;
            rbNotAgree.IsChecked = false;

            gridInstallation.Visibility = Visibility.Hidden;
            gridUserAgreement.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Starts the installation: hides the agreement page, clears every result flag and message,
        /// starts the elapsed timer, then runs the whole chain through InstallOtherComponent inside
        /// this click handler.
        /// </summary>
        private void btnProceed_Click(object sender, RoutedEventArgs e)
        {
            gridUserAgreement.Visibility = Visibility.Hidden;

            // Reset before the chain so a repeated run does not carry over earlier results into
            // the summary.
            bSQLInstallation = bDriverInstallation = bClientInstallation = false;

            msgClientInstallation = "";
            msgDriverInstallation = "";

            StartTimer();

            InstallOtherComponent();
        }

        private void StartTimer()
        {
            // Each one-second tick shows the time since startTime in three text blocks using the
            // en culture; for example, 75 seconds shows as 00:01:15. Ticks are raised on the
            // application dispatcher, so the text changes only while that thread is free to
            // process them.
            DateTime startTime = DateTime.Now;
            _timer = new DispatcherTimer(new TimeSpan(0, 0, 1), DispatcherPriority.Send, (object e, EventArgs o) =>
            {
                TimeSpan span = DateTime.Now - startTime;
                tbTime.Text = tbTime1.Text = tbTime2.Text = span.ToString(@"hh\:mm\:ss", new System.Globalization.CultureInfo("en"));
            }, Application.Current.Dispatcher);
            _timer.Start();
        }

        /// <summary>
        /// Proceed is enabled only while Agree is the checked option; checking Not Agree disables
        /// it again.
        /// </summary>
        private void rbAgree_Checked(object sender, RoutedEventArgs e)
        {
            btnProceed.IsEnabled = true;
        }

        private void rbNotAgree_Checked(object sender, RoutedEventArgs e)
        {
            btnProceed.IsEnabled = false;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel ends the application directly, with no confirmation.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Opens the linked document through the shell's default handler and marks the click as
        /// handled.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("http://www.vendor-site.example/documents/Website_Privacy_Policy.pdf"));
            e.Handled = true;
        }

        /// <summary>
        /// If bShutDown is set and the app is not in quiet mode, asks whether to restart and runs
        /// shutdown /r on Yes. In every case it then unregisters the message-box localization and
        /// shuts the application down; this handler does not cancel the close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (bShutDown)
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    if (MessageBox.Show(
                            TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_RestartYourComputer,
                            TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question
                        ) == MessageBoxResult.Yes)
                    {
                        Process.Start("shutdown", "/r");
                    }
                }
            }

            TcsLocalizationHelper.MessageBoxLocalizationUnregister();

            Application.Current.Shutdown();
        }

        #endregion

        #region Methods

        private void BackendInstallation()
        {
            Thread UpdateSQLText = new Thread(() =>
            {
                Thread.Sleep(50);
            });

            UpdateSQLText.Name = "thread-UpdateSQLText";
            UpdateSQLText.Start();
        }

        private void KillJalsaLiaAgent()
        {
            // Kills every agentRunner process that has not already exited; JalsaLiaInstallation
            // calls this before it runs its setup.
            var processes = Process.GetProcessesByName("agentRunner");
            foreach (var p in processes)
            {
                if (!p.HasExited)
                {
                    p.Kill();
                }
            }
        }

        /// <summary>
        /// Runs the report generator MSI from the PririNexSetup folder through Msiexec. A false
        /// result only produces a message box (suppressed in quiet mode), and the chain goes on.
        /// </summary>
        private void ReportGeneratorInstallation()
        {
            string strResult = "";
            appPath = Path.Combine(rootPath, "PririNexSetup");
            if (!InstallerHelper.ReportGeneratorInstall(appPath, "Msiexec", "PririNexInstaller3.0.0.0.msi", out strResult) &&
                !(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
            {
                MessageBox.Show("Report Generator Setup: " + strResult, TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Stops agentRunner processes, then runs the setup from the JalsaLiaSetup folder. A false
        /// result only produces a message box outside quiet mode.
        /// </summary>
        private void JalsaLiaInstallation()
        {
            KillJalsaLiaAgent();
            string strResult = "";
            appPath = Path.Combine(rootPath, "JalsaLiaSetup");
            if (!InstallerHelper.JalsaliaInstall(appPath, "Setup-MELROREL3.0.9", out strResult) &&
                !(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
            {
                MessageBox.Show("Jalsalia Setup: " + strResult, TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Carries most of the install after the runtime: trust certificate, Windows driver,
        /// scanner driver, client software, database copy, updater, browser emulation and the
        /// summary. Any early return leaves the driver page visible and skips every later step in
        /// this method, including Report.
        /// </summary>
        private void DriverInstallation()
        {
            Helper.SetProgressBarValue(this, updateDriverProgressDelegate, 0);
            msgDriverInstallation = "";
            appPath = Path.Combine(rootPath, "Driver");
            appFile = "MELROREL.cer";

            // Asserts unrestricted store permission before the machine certificate store is
            // opened.
            StorePermission sp = new StorePermission(PermissionState.Unrestricted);
            sp.Flags = StorePermissionFlags.AllFlags;
            sp.Assert();

            // Opens the local-machine Trusted Publisher store for writing and removes every
            // certificate that matches the given serial number before the bundled certificate is
            // added.
            X509Store store = new X509Store(StoreName.TrustedPublisher, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite | OpenFlags.MaxAllowed | OpenFlags.IncludeArchived);
            foreach (System.Security.Cryptography.X509Certificates.X509Certificate2 c in store.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindBySerialNumber, "01 00 00 00 00 01 29 cb 04 28 0d", false))
            {
                store.Remove(c);
            }

            // Progress on the driver bar moves through fixed points: 10, 30, 40, 50, then whatever
            // InstallDriver reports, and finally 100.
            Helper.SetProgressBarValue(this, updateDriverProgressDelegate, 10);
            // Loads the certificate file named by appFile from the Driver folder. Every catch
            // below does the same work: it logs the error, keeps the message for
            // msgDriverInstallation, marks the driver step failed and returns.
            System.Security.Cryptography.X509Certificates.X509Certificate2 x509cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(Path.Combine(appPath, appFile));
            try
            {
                store.Add(x509cert);
            }
            catch (ArgumentNullException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                msgDriverInstallation = ex.Message;
                bDriverInstallation = false;
                return;
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                msgDriverInstallation = ex.Message;
                bDriverInstallation = false;
                return;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                msgDriverInstallation = ex.Message;
                bDriverInstallation = false;
                return;
            }
            store.Close();

            Helper.SetProgressBarValue(this, updateDriverProgressDelegate, 30);

            wndPlatform = ComputerInfo.GetPlatform();

            Helper.SetProgressBarValue(this, updateDriverProgressDelegate, 40);

            wndVersion = Environment.OSVersion.Version;

            Helper.SetProgressBarValue(this, updateDriverProgressDelegate, 50);

            if (Version.CompareVersions(wndVersion.ToString(), "6.0.0.0") < 0)
            {
                appPath = Path.Combine(rootPath, @"Driver\XP_OEM");
                appFile = "dpinst_x86.exe";
            }
            else
            {
                appPath = Path.Combine(rootPath, @"Driver\W7_OEM");
                if (wndPlatform == Platform.X64)
                {
                    appFile = "dpinst_x64.exe";
                }
                else
                {
                    bDriverInstallation = false;
                    return;
                }
            }

            // InstallDriver writes its own text into msgDriverInstallation; on success that text
            // is replaced with the localized success message.
            bool bWindowsDriverInstallation = InstallerHelper.InstallDriver(this, updateDriverProgressDelegate, progressbarDriverCurrentProcess, appPath, appFile, out msgDriverInstallation);
            if (bWindowsDriverInstallation)
            {
                msgDriverInstallation = TeltaTec.Resources.Strings.TCSInstaller_MainWindow_msgDriverInstallation_Success;
            }

            // The Windows driver result alone sets bDriverInstallation here.
            bDriverInstallation = bWindowsDriverInstallation;

            // This chain runs from a click handler, so the sleep holds the UI thread for ten
            // seconds before the driver bar is marked complete.
            Thread.Sleep(10000);
            Helper.SetProgressBarValue(this, updateDriverProgressDelegate, 100);

            // InstallHPScanner replaces msgDriverInstallation through its out argument. It changes
            // bDriverInstallation only on a non-X64 platform.
            InstallHPScanner();

            gridDriverInstallation.Visibility = Visibility.Hidden;
            // Switches to the client page before the client setup runs on the client progress bar.
            gridClientInstallation.Visibility = Visibility.Visible;

            string strResult = "";
            // objInstall is created only once. Its connection string points Firebird at TCS.FDB
            // under the Public Documents folder, the same file that ShipFirebirdDB copies into
            // place next.
            if (objInstall == null)
            {
                objInstall = new SQLExpressInstall();

                string strPathResult = Path.Combine(
                        Path.Combine(
                            Environment.GetEnvironmentVariable("public"),
                            "Documents"
                        ),
                        "TCS\\TCS.FDB"
                    );

                objInstall.ConnectionString = @"ServerType=1;User=sysdba;Password=" + "masterkey" + ";Dialect=3;Database=" + strPathResult + ";client library=fbclient.dll;Pooling=true;Charset=UTF8;";
            }

            // The database copy comes before UpdateActiveLanguage writes the language to it. If
            // ShipFirebirdDB throws, the exception leaves this method and nothing after it runs.
            ShipFirebirdDB();
            // Only zh-CN, in any case, selects Chinese: the client setup gets "zh" and the
            // database gets "zh-CN". Every other culture installs English, so the last two
            // branches do the same work.
            if (LocalizeDictionary.Instance.Culture.Name.ToLower() == "zh-cn")
            {
                msgClientInstallation = ClientSoftwareInstallation("zh");
                objInstall.UpdateActiveLanguage("zh-CN", out strResult);
            }
            else if (LocalizeDictionary.Instance.Culture.Name.ToLower() == "en")
            {
                msgClientInstallation = ClientSoftwareInstallation("en");
                objInstall.UpdateActiveLanguage("en", out strResult);
            }
            else
            {
                msgClientInstallation = ClientSoftwareInstallation("en");
                objInstall.UpdateActiveLanguage("en", out strResult);
            }

            // ClientSoftwareInstallation returns exactly CLIENT_INSTALL_OK on success and a
            // newline-prefixed error otherwise, so equality is the success test.
            bClientInstallation = (msgClientInstallation == CLIENT_INSTALL_OK);

            // The updater is installed only after a successful client install. InstallBelleRo
            // throws when its source folder is missing, which would skip the summary below.
            if (bClientInstallation)
            {
                // install TCS updater
                InstallBelleRo();
            }

            gridClientInstallation.Visibility = Visibility.Hidden;
            // The summary page is shown before Report fills in its icon and text.
            gridSummary.Visibility = Visibility.Visible;

            // write FEATURE_BROWSER_EMULATION key to registry for the browser control of TCS.exe
            WriteFeatureBrowserEmulation();

            Report();
        }

        /// <summary>
        /// Writes the value only when the 32-bit-view FEATURE_BROWSER_EMULATION key already exists
        /// and has no TCS.exe entry. A value that is already present is left as it is, and a
        /// missing key is skipped without error.
        /// </summary>
        private void WriteFeatureBrowserEmulation()
        {
            using (RegistryKey regEmulation = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\\WOW6432Node\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION", true))
            {
                if (regEmulation != null && !regEmulation.GetValueNames().Contains("TCS.exe"))
                {
                    // value to enable 9999 is 0x270f (9999 in decimal)
                    // value to enable 11001 is 0x2af9 (11001 in decimal)
                    regEmulation.SetValue("TCS.exe", 0x270f, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Runs the previous client's uninstaller from INSTALLATION_PATH, then the bundled
        /// Client\Setup.exe, passing lang to the installer helper along with the client progress
        /// bar. Returns CLIENT_INSTALL_OK when the helper returns blank or null error text,
        /// otherwise the error on a new line.
        /// </summary>
        private string ClientSoftwareInstallation(string lang)
        {
            appPath = Path.Combine(rootPath, @"Client");
            appFile = "Setup.exe";

            string strFilePath = Path.Combine(appPath, "Setup.exe");

            // The uninstaller's result is not examined, so a missing previous install does not
            // stop the new one.
            InstallerHelper.RunInnoUninstaller(Path.Combine(INSTALLATION_PATH, @"unins000.exe"));

            String strError = InstallerHelper.RunInnoInstaller(this, updateClientProcessProgressDelegate, progressbarClientCurrentProcess, strFilePath, lang);

            if (!String.IsNullOrWhiteSpace(strError))
            {
                return Environment.NewLine + strError;
            }

            return CLIENT_INSTALL_OK;
        }

        /// <summary>
        /// Installs the x86 Visual C++ 2010 runtime when it is needed, switches to the driver page,
        /// then runs DriverInstallation, JalsaLiaInstallation and ReportGeneratorInstallation in
        /// that order, all on the calling thread.
        /// </summary>
        private void InstallOtherComponent()
        {
            string strResult = "";

            appPath = Path.Combine(rootPath, @"VC2010X86");

            object objValue = null;

            // The runtime's Installed value is read only on X64; on any other platform objValue
            // stays null and the runtime is installed.
            if (wndPlatform == Platform.X64)
            {
                objValue = RegistryMaintenance.ReadLocalMachineRegistryKey(
                               "SOFTWARE\\Wow6432Node\\Microsoft\\VisualStudio\\10.0\\VC\\VCRedist\\x86",
                               "Installed"
                           );
            }

            // Decision table: Installed = 1 skips the install, while any other number, a blank
            // value or no value at all runs vcredist_x86.exe. Example: Installed = 0 takes the
            // inner branch and installs. Install errors show a message unless quiet and do not
            // stop the chain.
            if (objValue != null)
            {
                if (objValue.ToString().Trim() != "")
                {
                    if ((Int32)objValue != 1)
                    {
                        if (
                            !InstallerHelper.Install(appPath, "vcredist_x86.exe", out strResult) && 
                            !(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q")
                        )
                        {
                            MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_InstallingVisualC + strResult,
                                TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
                else
                {
                    if (
                        !InstallerHelper.Install(appPath, "vcredist_x86.exe", out strResult) && 
                        !(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q")
                    )
                    {
                        MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_InstallingVisualC + strResult,
                            TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title,
                            MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            else if (!InstallerHelper.Install(appPath, "vcredist_x86.exe", out strResult))
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_InstallingVisualC + strResult,
                        TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Switches from the runtime page to the driver page before the long synchronous driver
            // step begins.
            gridBackendInstallation.Visibility = Visibility.Hidden;
            gridDriverInstallation.Visibility = Visibility.Visible;

            DriverInstallation();

            JalsaLiaInstallation();

            ReportGeneratorInstallation();
        }

        /// <summary>
        /// Installs the scanner driver with the 64-bit DpInst from its Driver subfolder; on a
        /// non-X64 platform it marks the driver step failed and returns. On failure, the localized
        /// failure text is appended after a CR-LF to whatever InstallDriver wrote.
        /// </summary>
        private void InstallHPScanner()
        {
            string strResult = "";
            appPath = Path.Combine(rootPath, @"Driver\HPScanner");

            if (wndPlatform == Platform.X64)
            {
                appFile = "DpInst64.exe";
            }
            else
            {
                bDriverInstallation = false;
                return;
            }

            if (!InstallerHelper.InstallDriver(this, updateDriverProgressDelegate, progressbarDriverCurrentProcess,
                    appPath, appFile, out msgDriverInstallation))
            {
                msgDriverInstallation = msgDriverInstallation + "\r\n" +
                                    TeltaTec.Resources.Strings.TCSInstaller_MainWindow_msgDriverInstallation_Failed + "\r\n" + strResult;
            }
        }

        /// <summary>
        /// Only on X64: first uninstalls, then installs the MSI from its folder through InstallMSI
        /// with a KEY_INFO property, showing progress on the client bar. The uninstall result is
        /// not checked.
        /// </summary>
        private void InstallBomgarButton()
        {
            string strResult = "";

            appPath = Path.Combine(rootPath, @"Bomgar");
            if (wndPlatform == Platform.X64)
            {
                appFile = "bomgar-scc-win64.msi";
            }
            else
            {
                return;
            }

            // Uninstallation
            InstallerHelper.Uninstall(appPath, appFile, out strResult);

            // Installation
            // https://www.bomgar.com/docs/remote/client/scc_windows/installationsilent.htm
            if (InstallerHelper.InstallMSI(this, updateClientProcessProgressDelegate, progressbarClientCurrentProcess, appPath, appFile,
                    " KEY_INFO=<BOMGAR_KEY_INFO>", out strResult))
            {
                strResult += TeltaTec.Resources.Strings.TCSInstaller_MainWindow_message_Bomgar;
            }
        }

        /// <summary>
        /// Stops any running BelleRo, mirrors the BelleRo folder into Program Files (x86),
        /// records the path in HKLM\SOFTWARE\BelleRo, records the download in the database, and
        /// starts the service. If the source folder is missing it throws instead.
        /// </summary>
        private void InstallBelleRo()
        {
            log.Info("Install TCS Updater..");

            // where is TCS updater application in the source
            string sourcePath = Path.Combine(rootPath, "BelleRo");

            // The existing installation is replaced in place: running copies are killed first,
            // then files are copied over the top of the destination.
            if (Directory.Exists(sourcePath))
            {
                // kill process
                var processes = Process.GetProcessesByName("BelleRo");
                foreach (var p in processes)
                {
                    if (!p.HasExited)
                    {
                        p.Kill();
                    }
                }

                // destination path is the path that installed on client machine
                string destinationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"MELROREL\BelleRo");

                // Check if the target directory exists, if not, create it.
                if (Directory.Exists(destinationPath) == false)
                {
                    Directory.CreateDirectory(destinationPath);
                }

                // Copy all the files & Replicate the source Directory Structure. 
                log.Info("Copy TCS updater from source to destination path..");
                // Directories are created first so that every file copy below has its target
                // folder. Paths map by swapping the source prefix for the destination; for
                // example, sourcePath\sub\a.dll is copied to destinationPath\sub\a.dll,
                // overwriting any existing file.
                foreach (string dirPath in Directory.GetDirectories(sourcePath, "*",
                    SearchOption.AllDirectories))
                    Directory.CreateDirectory(dirPath.Replace(sourcePath, destinationPath));

                // Copy all the files & Replicate the source Directory Structure. 
                foreach (string file in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
                    File.Copy(file, file.Replace(sourcePath, destinationPath), true);

                // update registry path
                log.Info("Update registry entry..");
                string registryPath = @"SOFTWARE\BelleRo";
                // The key is created under SOFTWARE only when opening it returns null, and it is
                // then opened again with full control to write PATH.
                if (Registry.LocalMachine.OpenSubKey(registryPath, RegistryKeyPermissionCheck.ReadWriteSubTree, 
                    System.Security.AccessControl.RegistryRights.FullControl) 
                    == null)
                {
                    Registry.LocalMachine
                        .OpenSubKey("SOFTWARE", RegistryKeyPermissionCheck.ReadWriteSubTree, 
                            System.Security.AccessControl.RegistryRights.FullControl)
                        .CreateSubKey("BelleRo");
                }
                Registry.LocalMachine
                    .OpenSubKey(registryPath, RegistryKeyPermissionCheck.ReadWriteSubTree, 
                        System.Security.AccessControl.RegistryRights.FullControl)
                    .SetValue("PATH", destinationPath);

                // save to database
                log.Info("Update downloaded package detail in FDB..");
                string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                var version = new System.Version(assemblyVersion);
                BelleRoDBAccess.UpdateDownloadDetail(assemblyVersion, (version.Major + "." + version.Minor), rootPath, true, false);
                // now install the service
                if (File.Exists(Path.Combine(destinationPath, "UpdaterService.exe")))
                {
                    log.Info("Install TCS updater service..");
                    Process p1 = new Process
                    {
                        StartInfo =
                        {
                            FileName = Path.Combine(destinationPath, @"UpdaterService.exe"),
                            Arguments = "start",
                            UseShellExecute = false,
                            CreateNoWindow = true
                        }
                    };
                    p1.Start();
                }
            }
            else
            {
                throw new Exception("BelleRo not available.");
            }
        }

        /// <summary>
        /// Copies the bundled FirebirdDB\TCS.FDB into the TCS folder under Public Documents,
        /// creating folders as needed. An existing TCS.FDB there is first renamed to TCS_ plus a
        /// timestamp, so the previous database is kept beside the new copy. A missing bundled file
        /// raises an exception, which the catch passes on to the caller.
        /// </summary>
        private void ShipFirebirdDB()
        {
            try
            {
                string strFirebirdDBPath = Path.Combine(rootPath, "FirebirdDB\\TCS.FDB");

                string strPath = Path.Combine(
                        Environment.GetEnvironmentVariable("public"),
                        "Documents"
                    );

                string clientWorkPath = Path.Combine(
                        strPath,
                        "TCS"
                    );

                if (Directory.Exists(strPath) == false)
                {
                    Directory.CreateDirectory(strPath);
                }

                if (Directory.Exists(clientWorkPath) == false)
                {
                    Directory.CreateDirectory(clientWorkPath);
                }

                if (File.Exists(strFirebirdDBPath))
                {
                    if (File.Exists((Path.Combine(clientWorkPath, "TCS.FDB"))))
                    {
                        System.IO.File.Move(Path.Combine(clientWorkPath, "TCS.FDB"), Path.Combine(clientWorkPath, "TCS_" + DateTime.Now.ToString("yyyyMMdd_hhmmss") + ".FDB"));
                    }

                    File.Copy(strFirebirdDBPath, Path.Combine(clientWorkPath, "TCS.FDB"), true);
                }
                else
                {
                    throw new Exception("Firebird DB does not exist.");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Queues the import of every Patches\respatch*.&lt;language&gt;.tcs file at Background
        /// priority and returns before the import runs. Step records bracket the work: Step28/29
        /// for a culture without "en", Step26/27 otherwise. Each file goes through the language or
        /// default decrypt-and-insert helper, which hands each table to BuildInsertItems.
        /// </summary>
        private void UpdateResources(string language)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(o =>
            {
                try
                {
                    string strResult = "";
                    string dllVersion = "";
                    string strPath = Path.Combine(rootPath, "Patches");
                    var dir = new DirectoryInfo(strPath);
                    var resources = dir.GetFiles("respatch*." + language + ".tcs");

                    if (!LocalizeDictionary.Instance.Culture.Name.Contains("en"))
                    {
                        objInstall.AddTCSUpgradeStepRecord("Step28", "TCS Database Upgrade", "Start to import TCS 2.0 Language Resources data", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);
                    }
                    else
                    {
                        objInstall.AddTCSUpgradeStepRecord("Step26", "TCS Database Upgrade", "Start to import TCS 2.0 Default Resources data", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);
                    }

                    Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 5);
                    // https://wpf-tutorial.com/us/5/the-progress-bar-control/progressbar-min-max-and-value/
                    progressbarCurrentProcess.Minimum = 0;
                    // The bar's range scales with the file count, and each finished file sets it
                    // to 100 times its position. With three files the maximum is 300 and the
                    // second file sets 200.
                    progressbarCurrentProcess.Maximum = 100 * resources.Length;
                    int i = 0;
                    foreach (var item in resources)
                    {
                        // A failure in one file is logged and sent to LoggerAsync, and the loop
                        // goes on with the next file.
                        try
                        {
                            i++;
                            int step = 100 * i;
                            // The branch follows the language argument, while the step records
                            // above follow the current culture, so the two choices are made
                            // separately.
                            if (language != "en")
                            {
                                Helper.DecryptStreamResourceLanguageAndInsert(
                                    Path.Combine(strPath, item.Name),
                                    "<SECURITY_CODE>",
                                    BuildInsertItems,
                                    out dllVersion,
                                    "TCSResourceLanguageXml"
                                );
                            }
                            else
                            {
                                Helper.DecryptStreamResourceAndInsert(
                                    Path.Combine(strPath, item.Name),
                                    "<SECURITY_CODE>",
                                    BuildInsertItems,
                                    out dllVersion,
                                    "TCSResourceXml"
                                );
                            }

                            Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, step);
                            Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_UpdatingResources);
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex.Message);
                            log.Error(ex.StackTrace);
                            log.Error(ex.Source);
                            LoggerAsync.Current.LogError(ex);
                        }
                    }

                    Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 100);

                    if (!LocalizeDictionary.Instance.Culture.Name.Contains("en"))
                    {
                        objInstall.AddTCSUpgradeStepRecord("Step29", "TCS Database Upgrade", "End to import TCS 2.0 Language Resources data", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);
                    }
                    else
                    {
                        objInstall.AddTCSUpgradeStepRecord("Step27", "TCS Database Upgrade", "End to import TCS 2.0 Default Resources data", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);
                    }

                    if (Version.CompareVersions(dllVersion, "1.0.0.0") > 0)
                    {
                        Version verDTO = new Version()
                        {
                            ConnectionString = objInstall.ConnectionString,
                            SecurityCode = "<SECURITY_CODE>",
                            Version = dllVersion,
                            FileName = "respatch",
                            Type = "Resource",
                            ActivedOn = DateTime.Now,
                            ComputerName = ComputerName,
                            ComputerUser = ComputerUser
                        };

                        if (!verDTO.Add(objInstall, out strResult))
                        {
                            if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                            {
                                MessageBox.Show(strResult, TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, 
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message);
                    log.Error(ex.StackTrace);
                    log.Error(ex.Source);
                    if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                    {
                        MessageBox.Show(ex.Message, TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, 
                            MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                return null;
            }), null);
        }

        /// <summary>
        /// Sets the current-process bar to 0..100, then queues the product import at Background
        /// priority: Step22, decrypt and insert Patches\prodpatch.tcs through BuildInsertItems,
        /// Step23, and a Product version row when the returned version is above 1.0.0.0. The sleeps
        /// inside the callback run on the dispatcher thread.
        /// </summary>
        private void UpdateProducts()
        {
            progressbarCurrentProcess.Minimum = 0;
            progressbarCurrentProcess.Maximum = 100;
            Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_Helper_UpdatingProducts);
            Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 10);
            Thread.Sleep(50);
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(o =>
            {
                Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_Helper_UpdatingProducts);
                Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 15);
                Thread.Sleep(50);
                string strPath = Path.Combine(rootPath, "Patches");
                string resource = "prodpatch.tcs";
                string strProductsXML;
                string strResult = "";
                objInstall.AddTCSUpgradeStepRecord("Step22", "TCS Database Upgrade", "Start to import TCS 2.0 Default Products data", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);

                Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 40);
                Thread.Sleep(10);
                Helper.DecryptStreamProductAndInsert(Path.Combine(strPath, resource), "<SECURITY_CODE>", BuildInsertItems, out strProductsXML, "TCSProductXml");

                // This sets the overall installation bar, not the current-process bar that was
                // used above.
                Helper.SetProgressBarValue(this, updateInstallationProcessProgressDelegate, 100);

                objInstall.AddTCSUpgradeStepRecord("Step23", "TCS Database Upgrade", "End to import TCS 2.0 Default Products data", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);

                if (Version.CompareVersions(strProductsXML, "1.0.0.0") > 0)
                {
                    Version verDTO = new Version()
                    {
                        ConnectionString = objInstall.ConnectionString,
                        SecurityCode = "<SECURITY_CODE>",
                        Version = strProductsXML,
                        FileName = resource,
                        Type = "Product",
                        ActivedOn = DateTime.Now,
                        ComputerName = ComputerName,
                        ComputerUser = ComputerUser
                    };

                    if (!verDTO.Add(objInstall, out strResult))
                    {
                        if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                        {
                            MessageBox.Show(strResult, TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        return null;
                    }
                }

                return null;
            }), null);
        }

        /// <summary>
        /// Running value for the current-process bar during table inserts; each BuildInsertItems
        /// call adds _incrementProgress to it. Starting at 40 with a step of 5, three tables move
        /// the bar to 45, 50 and 55.
        /// </summary>
        private int _progressValue = 40;
        private int _incrementProgress = 5;
        /// <summary>
        /// Callback for the decrypt-and-insert helpers: bulk-copies one table into
        /// InstanceName.tableName on objInstall's connection, passing isAppend through. A failed
        /// copy shows the error unless quiet, and the bar advances either way.
        /// </summary>
        private void BuildInsertItems(DataTable tbls, String tableName, bool isAppend = false)
        {
            string strResult;
            if (!HelperDAC.BulkCopy(objInstall.ConnectionString, objInstall.InstanceName + "." + tableName, tbls, out strResult, isAppend))
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    MessageBox.Show(strResult, TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate,
                (_progressValue += _incrementProgress));
        }

        /// <summary>
        /// Queues the per-language product import. It resets the insert counter so the first table
        /// lands at 40 (30 plus 10) and the second at 50.
        /// </summary>
        private void UpdateProductLanguages(string lang)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(o =>
            {
                string strPath = Path.Combine(rootPath, "Patches");
                string resource = "prodpatch." + lang + ".tcs";

                string strResult = "";
                objInstall.AddTCSUpgradeStepRecord("Step24", "TCS Database Upgrade", "Start to import TCS 2.0 Default Products Language data", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);


                _progressValue = 30;
                _incrementProgress = 10;
                Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 30);
                Thread.Sleep(10);

                string strProductsXML;

                string resourceStreamPath = Path.Combine(strPath, resource);
                // When prodpatch.<lang>.tcs is missing, a lang containing "en" falls back to
                // prodpatch.en-US.tcs; any other missing language records a Step25 skip and
                // returns without importing.
                if (!File.Exists(resourceStreamPath) && lang.ToLower().Contains("en"))
                {
                    resource = "prodpatch.en-US.tcs";
                }
                else if (!File.Exists(resourceStreamPath))
                {
                    objInstall.AddTCSUpgradeStepRecord("Step25", "TCS Database Upgrade", "No Language Package, Skip import TCS 2.0 Default Products Language data", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);
                    return null;
                }

                Helper.DecryptStreamProductAndInsert(Path.Combine(strPath, resource), "<SECURITY_CODE>", BuildInsertItems, out strProductsXML, "TCSProductXml");

                Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 100);

                objInstall.AddTCSUpgradeStepRecord("Step25", "TCS Database Upgrade", "End to import TCS 2.0 Default Products Language data", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);


                if (Version.CompareVersions(strProductsXML, "1.0.0.0") > 0)
                {
                    Version verDTO = new Version()
                    {
                        ConnectionString = objInstall.ConnectionString,
                        SecurityCode = "<SECURITY_CODE>",
                        Version = strProductsXML,
                        FileName = resource,
                        Type = "ProductLanguage",
                        ActivedOn = DateTime.Now,
                        ComputerName = ComputerName,
                        ComputerUser = ComputerUser
                    };

                    if (!verDTO.Add(objInstall, out strResult))
                    {
                        if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                        {
                            MessageBox.Show(strResult, TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        return null;
                    }
                }

                return null;
            }), null);
        }

        /// <summary>
        /// Installs and configures the SQL Express instance in a fixed order: reboot check,
        /// install, updates, presence check, TCP port, recovery options, service restart, firewall.
        /// Returns false on a pending reboot, a failed install, a missing instance or a failed port
        /// assignment; a failed restart returns false only when the user picks the fallback.
        /// </summary>
        private bool InstallSQLInstance()
        {
            // A pending reboot stops the SQL install at once; outside quiet mode the user may
            // restart the machine from here.
            if (Helper.RebootRequired())
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    if (
                        MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_NeedReboot,
                            TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                        MessageBoxResult.Yes)
                    {
                        Process.Start("shutdown", "/r");
                    }
                }
                return false;
            }

            string strResult = "";
            string serviceAccount = "";

            // Vista and XP labels use NETWORK SERVICE; every other label, including null, uses the
            // per-instance NT Service\MSSQL$<instance> account.
            if ((windowsVersion == "Windows Vista") || (windowsVersion == "Windows XP"))
            {
                serviceAccount = "NT AUTHORITY\\NETWORK SERVICE";
            }
            else
            {
                serviceAccount = "NT Service\\MSSQL$" + objInstall.InstanceName;
            }

            //start to install SQL Express

            if (!objInstall.InstallExpress(this, updateCurrentProcessProgressDelegate, progressbarCurrentProcess, lblInfoSQLInstallation,
                                            TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_InstallingSQLExpress, serviceAccount, out strResult))
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_SQLExpressFailed + "\r\n" + strResult,
                        TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                return false;
            }

            Helper.SetProgressBarValue(this, updateInstallationProcessProgressDelegate, 30);

            // The updates' result is not checked; the IsExpressInstalled test below decides
            // whether the install counts as done.
            objInstall.InstallExpressUpdates(this, updateCurrentProcessProgressDelegate, progressbarCurrentProcess, lblInfoSQLInstallation,
                                                TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_InstallingSQLExpressUpdate, serviceAccount, out strResult);

            Helper.SetProgressBarValue(this, updateInstallationProcessProgressDelegate, 40);

            if (!SQLExpressInstall.IsExpressInstalled(objInstall.InstanceName))
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_SQLExpressFailed,
                        TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                return false;
            }

            Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_AssigningPort);

            if (!Helper.SetTCP(objInstall.InstanceName, objInstall.TcpPort, out strResult))
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_AssigningPort + objInstall.TcpPort.ToString() +
                        TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_HasFailed + strResult,
                        TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return false;
            }

            Helper.SetProgressBarValue(this, updateInstallationProcessProgressDelegate, 45);

            Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_Starting + objInstall.InstanceName + TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_Service);

            // A failure to set recovery options is only logged at info level.
            if (!Helper.SetRecoveryOptions("MSSQL$" + objInstall.InstanceName, 60000))
            {
                LoggerAsync.Current.LogInfo("Set TCS Service Recovery Mode Failed!");
            }

            // If the restart fails outside quiet mode and the user answers Yes, the
            // existing-instance path runs and this method returns false. A No, or quiet mode, goes
            // on to the firewall step.
            if (!Helper.RestartService("MSSQL$" + objInstall.InstanceName, 20000, out strResult))
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    if (MessageBox.Show(
                            TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_StartingSQL +
                            objInstall.InstanceName + 
                            TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_HasFailed + 
                            strResult,
                            TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title,
                            MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes
                    )
                    {
                        MaintainingExistingInstance();
                        return false;
                    }
                }
            }

            Helper.SetProgressBarValue(this, updateInstallationProcessProgressDelegate, 50);

            Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_AddPortFireWall);
            // The firewall is changed only when the port is not registered yet. RegisterPort runs
            // only if OpenPort succeeded, and either failure shows an information message unless
            // quiet, without changing the true result.
            if (!objInstall.PortExists(objInstall.TcpPort))
            {
                string firewallMsg = "";
                string firewallErrMsg = "";

                if (!SQLExpressInstall.OpenPort(out firewallMsg) || !objInstall.RegisterPort("SQL Express Fixed Port: " + objInstall.TcpPort.ToString(), objInstall.TcpPort, out firewallErrMsg))
                {
                    if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                    {
                        MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_AccessingFirewallFailed + firewallMsg + "\r\n" + firewallErrMsg,
                            TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }

            Helper.SetProgressBarValue(this, updateInstallationProcessProgressDelegate, 60);
            return true;
        }

        /// <summary>
        /// Reverses the install: reboot check, removal of the updates (result ignored), removal of
        /// the instance, then a check that it is gone. Returns true only when IsExpressInstalled no
        /// longer finds the instance.
        /// </summary>
        private bool UnInstallSQLInstance()
        {
            if (Helper.RebootRequired())
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    if (
                        MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_NeedReboot,
                            TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                        MessageBoxResult.Yes)
                    {
                        Process.Start("shutdown", "/r");
                    }
                }

                return false;
            }

            //start to Uninstall SQL Express

            string strResult = "";

            objInstall.UninstallExpressUpdates(this, updateCurrentProcessProgressDelegate, progressbarCurrentProcess, lblInfoSQLInstallation,
                                            TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_UninstallingSQLExpressUpdate, out strResult);

            if (!objInstall.UninstallExpress(this, updateCurrentProcessProgressDelegate, progressbarCurrentProcess, lblInfoSQLInstallation,
                        TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_UninstallingSQLExpress, out strResult))
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_UninstallingSQLExpressFailed + strResult,
                        TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                return false;
            }

            //Check whether SQL Express is uninstalled

            if (SQLExpressInstall.IsExpressInstalled(objInstall.InstanceName))
            {
                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_SQLExpressNotUninstalled,
                        TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reuses an existing instance: enables TCP, and if CheckTcpPort fails, informs the user
        /// and reassigns the port, returning false only if that assignment fails. It then restarts
        /// the service, registers the firewall port when it is missing, and returns true.
        /// </summary>
        private bool MaintainingExistingInstance()
        {
            LoggerAsync.Current.LogInfo("MaintainingExistingInstance start");
            Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_EnablingTCP);

            //make sure the TCP connection is enabled.
            Helper.EnableTCP(objInstall.InstanceName);

            Helper.SetProgressBarValue(this, updateInstallationProcessProgressDelegate, 30);

            Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_CheckingPort);
            string strResult = "";
            if (!Helper.CheckTcpPort(objInstall.InstanceName, objInstall.TcpPort, out strResult))
            {

                if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_TCPIsNotSet + strResult,
                        TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }

                Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_SettingTCP);

                if (!Helper.SetTCP(objInstall.InstanceName, objInstall.TcpPort, out strResult))
                {
                    string strMsg = string.Format(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_AssigningPortHasFailed, objInstall.TcpPort, strResult);
                    if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                    {
                        MessageBox.Show(strMsg,
                            TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    LoggerAsync.Current.LogError("MaintainingExistingInstance end: false " + strMsg);
                    return false;
                }
            }

            Helper.SetProgressBarValue(this, updateInstallationProcessProgressDelegate, 40);

            Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_Starting + objInstall.InstanceName + TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_Service);
            bool bServiceRestarted = false;
            // Retries the restart for as long as the user answers Yes to the failure prompt. In
            // quiet mode the first pass counts as restarted whatever the result, so no prompt
            // appears.
            do
            {
                if (Helper.RestartService("MSSQL$" + objInstall.InstanceName, 20000, out strResult) || (App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                {
                    bServiceRestarted = true;
                    break;
                }
            }
            while (MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_StartingService + objInstall.InstanceName + TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_StartingServiceHasFailed + strResult, TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes);

            // A No ends the loop with bServiceRestarted false; the error box appears, and the
            // method still goes on to the firewall step and returns true.
            if (!bServiceRestarted)
            {
                MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_CannotStartingService + objInstall.InstanceName + ")}\r\n" + strResult,
                            TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Error);
            }

            if (!objInstall.PortExists(objInstall.TcpPort))
            {
                Helper.SetText(lblInfoSQLInstallation, TeltaTec.Resources.Strings.TCSInstaller_MainWindow_lblInfoSQLInstallation_AddingPortFirwall);

                string firewallMsg = "";
                string firewallErrMsg = "";

                if (!SQLExpressInstall.OpenPort(out firewallMsg) || !objInstall.RegisterPort("SQL Express Fixed Port: " + objInstall.TcpPort.ToString(), objInstall.TcpPort, out firewallErrMsg))
                {
                    if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                    {
                        MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_AccessingFirewallFailed + firewallMsg + "\r\n" + firewallErrMsg,
                            TeltaTec.Resources.Strings.TCSInstaller_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }

            Helper.SetProgressBarValue(this, updateInstallationProcessProgressDelegate, 50);
            LoggerAsync.Current.LogInfo("MaintainingExistingInstance end");
            return true;
        }

        /// <summary>
        /// Queues the database migration at Background priority, bracketed by Step33 and Step34
        /// records. A failed migration shows a message unless quiet; an exception is logged and
        /// ends the callback before the final Step35 record.
        /// </summary>
        protected void ExecuteObjectMigrateScriptsFor16()
        {
            string strResult = "";
            progressbarCurrentProcess.Minimum = 0;
            progressbarCurrentProcess.Maximum = 100;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(o =>
            {
                try
                {
                    objInstall.AddTCSUpgradeStepRecord("Step33", "TCS Database Upgrade", "Start Migrate select Yes...", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);

                    Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 0);
                    Thread.Sleep(50);
                    Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 50);

                    if (!objInstall.MigrateDataBase(out strResult))
                    {
                        if (!(App.App_Args.Length > 2 && App.App_Args[0].ToLower() == "/q"))
                        {
                            MessageBox.Show(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_MessageBox_Migrate_Failed + strResult);
                        }
                    }

                    Helper.SetProgressBarValue(this, updateCurrentProcessProgressDelegate, 100);

                    objInstall.AddTCSUpgradeStepRecord("Step34", "TCS Database Upgrade", "End Migrate select Yes...", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message);
                    log.Error(ex.StackTrace);
                    log.Error(ex.Source);
                    return null;
                }

                Thread.Sleep(50);
                objInstall.AddTCSUpgradeStepRecord("Step35", "TCS Database Upgrade", "End to Migrate Process...", objInstall.PreviousDbName, objInstall.SysAdminAccount, out strResult);
                return null;
            }), null);
        }

        /// <summary>
        /// Matches DependencyObject.SetValue, so each delegate field can wrap one progress bar's
        /// SetValue.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);

        /// <summary>
        /// Builds the summary from the client result alone: a positive or negative image chosen by
        /// bClientInstallation, and msgClientInstallation as the text.
        /// </summary>
        private void Report()
        {
            if (bClientInstallation)
            {
                imgClientSummary.Source = Helper.CreateImage("pack://application:,,,/Setup;component/Images/positive.png");
            }
            else
            {
                imgClientSummary.Source = Helper.CreateImage("pack://application:,,,/Setup;component/Images/negative.png");
            }

            lblClientSummary.Text = msgClientInstallation;
        }

        /// <summary>
        /// Hides all six wizard grids, then shows the one passed in, leaving only that page visible
        /// among them.
        /// </summary>
        private void SetvisibleWorkArea(Grid grid)
        {
            gridInstallation.Visibility = Visibility.Hidden;
            gridBackendInstallation.Visibility = Visibility.Hidden;
            gridUserAgreement.Visibility = Visibility.Hidden;
            gridSummary.Visibility = Visibility.Hidden;
            gridDriverInstallation.Visibility = Visibility.Hidden;
            gridClientInstallation.Visibility = Visibility.Hidden;

            grid.Visibility = Visibility.Visible;
        }

        #endregion

        /// <summary>
        /// Applies the chosen language's culture to the app, then re-reads CLIENT_INSTALL_OK from
        /// the resource strings. The client step returns this new value and DriverInstallation
        /// compares against it, so the two always match.
        /// </summary>
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox)?.SelectedItem is TCSLanguage tcsLanguage)
            {
                App.SetOsUiAppCulture(tcsLanguage.Culture);
            }

            CLIENT_INSTALL_OK = TeltaTec.Resources.Strings.TCSInstaller_MainWindow_CLIENT_INSTALL_OK;
        }
    }
}
