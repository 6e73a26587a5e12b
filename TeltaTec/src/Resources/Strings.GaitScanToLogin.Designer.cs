namespace TeltaTec.Resources
{
    public partial class Strings
    {

        public static string TCS_GaitScanFunctions_MessageBox_NotComparable
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanFunctions_MessageBox_NotComparable", resourceCulture);
            }
        }

        public static string TCS_GaitScanFunctions_Optimal_Scan
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanFunctions_Optimal_Scan", resourceCulture);
            }
        }

        public static string TCS_GaitScanFunctions_Pronator_Scan
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanFunctions_Pronator_Scan", resourceCulture);
            }
        }

        public static string TCS_GaitScanFunctions_Supinator_Scan
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanFunctions_Supinator_Scan", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnAutoSave_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnAutoSave_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnCancel_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnCancel_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnCapture_Header_Capture
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnCapture_Header_Capture", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnCapture_Header_ReCapture
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnCapture_Header_ReCapture", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnHelp_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnHelp_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnOnlyStatic_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnOnlyStatic_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnPostural_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnPostural_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnPreviewDynamic_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnPreviewDynamic_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnPreviewStatic_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnPreviewStatic_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnReScanLeft_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnReScanLeft_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnReScanRight_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnReScanRight_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnRotate_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnRotate_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnSave_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnSave_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnScanLeft_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnScanLeft_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnScanRight_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnScanRight_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnStatic_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnStatic_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_btnVoice_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_btnVoice_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_Done
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_Done", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_Leftfoot
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_Leftfoot", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_PleaseWalk
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_PleaseWalk", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_Postural
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_Postural", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_ReScanLeftFoot
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_ReScanLeftFoot", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_ReScanRightFoot
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_ReScanRightFoot", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_Righfoot
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_Righfoot", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_ScanLeftFoot
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_ScanLeftFoot", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_ScanRightFoot
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_ScanRightFoot", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_DialogText_Static
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_DialogText_Static", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_AutoSaveCancelled
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_AutoSaveCancelled", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_Done
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_Done", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_DynamicScanning
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_DynamicScanning", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_PosturalCancelled
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_PosturalCancelled", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_PosturalScanning
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_PosturalScanning", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_PosturalScanwillStartin
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_PosturalScanwillStartin", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_SavingAdditionalInfo
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_SavingAdditionalInfo", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_SavingScan
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_SavingScan", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_Scanwillbesavedin
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_Scanwillbesavedin", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_Seconds
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_Seconds", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_StaticCancelled
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_StaticCancelled", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_StaticScanning
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_StaticScanning", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_lblProgress_UnableToSave
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_lblProgress_UnableToSave", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_rsgOption_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_rsgOption_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_rsgPreview_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_rsgPreview_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_rsgSave_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_rsgSave_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_rsgStatic_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_rsgStatic_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_tbDialogMessage_Text_FailedToSave
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_tbDialogMessage_Text_FailedToSave", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_tbDialogMessage_Text_Save
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_tbDialogMessage_Text_Save", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_tbItemScan_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_tbItemScan_Header", resourceCulture);
            }
        }

        public static string TCS_GaitScanningDialog_Title
        {
            get
            {
                return ResourceManager.GetString("TCS_GaitScanningDialog_Title", resourceCulture);
            }
        }

        public static string TCS_Globals_FoamPlaster
        {
            get
            {
                return ResourceManager.GetString("TCS_Globals_FoamPlaster", resourceCulture);
            }
        }

        public static string TCS_Globals_FoamPlasterDesc
        {
            get
            {
                return ResourceManager.GetString("TCS_Globals_FoamPlasterDesc", resourceCulture);
            }
        }

        public static string TCS_Globals_Rush
        {
            get
            {
                return ResourceManager.GetString("TCS_Globals_Rush", resourceCulture);
            }
        }

        public static string TCS_Globals_RushDesc
        {
            get
            {
                return ResourceManager.GetString("TCS_Globals_RushDesc", resourceCulture);
            }
        }

        public static string TCS_Globals_Shoes
        {
            get
            {
                return ResourceManager.GetString("TCS_Globals_Shoes", resourceCulture);
            }
        }

        public static string TCS_Globals_ShoesDesc
        {
            get
            {
                return ResourceManager.GetString("TCS_Globals_ShoesDesc", resourceCulture);
            }
        }

        public static string TCS_GsDataBaseImportDialog_btnBack
        {
            get
            {
                return ResourceManager.GetString("TCS_GsDataBaseImportDialog_btnBack", resourceCulture);
            }
        }

        public static string TCS_GsDataBaseImportDialog_btnCancel
        {
            get
            {
                return ResourceManager.GetString("TCS_GsDataBaseImportDialog_btnCancel", resourceCulture);
            }
        }

        public static string TCS_GsDataBaseImportDialog_btnImport
        {
            get
            {
                return ResourceManager.GetString("TCS_GsDataBaseImportDialog_btnImport", resourceCulture);
            }
        }

        public static string TCS_GsDataBaseImportDialog_btnNext
        {
            get
            {
                return ResourceManager.GetString("TCS_GsDataBaseImportDialog_btnNext", resourceCulture);
            }
        }

        public static string TCS_GsDataBaseImportDialog_CancelImportMsg
        {
            get
            {
                return ResourceManager.GetString("TCS_GsDataBaseImportDialog_CancelImportMsg", resourceCulture);
            }
        }

        public static string TCS_GsDataBaseImportDialog_MessageTitle
        {
            get
            {
                return ResourceManager.GetString("TCS_GsDataBaseImportDialog_MessageTitle", resourceCulture);
            }
        }

        public static string TCS_GsDataBaseImportDialog_Title
        {
            get
            {
                return ResourceManager.GetString("TCS_GsDataBaseImportDialog_Title", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_btnBrowse
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_btnBrowse", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_btnLogin
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_btnLogin", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_btnTcsLogin
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_btnTcsLogin", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_ChbDoNotCreateReport
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_ChbDoNotCreateReport", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_finishedButtonCaption
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_finishedButtonCaption", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_finishedStatus
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_finishedStatus", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_HeaderEmail
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_HeaderEmail", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_HeaderFirstName
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_HeaderFirstName", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_HeaderLastName
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_HeaderLastName", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_HeaderUserName
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_HeaderUserName", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressDone
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressDone", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressExaminationFindingsImportedMsg1
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressExaminationFindingsImportedMsg1", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressExaminationFindingsImportedMsg2
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressExaminationFindingsImportedMsg2", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressExaminationFindingsImportedMsg3
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressExaminationFindingsImportedMsg3", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressPatientsImportedMsg1
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressPatientsImportedMsg1", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressPatientsImportedMsg2
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressPatientsImportedMsg2", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressPatientsImportedMsg3
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressPatientsImportedMsg3", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressScansImportedMsg1
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressScansImportedMsg1", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressScansImportedMsg2
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressScansImportedMsg2", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressScansImportedMsg3
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressScansImportedMsg3", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_importProgressTimeLeftMsg
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_importProgressTimeLeftMsg", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_lblImportedExaminationFinding
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_lblImportedExaminationFinding", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_lblImportedPatients
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_lblImportedPatients", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_lblImportedScans
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_lblImportedScans", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_lblInfo
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_lblInfo", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_lblInvalidUserNamePassword
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_lblInvalidUserNamePassword", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_lblPassword
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_lblPassword", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_lblUserName
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_lblUserName", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_LoginAndConnectDbFailedMsg
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_LoginAndConnectDbFailedMsg", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_LoginAndConnectDbSucceededMsg
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_LoginAndConnectDbSucceededMsg", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_loginTcsFailedMsg
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_loginTcsFailedMsg", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_loginTcsSucceededMsg
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_loginTcsSucceededMsg", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_pn13InvalidUserNamePassword
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_pn13InvalidUserNamePassword", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_pn13Password
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_pn13Password", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_pn13UserName
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_pn13UserName", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_practitionerAssociateUsernamePasswordPrompt
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_practitionerAssociateUsernamePasswordPrompt", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_practitionerSelectStatus1
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_practitionerSelectStatus1", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_practitionerSelectStatus2
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_practitionerSelectStatus2", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_selectDatabasePrompt
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_selectDatabasePrompt", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_selectFilePrompt
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_selectFilePrompt", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_selectFileToConvertFailedMsg
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_selectFileToConvertFailedMsg", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_selectPractitionerPrompt
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_selectPractitionerPrompt", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_startedStatus
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_startedStatus", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_startImportPrompt
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_startImportPrompt", resourceCulture);
            }
        }

        public static string TCS_GsImportControl_usernamePasswordPrompt
        {
            get
            {
                return ResourceManager.GetString("TCS_GsImportControl_usernamePasswordPrompt", resourceCulture);
            }
        }

        public static string TCS_Helper_MessageBox_CorrectError
        {
            get
            {
                return ResourceManager.GetString("TCS_Helper_MessageBox_CorrectError", resourceCulture);
            }
        }

        public static string TCS_Helper_MessageBox_LocalTime
        {
            get
            {
                return ResourceManager.GetString("TCS_Helper_MessageBox_LocalTime", resourceCulture);
            }
        }

        public static string TCS_Helper_MessageBox_ServerTime
        {
            get
            {
                return ResourceManager.GetString("TCS_Helper_MessageBox_ServerTime", resourceCulture);
            }
        }

        public static string TCS_Helper_MessageBox_ElveVanFailed
        {
            get
            {
                return ResourceManager.GetString("TCS_Helper_MessageBox_ElveVanFailed", resourceCulture);
            }
        }

        public static string TCS_Helper_MessageBox_ElveVanNotAvailable
        {
            get
            {
                return ResourceManager.GetString("TCS_Helper_MessageBox_ElveVanNotAvailable", resourceCulture);
            }
        }

        public static string TCS_Helper_MessageBox_ElveVanUnavailable
        {
            get
            {
                return ResourceManager.GetString("TCS_Helper_MessageBox_ElveVanUnavailable", resourceCulture);
            }
        }

        public static string TCS_Helper_MessageBox_UpdatingFailed
        {
            get
            {
                return ResourceManager.GetString("TCS_Helper_MessageBox_UpdatingFailed", resourceCulture);
            }
        }

        public static string TCS_LoadingControl_label1
        {
            get
            {
                return ResourceManager.GetString("TCS_LoadingControl_label1", resourceCulture);
            }
        }

        public static string TCS_LoginDailog_MessageBox_AccountAlreadyRegistered
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDailog_MessageBox_AccountAlreadyRegistered", resourceCulture);
            }
        }

        public static string TCS_LoginDailog_MessageBox_AccountDisabled
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDailog_MessageBox_AccountDisabled", resourceCulture);
            }
        }

        public static string TCS_LoginDailog_MessageBox_DbSizeLow
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDailog_MessageBox_DbSizeLow", resourceCulture);
            }
        }

        public static string TCS_LoginDailog_MessageBox_NotLogin
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDailog_MessageBox_NotLogin", resourceCulture);
            }
        }

        public static string TCS_LoginDailog_MessageBox_RegistrationFailed
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDailog_MessageBox_RegistrationFailed", resourceCulture);
            }
        }

        public static string TCS_LoginDailog_MessageBox_RegistrationSuccessful
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDailog_MessageBox_RegistrationSuccessful", resourceCulture);
            }
        }

        public static string TCS_LoginDailog_MessageBox_TCSWebSerive_NoInternetConnection
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDailog_MessageBox_TCSWebSerive_NoInternetConnection", resourceCulture);
            }
        }

        public static string TCS_LoginDailog_MessageBox_TCSWebSerive_NoServiceConnection
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDailog_MessageBox_TCSWebSerive_NoServiceConnection", resourceCulture);
            }
        }

        public static string TCS_LoginDailog_MessageBox_TCSWebService_NoAvailable
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDailog_MessageBox_TCSWebService_NoAvailable", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_btnMinimize_ToolTip
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_btnMinimize_ToolTip", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_connectingMessage
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_connectingMessage", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_ConnectingMsg
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_ConnectingMsg", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_lblVersion
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_lblVersion", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetPassword_btnCancel_ForgetPassword
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetPassword_btnCancel_ForgetPassword", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetPassword_btnRetrieve_ForgetPassword
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetPassword_btnRetrieve_ForgetPassword", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetPassword_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetPassword_Header", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetPassword_LabelUserName
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetPassword_LabelUserName", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetPassword_LabelUserNameText
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetPassword_LabelUserNameText", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetPassword_lblErrorForgetPassword
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetPassword_lblErrorForgetPassword", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetPassword_tbUserName_ForgetPassword_ToolTip
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetPassword_tbUserName_ForgetPassword_ToolTip", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetUserName_btnCancel_ForgetUserName
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetUserName_btnCancel_ForgetUserName", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetUserName_btnRetrieve_ForgetUserName
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetUserName_btnRetrieve_ForgetUserName", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetUserName_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetUserName_Header", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetUserName_LabelEmail
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetUserName_LabelEmail", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetUserName_LabelEmailAddress
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetUserName_LabelEmailAddress", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetUserName_lblErrorForgetUserName
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetUserName_lblErrorForgetUserName", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderForgetUserName_tbEmailAddress_ToolTip
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderForgetUserName_tbEmailAddress_ToolTip", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderLogin_btnCancel
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderLogin_btnCancel", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderLogin_btnLogin
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderLogin_btnLogin", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderLogin_cbRememberMe
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderLogin_cbRememberMe", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderLogin_Header
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderLogin_Header", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderLogin_LabelPassword
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderLogin_LabelPassword", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderLogin_LabelUserName
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderLogin_LabelUserName", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderLogin_lblErrorLogin
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderLogin_lblErrorLogin", resourceCulture);
            }
        }

        public static string TCS_LoginDialog_myExpanderLogin_tbPassword_ToolTip
        {
            get
            {
                return ResourceManager.GetString("TCS_LoginDialog_myExpanderLogin_tbPassword_ToolTip", resourceCulture);
            }
        }
    }
}
