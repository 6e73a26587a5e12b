namespace TeltaTec.Resources {
    public partial class Strings {
        
        public static string TCS_LoginDialog_myExpanderLogin_tbUserName_ToolTip {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderLogin_tbUserName_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_btnCancel_Register {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_btnCancel_Register", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_btnRegister {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_btnRegister", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_cbSalutation_Dr {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_cbSalutation_Dr", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_cbSalutation_Mr {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_cbSalutation_Mr", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_cbSalutation_Mrs {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_cbSalutation_Mrs", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_cbSalutation_Ms {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_cbSalutation_Ms", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_cbxExistedAccount {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_cbxExistedAccount", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_Header {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_Header", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_LabelAccount {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_LabelAccount", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_LabelEmailAddress {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_LabelEmailAddress", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_LabelFirstName {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_LabelFirstName", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_LabelLastName {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_LabelLastName", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_LabelPassword {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_LabelPassword", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_LabelRegistrationCode {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_LabelRegistrationCode", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_LabelRetypePassword {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_LabelRetypePassword", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_LabelSalutation {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_LabelSalutation", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_LabelUserName {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_LabelUserName", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_tbAccountNumber_Register_ToolTip {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_tbAccountNumber_Register_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_tbAccountPassword_Register_ToolTip {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_tbAccountPassword_Register_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_tbEmailAddress_Register_ToolTip {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_tbEmailAddress_Register_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_tbFirstName_Register_ToolTip {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_tbFirstName_Register_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_tbLastName_Register_ToolTip {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_tbLastName_Register_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_tbPassword_Register_ToolTip {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_tbPassword_Register_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_tbRetypedPassword_Register_ToolTip {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_tbRetypedPassword_Register_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_LoginDialog_myExpanderRegister_tbUserName_Register_ToolTip {
            get {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderRegister_tbUserName_Register_ToolTip", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_btnEducate_tbEducate {
            get {
                return ResourceManager.GetString("TCS_MainWindow_btnEducate_tbEducate", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_btnOrder_tbOrder {
            get {
                return ResourceManager.GetString("TCS_MainWindow_btnOrder_tbOrder", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_btnScan_tbScan {
            get {
                return ResourceManager.GetString("TCS_MainWindow_btnScan_tbScan", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_btnSystem_tbSystem {
            get {
                return ResourceManager.GetString("TCS_MainWindow_btnSystem_tbSystem", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_ExitConfirmationMsg {
            get {
                return ResourceManager.GetString("TCS_MainWindow_ExitConfirmationMsg", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_NavigationPaneButtonContentForOrders {
            get {
                return ResourceManager.GetString("TCS_MainWindow_NavigationPaneButtonContentForOrders", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_NavigationPaneButtonContentForResources {
            get {
                return ResourceManager.GetString("TCS_MainWindow_NavigationPaneButtonContentForResources", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_NavigationPaneButtonContentForScans {
            get {
                return ResourceManager.GetString("TCS_MainWindow_NavigationPaneButtonContentForScans", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_NavigationPaneButtonContentForSystem {
            get {
                return ResourceManager.GetString("TCS_MainWindow_NavigationPaneButtonContentForSystem", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_RecoveryEmailLine1 {
            get {
                return ResourceManager.GetString("TCS_MainWindow_RecoveryEmailLine1", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_RecoveryEmailLine2_1 {
            get {
                return ResourceManager.GetString("TCS_MainWindow_RecoveryEmailLine2_1", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_RecoveryEmailLine2_2 {
            get {
                return ResourceManager.GetString("TCS_MainWindow_RecoveryEmailLine2_2", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_RecoveryEmailLine2_3 {
            get {
                return ResourceManager.GetString("TCS_MainWindow_RecoveryEmailLine2_3", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_RecoveryEmailLine3 {
            get {
                return ResourceManager.GetString("TCS_MainWindow_RecoveryEmailLine3", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_RecoveryEmailLine4_1 {
            get {
                return ResourceManager.GetString("TCS_MainWindow_RecoveryEmailLine4_1", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_RecoveryEmailLine4_2 {
            get {
                return ResourceManager.GetString("TCS_MainWindow_RecoveryEmailLine4_2", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_RecoveryEmailLine4_3 {
            get {
                return ResourceManager.GetString("TCS_MainWindow_RecoveryEmailLine4_3", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_Title {
            get {
                return ResourceManager.GetString("TCS_MainWindow_Title", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_Title_Hello {
            get {
                return ResourceManager.GetString("TCS_MainWindow_Title_Hello", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_UpdateDbMsg {
            get {
                return ResourceManager.GetString("TCS_MainWindow_UpdateDbMsg", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_UpdateProductsMsg {
            get {
                return ResourceManager.GetString("TCS_MainWindow_UpdateProductsMsg", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_UpdateResourceMsg {
            get {
                return ResourceManager.GetString("TCS_MainWindow_UpdateResourceMsg", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_Viewbox_architec {
            get {
                return ResourceManager.GetString("TCS_MainWindow_Viewbox_architec", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_Viewbox_backup {
            get {
                return ResourceManager.GetString("TCS_MainWindow_Viewbox_backup", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_Viewbox_both2 {
            get {
                return ResourceManager.GetString("TCS_MainWindow_Viewbox_both2", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_Viewbox_gaitscan {
            get {
                return ResourceManager.GetString("TCS_MainWindow_Viewbox_gaitscan", resourceCulture);
            }
        }
        
        public static string TCS_MainWindow_WaitForDbUpdateMsg {
            get {
                return ResourceManager.GetString("TCS_MainWindow_WaitForDbUpdateMsg", resourceCulture);
            }
        }
        
        public static string TCS_MessageBox_Title {
            get {
                return ResourceManager.GetString("TCS_MessageBox_Title", resourceCulture);
            }
        }
        
        public static string TCS_MessageBox_Title_Info {
            get {
                return ResourceManager.GetString("TCS_MessageBox_Title_Info", resourceCulture);
            }
        }
        
        public static string TCS_MyApp_EducationAnimation {
            get {
                return ResourceManager.GetString("TCS_MyApp_EducationAnimation", resourceCulture);
            }
        }
        
        public static string TCS_MyApp_ExitConfirmationMsg {
            get {
                return ResourceManager.GetString("TCS_MyApp_ExitConfirmationMsg", resourceCulture);
            }
        }
        
        public static string TCS_MyApp_HasWindowsUpdatesLoadingMsg {
            get {
                return ResourceManager.GetString("TCS_MyApp_HasWindowsUpdatesLoadingMsg", resourceCulture);
            }
        }
        
        public static string TCS_MyApp_HasWindowsUpdatesMsg {
            get {
                return ResourceManager.GetString("TCS_MyApp_HasWindowsUpdatesMsg", resourceCulture);
            }
        }
        
        public static string TCS_MyApp_HasWindowsUpdatesNextMsg {
            get {
                return ResourceManager.GetString("TCS_MyApp_HasWindowsUpdatesNextMsg", resourceCulture);
            }
        }
        
        public static string TCS_MyApp_HasWindowsUpdatesWarningMsg {
            get {
                return ResourceManager.GetString("TCS_MyApp_HasWindowsUpdatesWarningMsg", resourceCulture);
            }
        }
        
        public static string TCS_MyApp_MarketingResources {
            get {
                return ResourceManager.GetString("TCS_MyApp_MarketingResources", resourceCulture);
            }
        }
        
        public static string TCS_MyApp_MultipleInstanceMsg {
            get {
                return ResourceManager.GetString("TCS_MyApp_MultipleInstanceMsg", resourceCulture);
            }
        }
        
        public static string TCS_MyApp_TrainingVideo {
            get {
                return ResourceManager.GetString("TCS_MyApp_TrainingVideo", resourceCulture);
            }
        }
        
        public static string TCS_NetworkBrowser_MessageBox_ProblemNetwork {
            get {
                return ResourceManager.GetString("TCS_NetworkBrowser_MessageBox_ProblemNetwork", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_btnClear {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_btnClear", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_btnCreateOrderCommand {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_btnCreateOrderCommand", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_btnCreateSupplyOrderCommand {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_btnCreateSupplyOrderCommand", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_imgBackground_ImageSource {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_imgBackground_ImageSource", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_imgOrderShoes_Source {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_imgOrderShoes_Source", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_lblDOB {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_lblDOB", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_lblGender {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_lblGender", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_lblScanDate {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_lblScanDate", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_lblShoeSize {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_lblShoeSize", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoView_lblWeight {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoView_lblWeight", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoViewModel_Footwear {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoViewModel_Footwear", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoViewModel_Hosiery {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoViewModel_Hosiery", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoViewModel_inProgressMsg1 {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoViewModel_inProgressMsg1", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoViewModel_inProgressMsg2 {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoViewModel_inProgressMsg2", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoViewModel_noStaticScanMsg {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoViewModel_noStaticScanMsg", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoViewModel_Orthotic {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoViewModel_Orthotic", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderPatientInfoViewModel_PatientName {
            get {
                return ResourceManager.GetString("TCS_NewOrderPatientInfoViewModel_PatientName", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_btnAdd {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_btnAdd", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_btnBack {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_btnBack", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_btnCancel {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_btnCancel", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_btnClose {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_btnClose", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_btnComplete {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_btnComplete", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_btnNext {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_btnNext", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_cancelConfirmMsg {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_cancelConfirmMsg", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_cancelConfirmTitle {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_cancelConfirmTitle", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_pleaseSelectAddsMods {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_pleaseSelectAddsMods", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_pleaseSelectHosiery {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_pleaseSelectHosiery", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_pleaseSelectOrthotic {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_pleaseSelectOrthotic", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_pleaseSelectShoe {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_pleaseSelectShoe", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderView_pleaseSelectSupplies {
            get {
                return ResourceManager.GetString("TCS_NewOrderView_pleaseSelectSupplies", resourceCulture);
            }
        }
        
        public static string TCS_NewOrderViewModel_OrderRefNo_Message {
            get {
                return ResourceManager.GetString("TCS_NewOrderViewModel_OrderRefNo_Message", resourceCulture);
            }
        }
        
        public static string TCS_Order_Partial_Footwear {
            get {
                return ResourceManager.GetString("TCS_Order_Partial_Footwear", resourceCulture);
            }
        }
        
        public static string TCS_Order_Partial_Orthotic {
            get {
                return ResourceManager.GetString("TCS_Order_Partial_Orthotic", resourceCulture);
            }
        }
        
        public static string TCS_Order_Partial_Supply {
            get {
                return ResourceManager.GetString("TCS_Order_Partial_Supply", resourceCulture);
            }
        }
        
        public static string TCS_Order_Partial_Torsalia {
            get {
                return ResourceManager.GetString("TCS_Order_Partial_Torsalia", resourceCulture);
            }
        }
        
        public static string TCS_OrderDataService_ControlOption {
            get {
                return ResourceManager.GetString("TCS_OrderDataService_ControlOption", resourceCulture);
            }
        }
        
        public static string TCS_OrderDataService_Information {
            get {
                return ResourceManager.GetString("TCS_OrderDataService_Information", resourceCulture);
            }
        }
        
        public static string TCS_OrderDataService_Left {
            get {
                return ResourceManager.GetString("TCS_OrderDataService_Left", resourceCulture);
            }
        }
        
        public static string TCS_OrderDataService_OrderNotes {
            get {
                return ResourceManager.GetString("TCS_OrderDataService_OrderNotes", resourceCulture);
            }
        }
        
        public static string TCS_OrderDataService_Right {
            get {
                return ResourceManager.GetString("TCS_OrderDataService_Right", resourceCulture);
            }
        }
        
        public static string TCS_OrderDataService_Topcover {
            get {
                return ResourceManager.GetString("TCS_OrderDataService_Topcover", resourceCulture);
            }
        }
        
        public static string TCS_OrderDataService_WaitingConnection {
            get {
                return ResourceManager.GetString("TCS_OrderDataService_WaitingConnection", resourceCulture);
            }
        }
        
        public static string TCS_OrderFunctions_MessageBox_DeleteFailed {
            get {
                return ResourceManager.GetString("TCS_OrderFunctions_MessageBox_DeleteFailed", resourceCulture);
            }
        }
        
        public static string TCS_OrderFunctions_MessageBox_DeleteOrder {
            get {
                return ResourceManager.GetString("TCS_OrderFunctions_MessageBox_DeleteOrder", resourceCulture);
            }
        }
        
        public static string TCS_OrderFunctions_MessageBox_DeleteScan {
            get {
                return ResourceManager.GetString("TCS_OrderFunctions_MessageBox_DeleteScan", resourceCulture);
            }
        }
        
        public static string TCS_OrderFunctions_MessageBox_MELRORELConnectedSuccessfully {
            get {
                return ResourceManager.GetString("TCS_OrderFunctions_MessageBox_MELRORELConnectedSuccessfully", resourceCulture);
            }
        }
        
        public static string TCS_OrderFunctions_MessageBox_MELRORELConnectedSuccessfullySendAllOrders {
            get {
                return ResourceManager.GetString("TCS_OrderFunctions_MessageBox_MELRORELConnectedSuccessfullySendAllOrders", resourceCulture);
            }
        }
        
        public static string TCS_OrderingSystemHelper_WaitingConnection {
            get {
                return ResourceManager.GetString("TCS_OrderingSystemHelper_WaitingConnection", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_dataTriggerEdit {
            get {
                return ResourceManager.GetString("TCS_OrderListView_dataTriggerEdit", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_dataTriggerView {
            get {
                return ResourceManager.GetString("TCS_OrderListView_dataTriggerView", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_lblOrderNumber {
            get {
                return ResourceManager.GetString("TCS_OrderListView_lblOrderNumber", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_lblOrders {
            get {
                return ResourceManager.GetString("TCS_OrderListView_lblOrders", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_lblShippedOn {
            get {
                return ResourceManager.GetString("TCS_OrderListView_lblShippedOn", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_lblShipVia {
            get {
                return ResourceManager.GetString("TCS_OrderListView_lblShipVia", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_lblTrackNumber {
            get {
                return ResourceManager.GetString("TCS_OrderListView_lblTrackNumber", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_SearchOrder {
            get {
                return ResourceManager.GetString("TCS_OrderListView_SearchOrder", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_titleCopy {
            get {
                return ResourceManager.GetString("TCS_OrderListView_titleCopy", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_titleDelete {
            get {
                return ResourceManager.GetString("TCS_OrderListView_titleDelete", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_titleDonotSend {
            get {
                return ResourceManager.GetString("TCS_OrderListView_titleDonotSend", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_titlePrint {
            get {
                return ResourceManager.GetString("TCS_OrderListView_titlePrint", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_titleSend {
            get {
                return ResourceManager.GetString("TCS_OrderListView_titleSend", resourceCulture);
            }
        }
        
        public static string TCS_OrderListView_txtSearchWaterMarked {
            get {
                return ResourceManager.GetString("TCS_OrderListView_txtSearchWaterMarked", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_changePendingOrderConfirmMsg {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_changePendingOrderConfirmMsg", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_createNewOrderConfitmMsg {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_createNewOrderConfitmMsg", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_deleteOrderConfirmMsg {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_deleteOrderConfirmMsg", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_SendConfirmMsg {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_SendConfirmMsg", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleBase {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleBase", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleByCategory {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleByCategory", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleByDate {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleByDate", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleByStatus {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleByStatus", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleFootwear {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleFootwear", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleHosiery {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleHosiery", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleLastWeek {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleLastWeek", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleOlder {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleOlder", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleOrderSummary {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleOrderSummary", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleOrthotic {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleOrthotic", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleSupply {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleSupply", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleThisWeek {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleThisWeek", resourceCulture);
            }
        }
        
        public static string TCS_OrderListViewModel_titleTwoWeeksAgo {
            get {
                return ResourceManager.GetString("TCS_OrderListViewModel_titleTwoWeeksAgo", resourceCulture);
            }
        }
        
        public static string TCS_OrderPrintDialog_btnCancel {
            get {
                return ResourceManager.GetString("TCS_OrderPrintDialog_btnCancel", resourceCulture);
            }
        }
        
        public static string TCS_OrderPrintDialog_btnPrint {
            get {
                return ResourceManager.GetString("TCS_OrderPrintDialog_btnPrint", resourceCulture);
            }
        }
        
        public static string TCS_OrderPrintDialog_OrderPrintDialogText {
            get {
                return ResourceManager.GetString("TCS_OrderPrintDialog_OrderPrintDialogText", resourceCulture);
            }
        }
        
        public static string TCS_OrderPrintDialog_Title {
            get {
                return ResourceManager.GetString("TCS_OrderPrintDialog_Title", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticAddMod_contraindication {
            get {
                return ResourceManager.GetString("TCS_OrthoticAddMod_contraindication", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticAddMod_description {
            get {
                return ResourceManager.GetString("TCS_OrthoticAddMod_description", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticAddMod_forUseDescription {
            get {
                return ResourceManager.GetString("TCS_OrthoticAddMod_forUseDescription", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticAddMod_labRecommendatin {
            get {
                return ResourceManager.GetString("TCS_OrthoticAddMod_labRecommendatin", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticAddMod_pleaseNote {
            get {
                return ResourceManager.GetString("TCS_OrthoticAddMod_pleaseNote", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticAddMod_showAllInOneView {
            get {
                return ResourceManager.GetString("TCS_OrthoticAddMod_showAllInOneView", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticAddModDetailBilateral_left {
            get {
                return ResourceManager.GetString("TCS_OrthoticAddModDetailBilateral_left", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticAddModDetailBilateral_right {
            get {
                return ResourceManager.GetString("TCS_OrthoticAddModDetailBilateral_right", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticDescriptionView_lblControlOption {
            get {
                return ResourceManager.GetString("TCS_OrthoticDescriptionView_lblControlOption", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticDescriptionView_lblLenght {
            get {
                return ResourceManager.GetString("TCS_OrthoticDescriptionView_lblLenght", resourceCulture);
            }
        }
        
        public static string TCS_OrthoticDescriptionView_lblPatientSelection {
            get {
                return ResourceManager.GetString("TCS_OrthoticDescriptionView_lblPatientSelection", resourceCulture);
            }
        }
    }
}
