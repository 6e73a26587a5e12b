namespace TeltaTec.Resources {
    public partial class Strings {

        public static string TCS_UserMaintenanceControl_lblAddress1 {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblAddress1", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblAddress2 {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblAddress2", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblAddress3 {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblAddress3", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblCellPhone {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblCellPhone", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblCity {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblCity", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblClinic {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblClinic", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblContacts {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblContacts", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblCountry {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblCountry", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblEmailAddress1 {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblEmailAddress1", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblEmailAddress2 {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblEmailAddress2", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblFax {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblFax", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblFirstName {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblFirstName", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblGender {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblGender", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblLastName {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblLastName", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblPassword {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblPassword", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblPersonalInfo {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblPersonalInfo", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblPhone1 {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblPhone1", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblPhone2 {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblPhone2", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblRetypePassword {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblRetypePassword", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblSalutation {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblSalutation", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblStateProvince {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblStateProvince", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblUserName {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblUserName", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_lblZipPostalCode {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_lblZipPostalCode", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_MessageBox_AdminUser {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_MessageBox_AdminUser", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_MessageBox_SaveSuccess {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_MessageBox_SaveSuccess", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_MessageBox_ElveVanNotAvailable {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_MessageBox_ElveVanNotAvailable", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_tbAccountNumber_Tip {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_tbAccountNumber_Tip", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_tbClinic_Tip {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_tbClinic_Tip", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_tbEmail1_Tip {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_tbEmail1_Tip", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_tbEmail2_Tip {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_tbEmail2_Tip", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_tbFirstName_Tip {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_tbFirstName_Tip", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_tbLastName_Tip {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_tbLastName_Tip", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_tbPassword_Tip {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_tbPassword_Tip", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_tbRetypedPassword_Tip {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_tbRetypedPassword_Tip", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceControl_tbUserName_Tip {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceControl_tbUserName_Tip", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceRibbonControl_btnCancelAccount_Header {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceRibbonControl_btnCancelAccount_Header", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceRibbonControl_btnDeleteAccount_Header {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceRibbonControl_btnDeleteAccount_Header", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceRibbonControl_btnSaveAccount_Header {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceRibbonControl_btnSaveAccount_Header", resourceCulture);
            }
        }
        
        public static string TCS_UserMaintenanceRibbonControl_tabSystem_Header {
            get {
                return ResourceManager.GetString("TCS_UserMaintenanceRibbonControl_tabSystem_Header", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_lblNewUserName {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_lblNewUserName", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_lblOldUserName {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_lblOldUserName", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_MessageBox_CannotFindUserName {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_MessageBox_CannotFindUserName", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_MessageBox_ChangingUserNameFailed {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_MessageBox_ChangingUserNameFailed", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_MessageBox_ConnectInternet {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_MessageBox_ConnectInternet", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_MessageBox_ElveVanIsNotAvailable {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_MessageBox_ElveVanIsNotAvailable", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_MessageBox_UserNameCannotChanged {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_MessageBox_UserNameCannotChanged", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_MessageBox_UserNameChangeFailed {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_MessageBox_UserNameChangeFailed", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_MessageBox_UserNameHasBeenChanged {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_MessageBox_UserNameHasBeenChanged", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_tbNewUserName_ToolTip {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_tbNewUserName_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_UserNameMaintenanceControl_tbOldUserName_ToolTip {
            get {
                return ResourceManager.GetString("TCS_UserNameMaintenanceControl_tbOldUserName_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_UsersListExpanderControl_MessageBox_NoPermissionDelete {
            get {
                return ResourceManager.GetString("TCS_UsersListExpanderControl_MessageBox_NoPermissionDelete", resourceCulture);
            }
        }
        
        public static string TCS_UsersListExpanderControl_milAddNewPractitioner_Header {
            get {
                return ResourceManager.GetString("TCS_UsersListExpanderControl_milAddNewPractitioner_Header", resourceCulture);
            }
        }
        
        public static string TCS_UsersListExpanderControl_milDeleteExistingPractitioner_Header {
            get {
                return ResourceManager.GetString("TCS_UsersListExpanderControl_milDeleteExistingPractitioner_Header", resourceCulture);
            }
        }
        
        public static string TCS_UsersListExpanderControl_milEditExistingPractitioner_Header {
            get {
                return ResourceManager.GetString("TCS_UsersListExpanderControl_milEditExistingPractitioner_Header", resourceCulture);
            }
        }
        
        public static string TCS_UsersListExpanderControl_myExpander_Header {
            get {
                return ResourceManager.GetString("TCS_UsersListExpanderControl_myExpander_Header", resourceCulture);
            }
        }
        
        public static string TCS_VisifireChartControl_Title_Text_Foot {
            get {
                return ResourceManager.GetString("TCS_VisifireChartControl_Title_Text_Foot", resourceCulture);
            }
        }
        
        public static string TCS_VisifireChartControl_Title_Text_Left {
            get {
                return ResourceManager.GetString("TCS_VisifireChartControl_Title_Text_Left", resourceCulture);
            }
        }
        
        public static string TCS_VisifireChartControl_Title_Text_MaxPressureTime {
            get {
                return ResourceManager.GetString("TCS_VisifireChartControl_Title_Text_MaxPressureTime", resourceCulture);
            }
        }
        
        public static string TCS_VisifireChartControl_Title_Text_Right {
            get {
                return ResourceManager.GetString("TCS_VisifireChartControl_Title_Text_Right", resourceCulture);
            }
        }
        
        public static string TCS_VisifireChartControl_Title_Text_MELRORELPressureTime {
            get {
                return ResourceManager.GetString("TCS_VisifireChartControl_Title_Text_MELRORELPressureTime", resourceCulture);
            }
        }
        
        public static string TCS_VisifireChartControl_xAxis_Title {
            get {
                return ResourceManager.GetString("TCS_VisifireChartControl_xAxis_Title", resourceCulture);
            }
        }
        
        public static string TCS_VisifireChartControl_yAxis_Title {
            get {
                return ResourceManager.GetString("TCS_VisifireChartControl_yAxis_Title", resourceCulture);
            }
        }

        public static string TCS_WizardViewModelBase_titleBase {
            get {
                return ResourceManager.GetString("TCS_WizardViewModelBase_titleBase", resourceCulture);
            }
        }
        
        public static string TCS_WizardViewModelBase_titleOrderSummary {
            get {
                return ResourceManager.GetString("TCS_WizardViewModelBase_titleOrderSummary", resourceCulture);
            }
        }

        public static string TCS_XceedChartControl_lblLeft_Text {
            get {
                return ResourceManager.GetString("TCS_XceedChartControl_lblLeft_Text", resourceCulture);
            }
        }
        
        public static string TCS_XceedChartControl_lblRight_Text {
            get {
                return ResourceManager.GetString("TCS_XceedChartControl_lblRight_Text", resourceCulture);
            }
        }

        public static string TCSInstaller_MainWindow_AgreementText1 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText1", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText10 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText10", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText11 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText11", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText12 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText12", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText13 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText13", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText14 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText14", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText15 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText15", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText16 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText16", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText17 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText17", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText18 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText18", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText19 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText19", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText2 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText2", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText20 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText20", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText21 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText21", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText22 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText22", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText23 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText23", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText24 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText24", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText25 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText25", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText26 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText26", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText27 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText27", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText28 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText28", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText29 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText29", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText3 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText3", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText30 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText30", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText31 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText31", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText32 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText32", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText33 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText33", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText34 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText34", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText35 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText35", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText36 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText36", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText37 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText37", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText38 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText38", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText39 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText39", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText4 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText4", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText40 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText40", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText41 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText41", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText42 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText42", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText43 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText43", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText44 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText44", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText45 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText45", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText5 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText5", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText6 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText6", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText7 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText7", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText8 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText8", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_AgreementText9 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_AgreementText9", resourceCulture);
            }
        }

        public static string TCSInstaller_MainWindow_btnCancelInstallation {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_btnCancelInstallation", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_btnCancelUserAgreement {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_btnCancelUserAgreement", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_btnFinish {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_btnFinish", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_btnInstall {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_btnInstall", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_btnProceed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_btnProceed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_CLIENT_INSTALL_OK {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_CLIENT_INSTALL_OK", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_DatabaseFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_DatabaseFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_DatabaseSuccess {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_DatabaseSuccess", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_Done {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_Done", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_Helper_UpdatingProducts {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_Helper_UpdatingProducts", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap TCSInstaller_MainWindow_imgBackground {
            get {
                object obj = ResourceManager.GetObject("TCSInstaller_MainWindow_imgBackground", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string TCSInstaller_MainWindow_InstallingFailed {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_InstallingFailed", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_LanguageChinese {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_LanguageChinese", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblClientSummary_ClientInstallation {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblClientSummary_ClientInstallation", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_AddingPortFirwall {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_AddingPortFirwall", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_AddPortFireWall {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_AddPortFireWall", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_AssigningPort {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_AssigningPort", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_AttachingDatabase {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_AttachingDatabase", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_CheckingPort {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_CheckingPort", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_ClosingConnection {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_ClosingConnection", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_CreatingDatabase {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_CreatingDatabase", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_CreatingObjects {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_CreatingObjects", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_DetachingDatabase {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_DetachingDatabase", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_EnablingTCP {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_EnablingTCP", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_InstallingSQLExpress {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_InstallingSQLExpress", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_InstallingSQLExpressUpdate {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_InstallingSQLExpressUpdate", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_MaintainingDatabase {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_MaintainingDatabase", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_PopupData {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_PopupData", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_RenameDatabaseFile {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_RenameDatabaseFile", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_Service {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_Service", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_Service1 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_Service1", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_SettingTCP {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_SettingTCP", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_Starting {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_Starting", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_Starting1 {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_Starting1", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_Text {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_Text", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_UninstallingSQLExpress {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_UninstallingSQLExpress", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_UninstallingSQLExpressUpdate {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_UninstallingSQLExpressUpdate", resourceCulture);
            }
        }
        
        public static string TCSInstaller_MainWindow_lblInfoSQLInstallation_UpdatingResources {
            get {
                return ResourceManager.GetString("TCSInstaller_MainWindow_lblInfoSQLInstallation_UpdatingResources", resourceCulture);
            }
        }
    }
}
