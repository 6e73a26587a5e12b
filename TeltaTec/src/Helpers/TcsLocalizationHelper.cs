/*
 * Sets up application localization: one call marks a DependencyObject with this assembly's name
 * and the Strings dictionary for TcsResxLocalizationProvider, and a register/unregister pair
 * supplies localized button captions to MessageBoxManager.
 */
using System.Reflection;
using System.Resources;
using System.Windows;
using TeltaTec.Providers;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Providers;

namespace TeltaTec.Helpers
{
    public static class TcsLocalizationHelper
    {
        public static void SetDefaultLocalization(this DependencyObject obj)
        {
            // GetExecutingAssembly is the assembly containing this helper, so the default names
            // this project's resources whichever assembly calls it.
            TcsResxLocalizationProvider.SetDefaultAssembly(obj, Assembly.GetExecutingAssembly().GetName().Name);
            TcsResxLocalizationProvider.SetDefaultDictionary(obj, typeof (Resources.Strings).Name);
        }

        public static void MessageBoxLocalizationRegister()
        {
            // Captions are copied as strings in the culture current now and assigned before
            // Register; after a culture change they must be assigned again to change.
            MessageBoxManager.Abort = Resources.Strings.MessageBox_Abort;
            MessageBoxManager.Cancel = Resources.Strings.MessageBox_Cancel;
            MessageBoxManager.Ignore = Resources.Strings.MessageBox_Ignore;
            MessageBoxManager.No = Resources.Strings.MessageBox_No;
            MessageBoxManager.OK = Resources.Strings.MessageBox_OK;
            MessageBoxManager.Retry = Resources.Strings.MessageBox_Retry;
            MessageBoxManager.Yes = Resources.Strings.MessageBox_Yes;

            MessageBoxManager.Register();
        }

        public static void MessageBoxLocalizationUnregister()
        {
            // Counterpart of MessageBoxLocalizationRegister; call it once the localized captions
            // are no longer wanted.
            MessageBoxManager.Unregister();
        }
    }
}
