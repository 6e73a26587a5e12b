/*
 * Declares the application's serializable settings type on top of AppBaseSettings, adding a
 * version string and static, process-wide values for the common local path, active language and
 * caller version.
 */
using System;
using TCSAppBase;

namespace SelreRen
{
    [Serializable]
    public class AppSettings : AppBaseSettings
    {
        public const string CURRENT_VERSION = "12";
        private static string _appLocalCommonPath;
        public static string AppLocalCommonPath
        {
            get => _appLocalCommonPath;
            set => _appLocalCommonPath = value;
        }
        public static string ActiveLanguage { get;  set; }
        public static string CallerVersion = null;
    }
}
