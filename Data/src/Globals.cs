using System;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Windows;
using Data;
using Facade;
using Data.Enum;
using welvario.logger;


namespace Data
{
    /// <summary>
    /// Application-wide scan state shared by every form; values persist until overwritten.
    /// </summary>
    public static class Globals
    {
        #region Fields Declaraiton

        public static bool HasBeenResized;
        public static ProductUpdateState ProductUpdateState = ProductUpdateState.Unknown;
		#endregion

		#region Properties Declaration
		/// <summary>
		/// holds the current application selected scan id
		/// </summary>
		public static string OriginalScanId;
		/// <summary>
		/// User contains login details such as name , clinic , password and store and language id
		/// </summary>
		public static User User;
		/// <summary>
		/// complete description about plate
		/// </summary>
		public static Facade.Flatbed Flatbed;
		/// <summary>
		/// Patient/Horse description for the current scan
		/// </summary>
		public static Patient Patient;
		/// <summary>
		/// entire description of Scan with scandata
		/// </summary>
		public static GaitScan GaitScan;
		/// <summary>
		/// current Left or Right mode
		/// </summary>
		public static LeftOrRight LeftOrRight;
		/// <summary>
		///Although it is a duplicate, it is retained as it is used throughout the code.
		///It stores connected Scan Type instead of user selected palette mode.
		 /// </summary>
		public static PaletteMode CurrentPaletteMode;
		/// <summary>
		/// current getting connected Scan type
		/// </summary>
		public static PaletteMode ConnectedPlatePaletteMode;
		/// <summary>
		/// Report mode may be Static ,Dynamic , BaroPOdometry or Postural.
		/// </summary>
		public static ReportMode CurrentReportMode;
		/// <summary>
		/// Selected dynamic display, compare source, scan type and compare mode for the open scan;
		/// nothing here keeps them in sync with the matching GaitScanData values.
		/// </summary>
		public static DynamicDisplayMode CurrentDynamicDisplayMode;
		public static GaitScanCompareSource SelectedGaitScanCompareSource;
		public static ScanTypeId ScanTypeId;
		public static ScanDisplayType CurrentScanDisplayOpen;
		public static CompareMode CurrentCompareMode;
		/// <summary>
		/// current scan's serial number used in Composite Template
		/// </summary>
		public static int CurrentSerialNumber;
		/// <summary>
		/// Displease squre edge in while do heatmap
		/// </summary>
		public static bool DisplayOptimalImage;
		/// <summary>
		/// Acquisition type of the current scan, kept apart from
		/// GaitScanData.currentAcquisitionType, which must be set separately.
		/// </summary>
		public static AcquisitionType CurrentAccusitionType;
		/// <summary>
		/// set in Examination form and  Loads module
		/// </summary>
		public static bool IsNewExaminationMaintenance;
		#endregion

	}
}
