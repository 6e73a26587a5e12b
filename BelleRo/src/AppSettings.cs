/*
 * Serializable settings type extending AppBaseSettings, plus static values shared by the whole
 * process rather than stored per instance.
 */
using System;
using TCSAppBase;

namespace BelleRo
{
    [Serializable]
    public class AppSettings : AppBaseSettings
    {
        public const string CURRENT_VERSION = "12";

        /// <summary>
        /// Static, so not captured when an instance is serialized; null until assigned.
        /// </summary>
        private static string _appLocalCommonPath;
        public static string AppLocalCommonPath
        {
            get => _appLocalCommonPath;
            set => _appLocalCommonPath = value;
        }

        public static string ActiveLanguage { get; set; }
        public static string CallerVersion;
    }
}
