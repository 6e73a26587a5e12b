namespace TeltaTec.Resources {
    public partial class Strings {

        public static string TCS_ScanReviewDialog_tabReview_Header {
            get {
                return ResourceManager.GetString("TCS_ScanReviewDialog_tabReview_Header", resourceCulture);
            }
        }

        public static string TCS_ScanReviewDialog_txtIncludeExamination_Text {
            get {
                return ResourceManager.GetString("TCS_ScanReviewDialog_txtIncludeExamination_Text", resourceCulture);
            }
        }

        public static string TCS_ScanReviewDialog_Window_Title {
            get {
                return ResourceManager.GetString("TCS_ScanReviewDialog_Window_Title", resourceCulture);
            }
        }

        public static string TCS_SelectScannersDialog_txtArchitech_Text {
            get {
                return ResourceManager.GetString("TCS_SelectScannersDialog_txtArchitech_Text", resourceCulture);
            }
        }

        public static string TCS_SelectScannersDialog_txtCancel_Text {
            get {
                return ResourceManager.GetString("TCS_SelectScannersDialog_txtCancel_Text", resourceCulture);
            }
        }

        public static string TCS_SelectScannersDialog_txtGaitScan_Text {
            get {
                return ResourceManager.GetString("TCS_SelectScannersDialog_txtGaitScan_Text", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_AccessNetworkFailedMsg1 {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_AccessNetworkFailedMsg1", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_AccessNetworkFailedMsg2 {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_AccessNetworkFailedMsg2", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_Acquisition {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_Acquisition", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_bnCheckDbAvailable {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_bnCheckDbAvailable", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_btnCancel {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_btnCancel", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_btnMoveDown {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_btnMoveDown", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_btnOK {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_btnOK", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_btnRequiredFields {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_btnRequiredFields", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_btnShoeSizeConversion {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_btnShoeSizeConversion", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_btnUp {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_btnUp", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_cbAutoSave {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_cbAutoSave", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_cbPostural {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_cbPostural", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_cbPromptOnExit {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_cbPromptOnExit", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_cbShowAddModsInOneView {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_cbShowAddModsInOneView", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_cbShowNavigationPane {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_cbShowNavigationPane", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_cbStatic {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_cbStatic", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_cbVoice {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_cbVoice", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_CheckDbConnectionFailedMsg {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_CheckDbConnectionFailedMsg", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_CheckDbConnectionSucceededMsg {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_CheckDbConnectionSucceededMsg", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_DbConnectionChangedMsg1 {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_DbConnectionChangedMsg1", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_DbConnectionChangedMsg2 {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_DbConnectionChangedMsg2", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_DbConnectionChangedTitle {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_DbConnectionChangedTitle", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_DisplayOrder {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_DisplayOrder", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_FreeSpace {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_FreeSpace", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_grpPlayback {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_grpPlayback", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_grpScanView {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_grpScanView", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_label1 {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_label1", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_LengthUnit {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_LengthUnit", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_LoadingWait {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_LoadingWait", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_LoadWindowFailedMsg {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_LoadWindowFailedMsg", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_PatientListDisplay {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_PatientListDisplay", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_PatientListSorting {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_PatientListSorting", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rb2DTopographical {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rb2DTopographical", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rb3DTopographical {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rb3DTopographical", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbActual {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbActual", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbAUS {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbAUS", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbEUR {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbEUR", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbFirstNameLastName {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbFirstNameLastName", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbLastNameDots {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbLastNameDots", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbLastNameFirstName {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbLastNameFirstName", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbLastNameInitials {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbLastNameInitials", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbSortDate {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbSortDate", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbSortFN {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbSortFN", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbSortLN {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbSortLN", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbUintCM {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbUintCM", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbUintInch {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbUintInch", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbUintKg {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbUintKg", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbUintLbs {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbUintLbs", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbUK {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbUK", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_rbUSCAN {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_rbUSCAN", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_RestartAppFailedMsg {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_RestartAppFailedMsg", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_SelectDbServerFailedMsg {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_SelectDbServerFailedMsg", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_ShoeSizeUnit {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_ShoeSizeUnit", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_tabDbSize {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_tabDbSize", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_tabMeasurement {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_tabMeasurement", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_tabNetwork {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_tabNetwork", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_tabOrderingSystem {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_tabOrderingSystem", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_tabPatientDefaults {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_tabPatientDefaults", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_tabResources {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_tabResources", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_tabScanningDefaults {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_tabScanningDefaults", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_tcsSettingsDialog_Title {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_tcsSettingsDialog_Title", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_TestDbConnectionWaitMsg {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_TestDbConnectionWaitMsg", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_Title {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_Title", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_UsedSpace {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_UsedSpace", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_ValidateConnectionMsg1 {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_ValidateConnectionMsg1", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_ValidateConnectionMsg2 {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_ValidateConnectionMsg2", resourceCulture);
            }
        }

        public static string TCS_SettingsDialog_WeightUnit {
            get {
                return ResourceManager.GetString("TCS_SettingsDialog_WeightUnit", resourceCulture);
            }
        }

        public static string TCS_StaticDisplayDialog_Close {
            get {
                return ResourceManager.GetString("TCS_StaticDisplayDialog_Close", resourceCulture);
            }
        }

        public static string TCS_StaticDisplayDialog_Dynamic {
            get {
                return ResourceManager.GetString("TCS_StaticDisplayDialog_Dynamic", resourceCulture);
            }
        }

        public static string TCS_StaticDrawing_FF {
            get {
                return ResourceManager.GetString("TCS_StaticDrawing_FF", resourceCulture);
            }
        }

        public static string TCS_StaticDrawing_L {
            get {
                return ResourceManager.GetString("TCS_StaticDrawing_L", resourceCulture);
            }
        }

        public static string TCS_StaticDrawing_R {
            get {
                return ResourceManager.GetString("TCS_StaticDrawing_R", resourceCulture);
            }
        }

        public static string TCS_StaticDrawing_RF {
            get {
                return ResourceManager.GetString("TCS_StaticDrawing_RF", resourceCulture);
            }
        }

        public static string TCS_StatusBarControl_imgNetworkStatus_ToolTip_Connected {
            get {
                return ResourceManager.GetString("TCS_StatusBarControl_imgNetworkStatus_ToolTip_Connected", resourceCulture);
            }
        }

        public static string TCS_StatusBarControl_imgNetworkStatus_ToolTip_Disconnected {
            get {
                return ResourceManager.GetString("TCS_StatusBarControl_imgNetworkStatus_ToolTip_Disconnected", resourceCulture);
            }
        }

        public static string TCS_StatusBarControl_lblArchitechInfo_Content_Connected {
            get {
                return ResourceManager.GetString("TCS_StatusBarControl_lblArchitechInfo_Content_Connected", resourceCulture);
            }
        }

        public static string TCS_StatusBarControl_lblArchitechInfo_Content_Connecting {
            get {
                return ResourceManager.GetString("TCS_StatusBarControl_lblArchitechInfo_Content_Connecting", resourceCulture);
            }
        }

        public static string TCS_StatusBarControl_lblArchitechInfo_Content_Disconnected {
            get {
                return ResourceManager.GetString("TCS_StatusBarControl_lblArchitechInfo_Content_Disconnected", resourceCulture);
            }
        }

        public static string TCS_StatusBarControl_lblGaitScanInfo {
            get {
                return ResourceManager.GetString("TCS_StatusBarControl_lblGaitScanInfo", resourceCulture);
            }
        }

        public static string TCS_StatusBarControl_lblGaitScanInfo_Content_Connected {
            get {
                return ResourceManager.GetString("TCS_StatusBarControl_lblGaitScanInfo_Content_Connected", resourceCulture);
            }
        }

        public static string TCS_StatusBarControl_lblGaitScanInfo_Content_Disconnected {
            get {
                return ResourceManager.GetString("TCS_StatusBarControl_lblGaitScanInfo_Content_Disconnected", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap TCS_supplies_default {
            get {
                object obj = ResourceManager.GetObject("TCS_supplies_default", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string TCS_SystemFunctions_closeSoftwareMsg1 {
            get {
                return ResourceManager.GetString("TCS_SystemFunctions_closeSoftwareMsg1", resourceCulture);
            }
        }

        public static string TCS_SystemFunctions_closeSoftwareMsg2 {
            get {
                return ResourceManager.GetString("TCS_SystemFunctions_closeSoftwareMsg2", resourceCulture);
            }
        }

        public static string TCS_SystemFunctions_deleteConfirmationMsg {
            get {
                return ResourceManager.GetString("TCS_SystemFunctions_deleteConfirmationMsg", resourceCulture);
            }
        }

        public static string TCS_SystemFunctions_Hello {
            get {
                return ResourceManager.GetString("TCS_SystemFunctions_Hello", resourceCulture);
            }
        }

        public static string TCS_SystemFunctions_notAllowDeleteAdminMsg {
            get {
                return ResourceManager.GetString("TCS_SystemFunctions_notAllowDeleteAdminMsg", resourceCulture);
            }
        }

        public static string TCS_SystemFunctions_noUpdateMsg {
            get {
                return ResourceManager.GetString("TCS_SystemFunctions_noUpdateMsg", resourceCulture);
            }
        }

        public static string TCS_SystemFunctions_selectPractitionerMsg {
            get {
                return ResourceManager.GetString("TCS_SystemFunctions_selectPractitionerMsg", resourceCulture);
            }
        }

        public static string TCS_SystemFunctions_UpdatePackage {
            get {
                return ResourceManager.GetString("TCS_SystemFunctions_UpdatePackage", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewControl_lbLoading_Header {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewControl_lbLoading_Header", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewControl_lbLogDetails_Header {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewControl_lbLogDetails_Header", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_btnClose_Header {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_btnClose_Header", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_btnRefresh_Header {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_btnRefresh_Header", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_btnSaveFile_Header {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_btnSaveFile_Header", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_MessageBox_FileSaved {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_MessageBox_FileSaved", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_MessageBox_FileSavedSuccess {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_MessageBox_FileSavedSuccess", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_MessageBox_LogsError {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_MessageBox_LogsError", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_MessageBox_SaveError {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_MessageBox_SaveError", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_MessageBox_UnableLoadLogs {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_MessageBox_UnableLoadLogs", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_MessageBox_UnableSaveLogs {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_MessageBox_UnableSaveLogs", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_SystemLogWindow_Title {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_SystemLogWindow_Title", resourceCulture);
            }
        }

        public static string TCS_SystemLogViewDialog_tabErrorLogs_Header {
            get {
                return ResourceManager.GetString("TCS_SystemLogViewDialog_tabErrorLogs_Header", resourceCulture);
            }
        }

        public static string TCS_TCS_ReportViewerControl_GaitScanComparisonReport {
            get {
                return ResourceManager.GetString("TCS_TCS_ReportViewerControl_GaitScanComparisonReport", resourceCulture);
            }
        }

        public static string TCS_TorsaliaDescriptionView_lblColors {
            get {
                return ResourceManager.GetString("TCS_TorsaliaDescriptionView_lblColors", resourceCulture);
            }
        }

        public static string TCS_TorsaliaDescriptionView_lblDesc {
            get {
                return ResourceManager.GetString("TCS_TorsaliaDescriptionView_lblDesc", resourceCulture);
            }
        }

        public static string TCS_TorsaliaDescriptionView_lblGender {
            get {
                return ResourceManager.GetString("TCS_TorsaliaDescriptionView_lblGender", resourceCulture);
            }
        }

        public static string TCS_TorsaliaDescriptionView_lblSizes {
            get {
                return ResourceManager.GetString("TCS_TorsaliaDescriptionView_lblSizes", resourceCulture);
            }
        }

        public static string TCS_TorsaliaDescriptionView_lblSupport {
            get {
                return ResourceManager.GetString("TCS_TorsaliaDescriptionView_lblSupport", resourceCulture);
            }
        }

        public static string TCS_TorsaliaOrderView_btnEdit {
            get {
                return ResourceManager.GetString("TCS_TorsaliaOrderView_btnEdit", resourceCulture);
            }
        }

        public static string TCS_TorsaliaOrderView_btnRemove {
            get {
                return ResourceManager.GetString("TCS_TorsaliaOrderView_btnRemove", resourceCulture);
            }
        }

        public static string TCS_TorsaliaOrderView_lblHosieryOrder {
            get {
                return ResourceManager.GetString("TCS_TorsaliaOrderView_lblHosieryOrder", resourceCulture);
            }
        }

        public static string TCS_TorsaliaView_lblStockStatus {
            get {
                return ResourceManager.GetString("TCS_TorsaliaView_lblStockStatus", resourceCulture);
            }
        }

        public static string TCS_TorsaliaViewModel_titleHosiery {
            get {
                return ResourceManager.GetString("TCS_TorsaliaViewModel_titleHosiery", resourceCulture);
            }
        }

        public static string TCS_TopCoverListDialog_btnCancel {
            get {
                return ResourceManager.GetString("TCS_TopCoverListDialog_btnCancel", resourceCulture);
            }
        }

        public static string TCS_TopCoverListDialog_btnDefault {
            get {
                return ResourceManager.GetString("TCS_TopCoverListDialog_btnDefault", resourceCulture);
            }
        }

        public static string TCS_TopCoverListDialog_btnSelect {
            get {
                return ResourceManager.GetString("TCS_TopCoverListDialog_btnSelect", resourceCulture);
            }
        }

        public static string TCS_TopCoverListDialog_Title {
            get {
                return ResourceManager.GetString("TCS_TopCoverListDialog_Title", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_btnCancel {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_btnCancel", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_btnUpdate {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_btnUpdate", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_Device {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_Device", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_ExpireDate {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_ExpireDate", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_Message_Title {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_Message_Title", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_rpgReview {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_rpgReview", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_SerialNumber {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_SerialNumber", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_tabUpdate {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_tabUpdate", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_updateLicenseFailedContent {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_updateLicenseFailedContent", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_updateLicenseFailedMsg {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_updateLicenseFailedMsg", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_updateLicenseSucceededContent {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_updateLicenseSucceededContent", resourceCulture);
            }
        }

        public static string TCS_UpdateLicenseDialog_Window_Title {
            get {
                return ResourceManager.GetString("TCS_UpdateLicenseDialog_Window_Title", resourceCulture);
            }
        }

        public static string TCS_Updater_MessageBox_AnErrorOccured {
            get {
                return ResourceManager.GetString("TCS_Updater_MessageBox_AnErrorOccured", resourceCulture);
            }
        }

        public static string TCS_Updater_MessageBox_CriticalSoftware_CurrentVersion {
            get {
                return ResourceManager.GetString("TCS_Updater_MessageBox_CriticalSoftware_CurrentVersion", resourceCulture);
            }
        }

        public static string TCS_Updater_MessageBox_CriticalSoftware_NewVersion {
            get {
                return ResourceManager.GetString("TCS_Updater_MessageBox_CriticalSoftware_NewVersion", resourceCulture);
            }
        }

        public static string TCS_Updater_MessageBox_CriticalSoftwareUpdate {
            get {
                return ResourceManager.GetString("TCS_Updater_MessageBox_CriticalSoftwareUpdate", resourceCulture);
            }
        }

        public static string TCS_Updater_MessageBox_DatebaseUpdatedSuccess {
            get {
                return ResourceManager.GetString("TCS_Updater_MessageBox_DatebaseUpdatedSuccess", resourceCulture);
            }
        }

        public static string TCS_Updater_MessageBox_ResourceUpdate {
            get {
                return ResourceManager.GetString("TCS_Updater_MessageBox_ResourceUpdate", resourceCulture);
            }
        }

        public static string TCS_Updater_MessageBox_SoftwareUpdate {
            get {
                return ResourceManager.GetString("TCS_Updater_MessageBox_SoftwareUpdate", resourceCulture);
            }
        }

        public static string TCS_Updater_MessageBox_UpdatingResourcesFinished {
            get {
                return ResourceManager.GetString("TCS_Updater_MessageBox_UpdatingResourcesFinished", resourceCulture);
            }
        }

        public static string TCS_UserMaintenance_Window_Title {
            get {
                return ResourceManager.GetString("TCS_UserMaintenance_Window_Title", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_AddUserMessage {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_AddUserMessage", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_AddUserMessageSuccess {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_AddUserMessageSuccess", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_AddUserMessageUnableSave {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_AddUserMessageUnableSave", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbCountry_Unknown {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbCountry_Unknown", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbGender_Female {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbGender_Female", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbGender_Male {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbGender_Male", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbGender_Unknown {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbGender_Unknown", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbSalutation_Dr {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbSalutation_Dr", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbSalutation_Mr {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbSalutation_Mr", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbSalutation_Mrs {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbSalutation_Mrs", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbSalutation_Ms {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbSalutation_Ms", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbSalutation_SelectOne {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbSalutation_SelectOne", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_cbState_Unknown {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_cbState_Unknown", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_lblAccount {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblAccount", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_lblAccountNo {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblAccountNo", resourceCulture);
            }
        }

        public static string TCS_UserMaintenanceControl_lblAddress {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblAddress", resourceCulture);
            }
        }
    }
}
