namespace TeltaTec.Resources {
    public partial class Strings {
        
        public static string TCS_FluentRibbonControl_btnFullScreenResources {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnFullScreenResources", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnGoToReviewFB {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnGoToReviewFB", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnGoToReviewGS {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnGoToReviewGS", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnHelp {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnHelp", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnHelpDesk {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnHelpDesk", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnImportGS {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnImportGS", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnLocalPressure {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnLocalPressure", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnLocalPressure2 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnLocalPressure2", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnMaxOfMax {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnMaxOfMax", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnMeasure {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnMeasure", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewAccontToolTipWhenFinished {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewAccontToolTipWhenFinished", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewAccount {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewAccount", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewAccountToolTipWhenStarted {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewAccountToolTipWhenStarted", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewOrder {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewOrder", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewOrderFB {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewOrderFB", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewOrderGS {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewOrderGS", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewOrderToolTipWhenFinished {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewOrderToolTipWhenFinished", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewOrderToolTipWhenStarted {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewOrderToolTipWhenStarted", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewPatient {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewPatient", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewRegistration {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewRegistration", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewRegistrationToolTipWhenFinished {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewRegistrationToolTipWhenFinished", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewRegistrationToolTipWhenStarted {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewRegistrationToolTipWhenStarted", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNewScan {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNewScan", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnNormalLayout {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnNormalLayout", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnOpenOrder {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnOpenOrder", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnOpenScan {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnOpenScan", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnOrderList {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnOrderList", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnOrderSendScanToReview {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnOrderSendScanToReview", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnOrderUpdate {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnOrderUpdate", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnOverlay {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnOverlay", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPageFirst {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPageFirst", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPageLast {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPageLast", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPageNext {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPageNext", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPagePrev {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPagePrev", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPopOutWindow {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPopOutWindow", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPostural {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPostural", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPrintCompareScan {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPrintCompareScan", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPrintLabel {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPrintLabel", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPrintLayout {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPrintLayout", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPrintReport {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPrintReport", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnPrintReportPDF {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnPrintReportPDF", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnRealTime {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnRealTime", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnRealTimeGraph {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnRealTimeGraph", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnRealTimeGraphHeaderPause {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnRealTimeGraphHeaderPause", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnRealTimeGraphHeaderPlay {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnRealTimeGraphHeaderPlay", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnRealTimeHeaderPause {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnRealTimeHeaderPause", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnRealTimeHeaderPlay {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnRealTimeHeaderPlay", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnReportFB {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnReportFB", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnReportGoToReviewFB {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnReportGoToReviewFB", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnReportGoToReviewGS {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnReportGoToReviewGS", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnReportGS {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnReportGS", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnReportSendScanToReviewFB {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnReportSendScanToReviewFB", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnReportSendScanToReviewGS {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnReportSendScanToReviewGS", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnRestoreDB {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnRestoreDB", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnReviewSendScanToReview {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnReviewSendScanToReview", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnRotate {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnRotate", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnScanReviewUpdate {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnScanReviewUpdate", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnSendScanToReviewFB {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnSendScanToReviewFB", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnSendScanToReviewGS {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnSendScanToReviewGS", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnSendSuspendOrder {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnSendSuspendOrder", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnStatic {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnStatic", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnStockStatusUpdate {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnStockStatusUpdate", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnStyle1 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnStyle1", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnSwitchUser {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnSwitchUser", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnSwitchUserToolTipWhenFinished {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnSwitchUserToolTipWhenFinished", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnSwitchUserToolTipWhenStarted1 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnSwitchUserToolTipWhenStarted1", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnSwitchUserToolTipWhenStarted2 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnSwitchUserToolTipWhenStarted2", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnSystemSettings {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnSystemSettings", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnUpdateLicense {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnUpdateLicense", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_btnZoneGroup13 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_btnZoneGroup13", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_cbCOPLine {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_cbCOPLine", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_cbFootAxis {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_cbFootAxis", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_cbGaitAnalysis {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_cbGaitAnalysis", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_cbOptimalCOP {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_cbOptimalCOP", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_cbsOverlay {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_cbsOverlay", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_cbZoneCOP {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_cbZoneCOP", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_cbZoneMOP {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_cbZoneMOP", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_LoadFlatbedReportInfo {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_LoadFlatbedReportInfo", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_LoadGaitScanReportInfo {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_LoadGaitScanReportInfo", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_LoadShoeSizeReportInfo {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_LoadShoeSizeReportInfo", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_NoPendingOrderSendMsg {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_NoPendingOrderSendMsg", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_OrderUpdateSucceededMsg {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_OrderUpdateSucceededMsg", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rb100 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rb100", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rb150 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rb150", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rb75 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rb75", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rbPageWidth {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rbPageWidth", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rbWholePage {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rbWholePage", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbFlatbed_DisplayOptions {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbFlatbed_DisplayOptions", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbGaitScan_AdvancedDisplayOptions {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbGaitScan_AdvancedDisplayOptions", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbGaitScan_AdvancedStyles {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbGaitScan_AdvancedStyles", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbGaitScan_Analytics {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbGaitScan_Analytics", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbGaitScan_ChartOptions {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbGaitScan_ChartOptions", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbGaitScan_DisplayMode {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbGaitScan_DisplayMode", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbGaitScan_PlaybackMode {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbGaitScan_PlaybackMode", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbGaitScan_ScanType {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbGaitScan_ScanType", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbOrderScantoReview {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbOrderScantoReview", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbReportScantoReviewFB {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbReportScantoReviewFB", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbReportScantoReviewGS {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbReportScantoReviewGS", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbScan {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbScan", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbScantoReviewFB {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbScantoReviewFB", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbScantoReviewGS {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbScantoReviewGS", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbsCompare_Flatbed {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbsCompare_Flatbed", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbsReport_DisplayOption {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbsReport_DisplayOption", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbsReport_General {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbsReport_General", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rgbsReport_ZoomOption {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rgbsReport_ZoomOption", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rhgHelp {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rhgHelp", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rogClinicConsole {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rogClinicConsole", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rogOrder {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rogOrder", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rogStockStatus {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rogStockStatus", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rpgPatient {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rpgPatient", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rsgAccount {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rsgAccount", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_rsgDBMaintenance {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_rsgDBMaintenance", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_ScanReviewUpdateSucceededMsg {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_ScanReviewUpdateSucceededMsg", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_SendAllOrdersMsg1 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_SendAllOrdersMsg1", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_SendAllOrdersMsg2 {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_SendAllOrdersMsg2", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_SendReviewCommentsSucceededMsg {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_SendReviewCommentsSucceededMsg", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_StockStatusUpdateSucceededMsg {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_StockStatusUpdateSucceededMsg", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_tabCompare {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_tabCompare", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_tabGaitScan_Advanced {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_tabGaitScan_Advanced", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_tabHelp {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_tabHelp", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_tabOrder {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_tabOrder", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_tabReport {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_tabReport", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_tabResources {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_tabResources", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_tabReview {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_tabReview", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_tabScan {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_tabScan", resourceCulture);
            }
        }
        
        public static string TCS_FluentRibbonControl_tabSystem {
            get {
                return ResourceManager.GetString("TCS_FluentRibbonControl_tabSystem", resourceCulture);
            }
        }
        
        public static string TCS_FootwearDescriptionView_lblColors {
            get {
                return ResourceManager.GetString("TCS_FootwearDescriptionView_lblColors", resourceCulture);
            }
        }
        
        public static string TCS_FootwearDescriptionView_lblFeatures {
            get {
                return ResourceManager.GetString("TCS_FootwearDescriptionView_lblFeatures", resourceCulture);
            }
        }
        
        public static string TCS_FootwearDescriptionView_lblGender {
            get {
                return ResourceManager.GetString("TCS_FootwearDescriptionView_lblGender", resourceCulture);
            }
        }
        
        public static string TCS_FootwearDescriptionView_lblType {
            get {
                return ResourceManager.GetString("TCS_FootwearDescriptionView_lblType", resourceCulture);
            }
        }
        
        public static string TCS_FootwearDescriptionView_lblWidths {
            get {
                return ResourceManager.GetString("TCS_FootwearDescriptionView_lblWidths", resourceCulture);
            }
        }
        
        public static string TCS_FootwearOrderView_btnEdit {
            get {
                return ResourceManager.GetString("TCS_FootwearOrderView_btnEdit", resourceCulture);
            }
        }
        
        public static string TCS_FootwearOrderView_btnRemove {
            get {
                return ResourceManager.GetString("TCS_FootwearOrderView_btnRemove", resourceCulture);
            }
        }
        
        public static string TCS_FootwearOrderView_lblFootwearOrder {
            get {
                return ResourceManager.GetString("TCS_FootwearOrderView_lblFootwearOrder", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_chkShowAllSizes {
            get {
                return ResourceManager.GetString("TCS_FootwearView_chkShowAllSizes", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_lblOptions {
            get {
                return ResourceManager.GetString("TCS_FootwearView_lblOptions", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_lblOrthotic {
            get {
                return ResourceManager.GetString("TCS_FootwearView_lblOrthotic", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_lblStockStatus {
            get {
                return ResourceManager.GetString("TCS_FootwearView_lblStockStatus", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_toolTipStockInfo {
            get {
                return ResourceManager.GetString("TCS_FootwearView_toolTipStockInfo", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_txtColorsAvailable {
            get {
                return ResourceManager.GetString("TCS_FootwearView_txtColorsAvailable", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_txtDefaultOrthotic {
            get {
                return ResourceManager.GetString("TCS_FootwearView_txtDefaultOrthotic", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_viewTitleEURSize {
            get {
                return ResourceManager.GetString("TCS_FootwearView_viewTitleEURSize", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_viewTitleItemNumber {
            get {
                return ResourceManager.GetString("TCS_FootwearView_viewTitleItemNumber", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_viewTitleStockStatus {
            get {
                return ResourceManager.GetString("TCS_FootwearView_viewTitleStockStatus", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_viewTitleUSSize {
            get {
                return ResourceManager.GetString("TCS_FootwearView_viewTitleUSSize", resourceCulture);
            }
        }
        
        public static string TCS_FootwearView_viewTitleWidth {
            get {
                return ResourceManager.GetString("TCS_FootwearView_viewTitleWidth", resourceCulture);
            }
        }
        
        public static string TCS_FootwearViewModel_optionNoOrthoticAssigned {
            get {
                return ResourceManager.GetString("TCS_FootwearViewModel_optionNoOrthoticAssigned", resourceCulture);
            }
        }
        
        public static string TCS_FootwearViewModel_optionRecommended {
            get {
                return ResourceManager.GetString("TCS_FootwearViewModel_optionRecommended", resourceCulture);
            }
        }
        
        public static string TCS_FootwearViewModel_optionSelectOrthotic {
            get {
                return ResourceManager.GetString("TCS_FootwearViewModel_optionSelectOrthotic", resourceCulture);
            }
        }
        
        public static string TCS_FootwearViewModel_optionShellOnly {
            get {
                return ResourceManager.GetString("TCS_FootwearViewModel_optionShellOnly", resourceCulture);
            }
        }
        
        public static string TCS_FootwearViewModel_titleFootwear {
            get {
                return ResourceManager.GetString("TCS_FootwearViewModel_titleFootwear", resourceCulture);
            }
        }
        
        public static string TCS_GaitScanFunctions_MessageBox_AtLeastOneScan {
            get {
                return ResourceManager.GetString("TCS_GaitScanFunctions_MessageBox_AtLeastOneScan", resourceCulture);
            }
        }
        
        public static string TCS_GaitScanFunctions_MessageBox_DeleteFailed {
            get {
                return ResourceManager.GetString("TCS_GaitScanFunctions_MessageBox_DeleteFailed", resourceCulture);
            }
        }
        
        public static string TCS_GaitScanFunctions_MessageBox_DeleteScan {
            get {
                return ResourceManager.GetString("TCS_GaitScanFunctions_MessageBox_DeleteScan", resourceCulture);
            }
        }
        
        public static string TCS_GaitScanFunctions_MessageBox_For {
            get {
                return ResourceManager.GetString("TCS_GaitScanFunctions_MessageBox_For", resourceCulture);
            }
        }
    }
}
