/*
 * Keeps the main program's process-wide state in static auto-properties stacked on
 * AppBaseSettings, so every reader and writer in the process shares one copy. No property checks
 * or links any other, and each starts at its type's default until something assigns it. The one
 * method builds an Entity Framework connection string around DbConnectionString.
 */
using System;
using TCSAppBase;

namespace Model
{
    /// <summary>
    /// Process-wide settings of the main program on top of the shared base settings.
    /// </summary>
    [Serializable]
    public class AppSettings : AppBaseSettings
    {
        // Language, units and views; the unit modes are stored per user as ints (see SettingsInfo).
        public static string ActiveLanguage { get; set; }
        /// <summary>
        /// Enum-typed modes start at the enum's zero value, whatever member that is, until a value
        /// is assigned.
        /// </summary>
        public static LengthUnit CurrentLengthUnitMode { get; set; }
        public static WeightUnit CurrentWeightUnitMode { get; set; }
        public static ShoeSizeUnit CurrentShoeSizeUnitMode { get; set; }
        public static PatientSortMode CurrentPatientSortMode { get; set; }
        public static PatientInfoOption CurrentPatientInfoOption { get; set; }
        public static StaticRotation CurrentStaticRotation { get; set; }
        public static ArchitechDefaultView CurrentArchitechDefaultView { get; set; }
        /// <summary>
        /// This has the same type as CurrentArchitechDefaultView but is a separate property, so
        /// setting one leaves the other unchanged.
        /// </summary>
        public static ArchitechDefaultView CurrentArchitechView { get; set; }
        public static ActiveScanType CurrentActiveScanType { get; set; }
        public static int RTSpeed { get; set; }
        /// <summary>
        /// Stays null until assigned, and assigning an array shares that instance, so element
        /// changes are seen by every holder of the array.
        /// </summary>
        public static string[] ResourceDisplayOrders { get; set; }
        /// <summary>A System.Windows.Visibility; held as object so Model needs no WPF assembly.</summary>
        public static object TabVisibility { get; set; }
        public static bool IstabNotSelected { get; set; }
        public static bool ShowNavigationPane { get; set; }
        public static bool IsShowAddModsInOneView { get; set; }
        public static bool PromptOnExit { get; set; }

        // Scan options.
        public static bool ScanAutoSave { get; set; }
        public static bool HasVoice { get; set; }
        public static bool DoStatic { get; set; }
        public static bool DoPostural { get; set; }
        /// <summary>
        /// Each scan flag stands alone: nothing here keeps DoStatic and OnlyStatic, or DoPostural
        /// and OnlyPostural, consistent with each other.
        /// </summary>
        public static bool OnlyStatic { get; set; }
        public static bool OnlyPostural { get; set; }
        public static bool ShowCOPLine { get; set; }
        public static bool ShowFootAxis { get; set; }
        public static bool ShowGaitAnalysis { get; set; }
        public static bool ShowOptimalCOP { get; set; }
        public static bool ShowZoneCOP { get; set; }
        public static bool ShowZoneMOP { get; set; }
        public static bool CanMeasure { get; set; }
        public static bool IsStarted { get; set; }
        public static bool KeepAlive { get; set; }
        public static bool IsExaminationFindingsAvailable { get; set; }

        // Devices.
        public static bool RunWithAgent { get; set; }
        public static bool LogRSAClientInfo { get; set; }
        public static bool IsConnected { get; set; }
        public static bool IsGaitPlateAvailable { get; set; }
        public static bool IsArchitechAvailable { get; set; }
        public static string SerialNumber { get; set; }
        /// <summary>
        /// No range is enforced on these ints, and both read 0 until set.
        /// </summary>
        public static int PlateFrequency { get; set; }
        public static int Usb1Divider { get; set; }
        public static string Scanner { get; set; }
        public static bool ScannerAquireLeadOnAppStart { get; set; }

        // User and application state.
        public static bool UserHasGaitScanAccess { get; set; }
        public static bool UserHasArchitectAccess { get; set; }
        public static bool IsAdmin { get; set; }
        public static bool ApplicationMustExit { get; set; }
        public static bool SoftwareUpdateHasHighSeverity { get; set; }
        /// <summary>
        /// Both paths stay null until assigned.
        /// </summary>
        public static string PatientLocalTempPath { get; set; }
        public static string WorkingTempPath { get; set; }
        public static long CurrentDatabaseSize { get; set; }

        /// <summary>
        /// Entity Framework connection string over the program's Firebird connection.
        /// </summary>
        public static string GetEFConnectionString()
        {
            // DbConnectionString is read on each call, so a later change shows in the next result.
            // For example, a value of X yields ...provider connection string="X". A null value
            // concatenates as an empty string, giving empty quotes.
            return "metadata=res://obdavio.entity.products/;provider=FirebirdSql.Data.FirebirdClient;provider connection string=\"" + DbConnectionString + "\"";
        }
    }
}
