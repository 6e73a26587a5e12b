/*
 * Starts the application by configuring log4net and the async logger, keeping the command-line
 * arguments in a static field, choosing the UI culture from the registry or the current thread,
 * and showing MainWindow as a modal dialog. The chosen culture is written back to the registry and
 * applied to the WPF localize dictionary, the default thread cultures and both resource classes.
 * Unhandled dispatcher exceptions are logged as fatal and marked handled.
 */
using welvario.logger;
using log4net;
using log4net.Core;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using TeltaTec.Providers;
using TeltaTec.Helpers;
using System.Globalization;
using System.Threading;
using welvario.system;
using System.Reflection;
using System.Windows.Markup;

namespace SelreRen
{
    /// <summary>
    /// Interaction logic for MyApp.xaml
    /// </summary>
    public partial class MyApp : Application
    {
        /// <summary>
        /// Stays null until startup sees at least one argument; MainWindow reads the first one to
        /// choose backup or restore mode.
        /// </summary>
        public static string[] myArgs;

        public static MainWindow mainWindow;



        /// <summary>
        /// Returns the stored UserLanguage value; when it is empty, a culture name containing
        /// "en-", such as en-US, becomes "en", while others such as de-DE are kept as they are, and
        /// the derived value is saved before it is returned.
        /// </summary>
        private static string GetCultureNameFromRegistory()
        {
            string aCultureName = welvario.system.RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences", "UserLanguage");
            if (string.IsNullOrEmpty(aCultureName))
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture == null || System.Threading.Thread.CurrentThread.CurrentCulture.Name.ToLower().Contains("en-"))
                    aCultureName = "en";
                else
                    aCultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                welvario.system.RegistryMaintenance.WriteRegistryKey("SOFTWARE\\TCS\\Preferences", "UserLanguage", aCultureName);
            }
            return aCultureName;
        }

        public MyApp()
        {
            // The config path is relative, so it resolves against the current working directory,
            // and logging is configured before LoggerAsync.Init runs.
            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo("log4net.config"));

            LoggerAsync.Init();

        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Startup up args.

            if (e.Args.Length != 0)
            {
                myArgs = e.Args;
                // A second argument, if given, becomes CallerVersion; with only one argument it is
                // set to an empty string.
                AppSettings.CallerVersion = myArgs.Length > 1 ? myArgs[1] : string.Empty;
            }

            //Culture

            TcsResxLocalizationProvider.Instance.ProjPrefix = "SelreRen";
            TcsResxLocalizationProvider.Instance.IsAppendParentWinOrUCtrlName = true;

            SetAppCulture(GetCultureNameFromRegistory());

            TcsLocalizationHelper.MessageBoxLocalizationRegister();

            // Sets the default Language of every FrameworkElement to the current culture's IETF
            // tag before MainWindow is created.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            mainWindow = new MainWindow();
            // ShowDialog blocks here until the window closes.
            mainWindow.ShowDialog();

        }

        /// <summary>
        /// Applies one CultureInfo to every place localized text is read from; a name the runtime
        /// does not know makes the CultureInfo constructor throw.
        /// </summary>
        static void SetAppCulture(string cultureName)
        {
            AppSettings.ActiveLanguage = cultureName;

            welvario.system.RegistryMaintenance.WriteRegistryKey("SOFTWARE\\TCS\\Preferences", "UserLanguage", cultureName);

            CultureInfo ci = new CultureInfo(cultureName);
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = ci;
            SetDefaultThreadCurrentCulture(ci);

            TeltaTec.Properties.Resource.Culture = ci;
            SelreRen.Properties.Resources.Culture = ci;
        }

        /// <summary>
        /// Sets the process-wide default thread cultures by reflection on the CultureInfo type,
        /// setting each property only when the runtime exposes it; the instance argument is ignored
        /// because these properties are static.
        /// </summary>
        public static void SetDefaultThreadCurrentCulture(CultureInfo paCulture)
        {
            if (Thread.CurrentThread.CurrentCulture != null)
            {
                if (Thread.CurrentThread.CurrentCulture.GetType().GetProperty("DefaultThreadCurrentCulture") != null)
                    Thread.CurrentThread.CurrentCulture.GetType().GetProperty("DefaultThreadCurrentCulture").SetValue(Thread.CurrentThread.CurrentCulture, paCulture, null);
                if (Thread.CurrentThread.CurrentCulture.GetType().GetProperty("DefaultThreadCurrentUICulture") != null)
                    Thread.CurrentThread.CurrentCulture.GetType().GetProperty("DefaultThreadCurrentUICulture").SetValue(Thread.CurrentThread.CurrentCulture, paCulture, null);
            }
        }



        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Exception ex = e.Exception;
            LoggerAsync.Current.LogFatalError(e.Exception);
            // Marking the exception handled keeps the application running after it is logged.
            e.Handled = true;
        }

        private void Application_OnSessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            TcsLocalizationHelper.MessageBoxLocalizationUnregister();
        }

    }
}
