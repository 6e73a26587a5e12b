/*
 * Starts the updater by configuring log4net from log4net.config, initialising the asynchronous
 * logger with the application's database connection string, and setting up resource-based
 * localization and the UI culture before any message can appear. It then needs two command-line
 * arguments, stored in Globals as the caller's account number and PC id, which later tag the
 * update tracking record. With fewer arguments it shows an error box and returns. Otherwise it
 * runs UpdaterForm until the application exits.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using welvario.logger;
using log4net.Config;
using TeltaTec.Helpers;
using TeltaTec.Providers;
using BelleRoEx.Classes;

namespace BelleRoEx
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>

        [STAThread]
        static void Main(string[] args)
        {
            XmlConfigurator.Configure(new FileInfo("log4net.config"));
            LoggerAsync.Init(new LoggerSettings
            {
                ConnectionString = TCSAppBase.AppBaseSettings.DbConnectionString,
            });
            TcsResxLocalizationProvider.Instance.ProjPrefix = "BelleRoEx";
            TcsResxLocalizationProvider.Instance.IsAppendParentWinOrUCtrlName = true;
            SetOSUIAppCulture();
            // Localization is set up first so this error box is already translated; arguments
            // beyond the second are ignored.
            if (args.Length < 2)
            {
                MessageBox.Show(TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_MessageBox_InvalidNumber, TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_MessageBox_ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Both values are read back only when the tracking record is sent after a successful
            // update.
            Globals.CallerAccountNumber = args[0];
            Globals.CallerPcid = args[1];

            Application.Run(new UpdaterForm());
        }

        private static void SetOSUIAppCulture()
        { 
            // InstalledUICulture is the language the operating system was installed with, not the
            // current user's display language.
            var cCultureInfo = CultureInfo.InstalledUICulture;
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = cCultureInfo;

            //TCS mesagebox control
            TcsLocalizationHelper.MessageBoxLocalizationRegister();
        }
    }
}
