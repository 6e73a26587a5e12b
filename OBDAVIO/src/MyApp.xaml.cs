using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Model;
using OBDAVIO.Dialogs.Other.Login;
using TeltaTec.Helpers;
using TeltaTec.Providers;
using welvario.logger;

namespace OBDAVIO
{
    /// <summary>
    /// The application: logging, culture, the single-instance lock and the settings, then the
    /// login dialog; after login the user's settings and the main window.
    /// </summary>
    public partial class MyApp : Application
    {
        private const string MutexName = "Global\\TCS.exe";
        private static Mutex _mutex;
        private static WinForms.UsbConnect _usbConnect;

        public static MainWindow AppMainWindow;
        public static LoginDialog LoginDialog;
        public static bool UpdateProductionFinished;
        public static bool clickRegisterButton;

        public MyApp()
        {
            log4net.Config.XmlConfigurator.Configure(new FileInfo("log4net.config"));
            LoggerAsync.Init();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            TcsResxLocalizationProvider.Instance.ProjPrefix = "TCS";
            TcsResxLocalizationProvider.Instance.IsAppendParentWinOrUCtrlName = true;
            SetAppCulture(GetCultureNameFromRegistry());
            TcsLocalizationHelper.MessageBoxLocalizationRegister();
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            bool createdNew;
            _mutex = new Mutex(true, MutexName, out createdNew);
            if (!createdNew)
            {
                _mutex = null;
                Shutdown();
                return;
            }

            TCSAppBase.AppBaseSettings.LoadAppSettings();
            // From here on the log also goes to the database's LOG table, which the log viewer lists.
            LoggerAsync.Init(new LoggerSettings { ActiveAppenderType = AppenderType.AdoNet, ConnectionString = TCSAppBase.AppBaseSettings.DbConnectionString });
            TCSServices.Infrastructure.NetworkingHelper.InitNetworkEventListener(
                state => Facade.MessengerWrapper.NotifyColleagues(Facade.MessageTokens.MSG_NETWORK_STATUS_CHANGED, state));
            StartApp(false);
        }

        /// <summary>
        /// Shows the login dialog (in registration mode when asked). The dialog calls ShowMainWindow
        /// after a successful login and stays open until MainWindow has loaded its tables.
        /// </summary>
        public static void StartApp(bool forRegistration)
        {
            LoginDialog = new LoginDialog(forRegistration);
            LoginDialog.Show();
        }

        /// <summary>
        /// Called by the login dialog once Data.Globals.User is signed in.
        /// </summary>
        public static void ShowMainWindow()
        {
            Functions.SystemFunctions.LoadSettings(Data.Globals.User);

            if (AppMainWindow != null)
            {
                // Back from registration: the main window is still there, hidden.
                AppMainWindow.Show();
                LoginDialog?.Close();
                return;
            }

            AppMainWindow = new MainWindow();
            Current.MainWindow = AppMainWindow;
            Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            AppMainWindow.Show();

            // Hidden window that turns device changes into plate/scanner checks.
            _usbConnect = new WinForms.UsbConnect();
            _usbConnect.Show();
        }

        /// <summary>
        /// Lets a restarted instance take the single-instance lock.
        /// </summary>
        public static void ReleaseMutex()
        {
            if (_mutex == null)
                return;
            _mutex.ReleaseMutex();
            _mutex.Dispose();
            _mutex = null;
        }

        private static string GetCultureNameFromRegistry()
        {
            string cultureName = welvario.system.RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences", "UserLanguage");
            if (string.IsNullOrEmpty(cultureName))
            {
                cultureName = Thread.CurrentThread.CurrentCulture == null || Thread.CurrentThread.CurrentCulture.Name.ToLower().Contains("en-")
                    ? "en" : Thread.CurrentThread.CurrentCulture.Name;
                welvario.system.RegistryMaintenance.WriteRegistryKey("SOFTWARE\\TCS\\Preferences", "UserLanguage", cultureName);
            }
            return cultureName;
        }

        private static void SetAppCulture(string cultureName)
        {
            AppSettings.ActiveLanguage = cultureName;
            var ci = new CultureInfo(cultureName);
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = ci;
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            TeltaTec.Properties.Resource.Culture = ci;
            TeltaTec.Resources.Strings.Culture = ci;
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ReleaseMutex();
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LoggerAsync.Current.LogFatalError(e.Exception);
            e.Handled = true;
        }

        private void Application_OnSessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            TcsLocalizationHelper.MessageBoxLocalizationUnregister();
        }
    }
}
