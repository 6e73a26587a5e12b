namespace TeltaTec.Resources {
    public partial class Strings {
  
        public static string TCSInstaller_MainWindow_lblSQLSummary_SQLExpress2012Installation {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblSQLSummary_SQLExpress2012Installation", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MaintainingFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MaintainingFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_message_Bomgar {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_message_Bomgar", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_AccessingFirewallFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_AccessingFirewallFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_AssigningPort {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_AssigningPort", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_AssigningPortHasFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_AssigningPortHasFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_AttachingDatabaseFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_AttachingDatabaseFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_CannotStartingService {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_CannotStartingService", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_CreatingDatabaseFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_CreatingDatabaseFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_CreatingSpAttachDatabaseFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_CreatingSpAttachDatabaseFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_CreatingSpCreateDatabaseFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_CreatingSpCreateDatabaseFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_CreatingSpDetachDataBase {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_CreatingSpDetachDataBase", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_CreatingSpKillProcessFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_CreatingSpKillProcessFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_DatabaseScriptFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_DatabaseScriptFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_DeletingLoginNameFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_DeletingLoginNameFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_DetachingDatabaseFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_DetachingDatabaseFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_EnablingTCPFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_EnablingTCPFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_HasFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_HasFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_HasFailed1 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_HasFailed1", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_InstallingVisualC {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_InstallingVisualC", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_Migrate_Failed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_Migrate_Failed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_Migrate_Question {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_Migrate_Question", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_NeedReboot {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_NeedReboot", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_ObjectFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_ObjectFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_PopupDataFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_PopupDataFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_RenameDataBaseFileFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_RenameDataBaseFileFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_RestartYourComputer {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_RestartYourComputer", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_SQLExpressFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_SQLExpressFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_SQLExpressInstall {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_SQLExpressInstall", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_SQLExpressNotUninstalled {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_SQLExpressNotUninstalled", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_SQLExpressUpdatesFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_SQLExpressUpdatesFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_StartingService {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_StartingService", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_StartingServiceHasFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_StartingServiceHasFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_StartingSQL {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_StartingSQL", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_TCPIsNotSet {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_TCPIsNotSet", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_MessageBox_UninstallingSQLExpressFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_MessageBox_UninstallingSQLExpressFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_messageSb1 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_messageSb1", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_messageSb2 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_messageSb2", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_msgDriverInstallation_Failed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_msgDriverInstallation_Failed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_msgDriverInstallation_Success {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_msgDriverInstallation_Success", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_msgSQLInstallation {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_msgSQLInstallation", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_myMainWindow_Title {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_myMainWindow_Title", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_PortCheck_Error {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_PortCheck_Error", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_PortSetup_Error {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_PortSetup_Error", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_ProcessCancelled {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_ProcessCancelled", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_rbAgree {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_rbAgree", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_rbBackendAndClient {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_rbBackendAndClient", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_rbClientOnly {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_rbClientOnly", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_rbNotAgree {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_rbNotAgree", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_RunAsAdmin_Error {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_RunAsAdmin_Error", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_TableDataInsert_Error {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_TableDataInsert_Error", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_tbLanguageTitle_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_tbLanguageTitle_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_tbTimeLabel_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_tbTimeLabel_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtCurrentProcess_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtCurrentProcess_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtInstallClientSoftware_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtInstallClientSoftware_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtInstallDriver_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtInstallDriver_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtInstallingSQLExpress2012_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtInstallingSQLExpress2012_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtInstallMelrorelClient_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtInstallMelrorelClient_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtOverallProcess_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtOverallProcess_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtSelectClientSoftwareContent_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtSelectClientSoftwareContent_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtSelectClientSoftwareContentBold_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtSelectClientSoftwareContentBold_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtSelectOptions_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtSelectOptions_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtSummary_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtSummary_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_txtUserAgreement_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_txtUserAgreement_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_UninstallingFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_UninstallingFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_UpdateScans {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_UpdateScans", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_x86SystemNotSupported {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_x86SystemNotSupported", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MessageBox_Title {
            get {
                return ResourceManager.GetString("TCSInstaller_MessageBox_Title", resourceCulture);
            }
        }
        
        public static string TCSOrthoticViewModel_titleLabDiscretion {
            get {
                return ResourceManager.GetString("TCSOrthoticViewModel_titleLabDiscretion", resourceCulture);
            }
        }
        
        public static string TCSOrthoticViewModel_titleNoAdditional {
            get {
                return ResourceManager.GetString("TCSOrthoticViewModel_titleNoAdditional", resourceCulture);
            }
        }
        
        public static string TCSOrthoticViewModel_titleOrthotic {
            get {
                return ResourceManager.GetString("TCSOrthoticViewModel_titleOrthotic", resourceCulture);
            }
        }
        
        public static string TCSOrthoticViewModel_titleSelectYourOwn {
            get {
                return ResourceManager.GetString("TCSOrthoticViewModel_titleSelectYourOwn", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_backingUpCanNotCompletedMsg {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_backingUpCanNotCompletedMsg", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_backingUpCompletedMsg {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_backingUpCompletedMsg", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_backupDirectoryCannotBeNull {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_backupDirectoryCannotBeNull", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_btnBackUpDB {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_btnBackUpDB", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_btnClose {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_btnClose", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_btnRepair {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_btnRepair", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_btnRestoreDB {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_btnRestoreDB", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_conflictWithEarlierVersion {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_conflictWithEarlierVersion", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_CompleteReadingDatabaseFile {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_CompleteReadingDatabaseFile", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_DatabaseBackup_Percentage {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_DatabaseBackup_Percentage", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_DatabaseRestore_Percentage {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_DatabaseRestore_Percentage", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_GenerateBAKFile {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_GenerateBAKFile", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_GenerateBAKFile_Percentage {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_GenerateBAKFile_Percentage", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_GenerateTSBFile {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_GenerateTSBFile", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_GenerateTSBFile_Percentage {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_GenerateTSBFile_Percentage", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_GenerateTSBFile_PercentageComplete {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_GenerateTSBFile_PercentageComplete", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_ReadingDatabaseFile {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_ReadingDatabaseFile", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_ReadingTSBFile {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_ReadingTSBFile", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Message_Title {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Message_Title", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_restoreCanceled {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_restoreCanceled", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_restoreFailedMsg1 {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_restoreFailedMsg1", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_restoreFailedMsg2 {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_restoreFailedMsg2", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_restoreFailedTitle {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_restoreFailedTitle", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_restoreProgressRestoreCanNotCompleted {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_restoreProgressRestoreCanNotCompleted", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_restoreProgressRestoreCompleted {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_restoreProgressRestoreCompleted", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_restoreProgressWaitRestoring {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_restoreProgressWaitRestoring", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_selectBackupFileTitle {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_selectBackupFileTitle", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_waitingBackingUpMsg {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_waitingBackingUpMsg", resourceCulture);
            }
        }
        
        public static string SelreRen_MainWindow_Window_Title {
            get {
                return ResourceManager.GetString("SelreRen_MainWindow_Window_Title", resourceCulture);
            }
        }
        
        public static string BelleRo_About_Button {
            get {
                return ResourceManager.GetString("BelleRo_About_Button", resourceCulture);
            }
        }
        
        public static string BelleRo_AboutBox_ContactUs {
            get {
                return ResourceManager.GetString("BelleRo_AboutBox_ContactUs", resourceCulture);
            }
        }
        
        public static string BelleRo_AboutBox_Copyright {
            get {
                return ResourceManager.GetString("BelleRo_AboutBox_Copyright", resourceCulture);
            }
        }
        
        public static string BelleRo_AboutBox_Description {
            get {
                return ResourceManager.GetString("BelleRo_AboutBox_Description", resourceCulture);
            }
        }
        
        public static string BelleRo_AboutBox_Title {
            get {
                return ResourceManager.GetString("BelleRo_AboutBox_Title", resourceCulture);
            }
        }
        
        public static string BelleRo_AboutBox_Version {
            get {
                return ResourceManager.GetString("BelleRo_AboutBox_Version", resourceCulture);
            }
        }
        
        public static string BelleRo_AboutBox_VersionLog {
            get {
                return ResourceManager.GetString("BelleRo_AboutBox_VersionLog", resourceCulture);
            }
        }
        
        public static string BelleRo_OkButton_Text {
            get {
                return ResourceManager.GetString("BelleRo_OkButton_Text", resourceCulture);
            }
        }
        
        public static string BelleRo_Title {
            get {
                return ResourceManager.GetString("BelleRo_Title", resourceCulture);
            }
        }
        
        public static string BelleRo_UpdateTCS_Button {
            get {
                return ResourceManager.GetString("BelleRo_UpdateTCS_Button", resourceCulture);
            }
        }
        
        public static string BelleRo_UpdateTCS_Message {
            get {
                return ResourceManager.GetString("BelleRo_UpdateTCS_Message", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_bnLogin_Text {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_bnLogin_Text", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_btnClose_Text {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_btnClose_Text", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_lblDemo_Text {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_lblDemo_Text", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_MessageBox_AnError {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_MessageBox_AnError", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_MessageBox_ErrorTitle {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_MessageBox_ErrorTitle", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_MessageBox_InvalidNumber {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_MessageBox_InvalidNumber", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_MessageBox_TCSCloseUpdating {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_MessageBox_TCSCloseUpdating", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_MessageBox_Title {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_MessageBox_Title", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_Result_UnableToDownload {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_Result_UnableToDownload", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_Result_VersionDataNotFound {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_Result_VersionDataNotFound", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap BelleRoEx_UpdaterForm_MELROREL_Splash {
            get {
                object obj = ResourceManager.GetObject("BelleRoEx_UpdaterForm_MELROREL_Splash", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_CheckingAvailableUpdates {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_CheckingAvailableUpdates", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_ConnectingToUpdateServer {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_ConnectingToUpdateServer", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_Done {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_Done", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_DownloadingUpdates {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_DownloadingUpdates", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_FileDownloadTime {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_FileDownloadTime", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_FilesUpdated {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_FilesUpdated", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_NoUpdate {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_NoUpdate", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_ReadingData {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_ReadingData", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_TimeLeft {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_TimeLeft", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_UnzippingUpdatePackage {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_UnzippingUpdatePackage", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_UpdatedSuccess {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_UpdatedSuccess", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_Updating {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_Updating", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdateLabel_ValidatingUpdate {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdateLabel_ValidatingUpdate", resourceCulture);
            }
        }
        
        public static string BelleRoEx_UpdaterForm_UpdatingProcessTerminated {
            get {
                return ResourceManager.GetString("BelleRoEx_UpdaterForm_UpdatingProcessTerminated", resourceCulture);
            }
        }
    }
}
