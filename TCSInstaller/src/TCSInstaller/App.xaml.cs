/*
 * Sets up the WPF application: the constructor raises process priority, configures log4net and
 * hooks an unhandled-exception handler, and the Startup handler stores the command-line arguments,
 * hooks a second handler, configures localization and culture, then opens the main window. Both
 * exception handlers report the exception to Raygun through one shared static client and mark it
 * handled so the app keeps running. Culture selection updates WPFLocalizeExtension, stores the
 * chosen name in the current user's registry preferences and sets the default culture for new
 * threads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Mindscape.Raygun4Net;
using welvario.logger;
using log4net;
using log4net.Config;
using WPFLocalizeExtension.Engine;
using TeltaTec.Helpers;
using TeltaTec.Providers;
using System.Globalization;
using System.Resources;

namespace TCSInstaller
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Shared by both exception handlers, so every exception they receive is sent through this
        /// one client.
        /// </summary>
        static RaygunClient _sentryClient = new RaygunClient("YOUR_RAYGUN_API_KEY");
        /// <summary>
        /// Created when the type initializes, which is before the constructor loads log4net.config.
        /// </summary>
        static ILog log = LogManager.GetLogger(typeof(App));
        /// <summary>
        /// Assigned in runApp; stays null until Startup has run.
        /// </summary>
        public static MainWindow AppMainWindow;

        /// <summary>
        /// Attached in the constructor: reports to Raygun, shows the message and logs it, then
        /// marks the exception handled so the dispatcher does not terminate the app.
        /// </summary>
        void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            _sentryClient.Send(e.Exception);
            MessageBox.Show("An unhandled exception occurred: " + e.Exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            log.Error(e.Exception.Message);
            e.Handled = true;
        }

        public App()
        {
            // Attached first, before logging is configured.
            this.Dispatcher.UnhandledException += OnDispatcherUnhandledException;

            // A failure here is logged and shown in two message boxes, one with the message and
            // one with the stack trace, and construction continues.
            try
            {
                //Prioritize the main process to run on the processor
                Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.High;

                #region Logging

                // A relative path, so it resolves against the process's current working directory,
                // not the executable's folder.
                XmlConfigurator.Configure(new FileInfo("log4net.config"));
                LoggerAsync.Init();
                log.Debug("Init Log...");

                #endregion Logging
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                MessageBox.Show(ex.Message);
                MessageBox.Show(ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts as two null entries; Application_Startup replaces it with e.Args, which may have
        /// any length, including zero.
        /// </summary>
        public static string[] App_Args = new string[2];

        /// <summary>
        /// Sets the OS, UI and Application culture.
        /// </summary>
        /// <param name="langName">The language setting to be used. Will then apply for Application.</param>
        public static void SetOsUiAppCulture(string langName)
        {
            // An unknown name throws here, before any culture state is changed;
            // Application_Startup catches this and still opens the window.
            CultureInfo culture = new CultureInfo(langName);

            //Set the UI culture:
            LocalizeDictionary.Instance.SetCurrentThreadCulture = true;
            // SetCurrentThreadCulture is set first, so assigning Culture also applies it to the
            // current thread.
            LocalizeDictionary.Instance.Culture = culture;
            
            // No need to modify the OS setting, just store it as a preference in the registry.
            RegistryMaintenance.WriteCurrentUserRegistryKey(@"SOFTWARE\TCS\Preferences", "UserLanguage", culture.Name);

            // Extends the same culture to threads created afterwards.
            SetDefaultThreadCurrentCulture(culture);
        }

        /// <summary>
        /// Order matters: args are saved, the second handler is attached, and the provider is
        /// configured before the culture is set. runApp is called after the try block, so the
        /// window opens even when localization fails.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            App_Args = e.Args;

            Current.DispatcherUnhandledException += AppDispatcherUnhandledException;

            try
            {
                #region Localization

                TcsResxLocalizationProvider.Instance.ProjPrefix = "TCSInstaller";
                TcsResxLocalizationProvider.Instance.IsAppendParentWinOrUCtrlName = true;
                TcsLocalizationHelper.MessageBoxLocalizationRegister();
                // Uses the OS install language, e.g. "en-US", which is then also written to the
                // registry preference.
                SetOsUiAppCulture(CultureInfo.InstalledUICulture.Name);

                #endregion Localization
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                MessageBox.Show(ex.Message);
                MessageBox.Show(ex.StackTrace);
            }

            runApp();
        }

        private void runApp()
        {
            AppMainWindow = new MainWindow();
            // Registers the window as the application's main window before it is shown.
            Current.MainWindow = AppMainWindow;
            AppMainWindow.Show();
        }
        
        /// <summary>
        /// Marks the exception handled before asking. Yes or Cancel continue the work. No opens a
        /// second confirmation, and only Yes there calls Shutdown.
        /// </summary>
        private void ShowUnhandledException(DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            // When there is no inner exception the appended value is null, which concatenates as
            // an empty string, so only the outer message appears.
            string errorMessage = string.Format("An application error occurred.\nPlease check whether your data is correct and repeat the action. If this error occurs again there seems to be a more serious malfunction in the application, and you better close it.\n\nError: {0}\n\nDo you want to continue?\n(if you click Yes you will continue with your work, if you click No the application will close)", e.Exception.Message + (e.Exception.InnerException != null ? "\n" + e.Exception.InnerException.Message : null));
            log.Error(e.Exception.Message);
            log.Error(e.Exception.StackTrace);
            if (MessageBox.Show(errorMessage, "Application Error", MessageBoxButton.YesNoCancel, MessageBoxImage.Error) == MessageBoxResult.No)
            {
                if (MessageBox.Show("WARNING: The application will close. Any changes will not be saved!\nDo you really want to close it?", "Close the application!", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown();
                }
            }
        }

        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Reports to Raygun before the blocking dialog, so the report is sent whatever the
            // user chooses.
            _sentryClient.Send(e.Exception);
            ShowUnhandledException(e);
        }

        private void Application_OnSessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // Undoes the registration made by MessageBoxLocalizationRegister during startup.
            TcsLocalizationHelper.MessageBoxLocalizationUnregister();
        }

        /// <summary>
        /// Sets the default thread current culture.
        /// </summary>
        /// <param name="paCulture">The target culture.</param>
        public static void SetDefaultThreadCurrentCulture(CultureInfo paCulture)
        {
            if (System.Threading.Thread.CurrentThread.CurrentCulture != null)
            {
                // Looks up the static properties by reflection and skips each one that the
                // runtime's CultureInfo type does not define; GetProperty returns null in that
                // case.
                if (System.Threading.Thread.CurrentThread.CurrentCulture.GetType().GetProperty("DefaultThreadCurrentCulture") != null)
                {
                    // For a static property the target passed to SetValue is ignored, so this sets
                    // the process-wide default and not the current thread's culture.
                    System.Threading.Thread.CurrentThread.CurrentCulture.GetType().GetProperty("DefaultThreadCurrentCulture").SetValue(System.Threading.Thread.CurrentThread.CurrentCulture, paCulture, null);
                }
                if (System.Threading.Thread.CurrentThread.CurrentCulture.GetType().GetProperty("DefaultThreadCurrentUICulture") != null)
                {
                    // The UI culture default gets the same culture, so text formatting and
                    // resource lookup agree on new threads.
                    System.Threading.Thread.CurrentThread.CurrentCulture.GetType().GetProperty("DefaultThreadCurrentUICulture").SetValue(System.Threading.Thread.CurrentThread.CurrentCulture, paCulture, null);
                }
            }
        }
    }
}
