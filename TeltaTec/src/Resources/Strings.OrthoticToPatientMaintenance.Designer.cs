namespace TeltaTec.Resources {
    using System;
    
    
    public partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Shoe Selection.
        /// </summary>
        public static string TCS_OrthoticDescriptionView_lblShoeSelection {
            get {
                return ResourceManager.GetString("TCS_OrthoticDescriptionView_lblShoeSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type:.
        /// </summary>
        public static string TCS_OrthoticDescriptionView_lblType {
            get {
                return ResourceManager.GetString("TCS_OrthoticDescriptionView_lblType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order Information.
        /// </summary>
        public static string TCS_OrthoticInstructionsView_lblOrderInformation {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsView_lblOrderInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order Notes.
        /// </summary>
        public static string TCS_OrthoticInstructionsView_lblOrderNotes {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsView_lblOrderNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order Notes.
        /// </summary>
        public static string TCS_OrthoticInstructionsView_OrderNotes {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No cushioning between pad and bottomcover.
        /// </summary>
        public static string TCS_OrthoticInstructionsView_OrderNotesOptional1 {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptional1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Break the mid-foot bridge.
        /// </summary>
        public static string TCS_OrthoticInstructionsView_OrderNotesOptional2 {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptional2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drill two holes per had and lace e.Z. Widths for a air circulation.
        /// </summary>
        public static string TCS_OrthoticInstructionsView_OrderNotesOptional3 {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptional3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A cushioning of 2 - 6 mm will be used between the titanium pads and bottomcover.
        /// </summary>
        public static string TCS_OrthoticInstructionsView_OrderNotesOptionalDesc1 {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptionalDesc1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This shoe bridge will be remove.
        /// </summary>
        public static string TCS_OrthoticInstructionsView_OrderNotesOptionalDesc2 {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptionalDesc2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not for use with shoes with no lace e.Z. for use with prisoner e.Z. shoes, Lacing shoe are required..
        /// </summary>
        public static string TCS_OrthoticInstructionsView_OrderNotesOptionalDesc3 {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptionalDesc3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order Information.
        /// </summary>
        public static string TCS_OrthoticInstructionsViewModel_titleOrderInformatin {
            get {
                return ResourceManager.GetString("TCS_OrthoticInstructionsViewModel_titleOrderInformatin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Order.
        /// </summary>
        public static string TCS_OrthoticOrderView_btnEdit {
            get {
                return ResourceManager.GetString("TCS_OrthoticOrderView_btnEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string TCS_OrthoticOrderView_btnRemove {
            get {
                return ResourceManager.GetString("TCS_OrthoticOrderView_btnRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Orthotic Order.
        /// </summary>
        public static string TCS_OrthoticOrderView_lblOrthoticOrder {
            get {
                return ResourceManager.GetString("TCS_OrthoticOrderView_lblOrthoticOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additions:.
        /// </summary>
        public static string TCS_OrthoticView_lblAdditions {
            get {
                return ResourceManager.GetString("TCS_OrthoticView_lblAdditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modifications:.
        /// </summary>
        public static string TCS_OrthoticView_lblModifications {
            get {
                return ResourceManager.GetString("TCS_OrthoticView_lblModifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient:.
        /// </summary>
        public static string TCS_OrthoticView_lblPatient {
            get {
                return ResourceManager.GetString("TCS_OrthoticView_lblPatient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Topcover:.
        /// </summary>
        public static string TCS_OrthoticView_lblPickTopcover {
            get {
                return ResourceManager.GetString("TCS_OrthoticView_lblPickTopcover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shoe:.
        /// </summary>
        public static string TCS_OrthoticView_lblShoe {
            get {
                return ResourceManager.GetString("TCS_OrthoticView_lblShoe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type:.
        /// </summary>
        public static string TCS_OrthoticView_lblType {
            get {
                return ResourceManager.GetString("TCS_OrthoticView_lblType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Available Length.
        /// </summary>
        public static string TCS_OrthoticView_txtAvailableLenghts {
            get {
                return ResourceManager.GetString("TCS_OrthoticView_txtAvailableLenghts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Control Options.
        /// </summary>
        public static string TCS_OrthoticView_txtControlOptions {
            get {
                return ResourceManager.GetString("TCS_OrthoticView_txtControlOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Topcover.
        /// </summary>
        public static string TCS_OrthoticView_txtTopcover {
            get {
                return ResourceManager.GetString("TCS_OrthoticView_txtTopcover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Order.
        /// </summary>
        public static string TCS_OtherOrderView_btnEdit {
            get {
                return ResourceManager.GetString("TCS_OtherOrderView_btnEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string TCS_OtherOrderView_btnRemove {
            get {
                return ResourceManager.GetString("TCS_OtherOrderView_btnRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Product Description.
        /// </summary>
        public static string TCS_OtherOrderView_headerDesc {
            get {
                return ResourceManager.GetString("TCS_OtherOrderView_headerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item #.
        /// </summary>
        public static string TCS_OtherOrderView_headerItemNubmer {
            get {
                return ResourceManager.GetString("TCS_OtherOrderView_headerItemNubmer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Product Image.
        /// </summary>
        public static string TCS_OtherOrderView_headerProductImage {
            get {
                return ResourceManager.GetString("TCS_OtherOrderView_headerProductImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Product Name.
        /// </summary>
        public static string TCS_OtherOrderView_headerProductName {
            get {
                return ResourceManager.GetString("TCS_OtherOrderView_headerProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quantity.
        /// </summary>
        public static string TCS_OtherOrderView_headerQuantity {
            get {
                return ResourceManager.GetString("TCS_OtherOrderView_headerQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other Order.
        /// </summary>
        public static string TCS_OtherOrderView_lblOtherOrder {
            get {
                return ResourceManager.GetString("TCS_OtherOrderView_lblOtherOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color:.
        /// </summary>
        public static string TCS_OtherProductDescriptionView_lblColor {
            get {
                return ResourceManager.GetString("TCS_OtherProductDescriptionView_lblColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Size:.
        /// </summary>
        public static string TCS_OtherProductDescriptionView_lblSize {
            get {
                return ResourceManager.GetString("TCS_OtherProductDescriptionView_lblSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width:.
        /// </summary>
        public static string TCS_OtherProductDescriptionView_lblWidth {
            get {
                return ResourceManager.GetString("TCS_OtherProductDescriptionView_lblWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced Filters:.
        /// </summary>
        public static string TCS_OtherProductListView_lblAdvancedFilters {
            get {
                return ResourceManager.GetString("TCS_OtherProductListView_lblAdvancedFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order Summary.
        /// </summary>
        public static string TCS_OtherProductListView_lblOrderSummary {
            get {
                return ResourceManager.GetString("TCS_OtherProductListView_lblOrderSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Footwear.
        /// </summary>
        public static string TCS_OtherProductListViewModel_FootwearSelector {
            get {
                return ResourceManager.GetString("TCS_OtherProductListViewModel_FootwearSelector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hosiery.
        /// </summary>
        public static string TCS_OtherProductListViewModel_HosierySelector {
            get {
                return ResourceManager.GetString("TCS_OtherProductListViewModel_HosierySelector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Orthotic.
        /// </summary>
        public static string TCS_OtherProductListViewModel_OrthoticSelector {
            get {
                return ResourceManager.GetString("TCS_OtherProductListViewModel_OrthoticSelector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you wish to remove the &quot;{0}&quot; from the order?.
        /// </summary>
        public static string TCS_OtherProductListViewModel_removeConfirmMsg {
            get {
                return ResourceManager.GetString("TCS_OtherProductListViewModel_removeConfirmMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove Item.
        /// </summary>
        public static string TCS_OtherProductListViewModel_removeConfirmTitle {
            get {
                return ResourceManager.GetString("TCS_OtherProductListViewModel_removeConfirmTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supply.
        /// </summary>
        public static string TCS_OtherProductListViewModel_SupplySelector {
            get {
                return ResourceManager.GetString("TCS_OtherProductListViewModel_SupplySelector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color:.
        /// </summary>
        public static string TCS_OtherProductView_lblColor {
            get {
                return ResourceManager.GetString("TCS_OtherProductView_lblColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description:.
        /// </summary>
        public static string TCS_OtherProductView_lblDesc {
            get {
                return ResourceManager.GetString("TCS_OtherProductView_lblDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size:.
        /// </summary>
        public static string TCS_OtherProductView_lblSize {
            get {
                return ResourceManager.GetString("TCS_OtherProductView_lblSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width:.
        /// </summary>
        public static string TCS_OtherProductView_lblWidth {
            get {
                return ResourceManager.GetString("TCS_OtherProductView_lblWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplies.
        /// </summary>
        public static string TCS_OtherProductViewModel_titleSupplies {
            get {
                return ResourceManager.GetString("TCS_OtherProductViewModel_titleSupplies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string TCS_PainLevel_btnCancel {
            get {
                return ResourceManager.GetString("TCS_PainLevel_btnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string TCS_PainLevel_btnOK {
            get {
                return ResourceManager.GetString("TCS_PainLevel_btnOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a level of foot related pain..
        /// </summary>
        public static string TCS_PainLevel_label1 {
            get {
                return ResourceManager.GetString("TCS_PainLevel_label1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string TCS_PasswordMaintenance_btnCancelPassword_Header {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenance_btnCancelPassword_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        public static string TCS_PasswordMaintenance_btnSavePassword_Header {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenance_btnSavePassword_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actions.
        /// </summary>
        public static string TCS_PasswordMaintenance_rpgPassword_Header {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenance_rpgPassword_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Password.
        /// </summary>
        public static string TCS_PasswordMaintenance_Window_Title {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenance_Window_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Password:.
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_lblNewPassword {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_lblNewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Old Password:.
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_lblOldPassword {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_lblOldPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retype New Password:.
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_lblRetypeNewPassword {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_lblRetypeNewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password Changed Failed.
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_MessageBox_CannotFindUserName {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_MessageBox_CannotFindUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changing Password Failed.
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_MessageBox_ChangingPasswordFailed {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_MessageBox_ChangingPasswordFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please check your internet connection and try again..
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_MessageBox_ConnectInternet {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_MessageBox_ConnectInternet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The old password is not correct..
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_MessageBox_OldPasswordInCorrect {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_MessageBox_OldPasswordInCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password Cannot Changed.
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_MessageBox_PasswordCannotChanged {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_MessageBox_PasswordCannotChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your password change failed. This might have happened because you tried to use a password that matches a previously used one..
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_MessageBox_PasswordChangeFailed {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_MessageBox_PasswordChangeFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password Has Been Changed.
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_MessageBox_PasswordHasBeenChanged {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_MessageBox_PasswordHasBeenChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MELROREL service is not available. This might have happened due internet connection issue. Please check your internet connection and try again..
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_MessageBox_ElveVanIsNotAvailable {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_MessageBox_ElveVanIsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password should be at least 8 characters and contain a mix of at least 3 upper case letters, lower case letters, numbers and symbols.
        ///Password should not be any of your previously used 8 passwords..
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_tbNewPassword_ToolTip {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_tbNewPassword_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Old password is required to make any changes to user account..
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_tbOldPassword_ToolTip {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_tbOldPassword_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A valid email address is required to make your account..
        /// </summary>
        public static string TCS_PasswordMaintenanceControl_tbRetypedPassword_ToolTip {
            get {
                return ResourceManager.GetString("TCS_PasswordMaintenanceControl_tbRetypedPassword_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you wish to delete this patient. This will also delete all scans, modifications, and orders associated with this patient. This cannot be undone.
        /// </summary>
        public static string TCS_PatientFunctions_MessageBox_AreYouDelete {
            get {
                return ResourceManager.GetString("TCS_PatientFunctions_MessageBox_AreYouDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are associated scans with this patient.
        /// </summary>
        public static string TCS_PatientFunctions_MessageBox_AssociatedScans {
            get {
                return ResourceManager.GetString("TCS_PatientFunctions_MessageBox_AssociatedScans", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must have at least one patient in your list before you can delete a patient.
        /// </summary>
        public static string TCS_PatientFunctions_MessageBox_AtLeastOnePatient {
            get {
                return ResourceManager.GetString("TCS_PatientFunctions_MessageBox_AtLeastOnePatient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License Expired.
        /// </summary>
        public static string TCS_PatientFunctions_MessageBox_LicenseExpired {
            get {
                return ResourceManager.GetString("TCS_PatientFunctions_MessageBox_LicenseExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Registered.
        /// </summary>
        public static string TCS_PatientFunctions_MessageBox_NotRegistered {
            get {
                return ResourceManager.GetString("TCS_PatientFunctions_MessageBox_NotRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must select a patient from the list before you can delete a patient.
        /// </summary>
        public static string TCS_PatientFunctions_MessageBox_SelectAPatient {
            get {
                return ResourceManager.GetString("TCS_PatientFunctions_MessageBox_SelectAPatient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient Maintenance.
        /// </summary>
        public static string TCS_PatientMaintenance_Title {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenance_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbCountry_Unknown {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbCountry_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Female.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbGender_Female {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbGender_Female", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Male.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbGender_Male {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbGender_Male", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select One.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbGender_SelectOne {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbGender_SelectOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbGender_Unknown {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbGender_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Youth.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbGender_Youth {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbGender_Youth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dr.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbSalutation_Dr {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbSalutation_Dr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mr.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbSalutation_Mr {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbSalutation_Mr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mrs.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbSalutation_Mrs {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbSalutation_Mrs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ms.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbSalutation_Ms {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbSalutation_Ms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select One.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbSalutation_SelectOne {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbSalutation_SelectOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select One.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbShoeSize_SelectOne {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbShoeSize_SelectOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_cbState_Unknown {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_cbState_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address 1:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblAddress1 {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblAddress1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address 2:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblAddress2 {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblAddress2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address 3:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblAddress3 {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblAddress3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cell:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblCell {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblCell", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to City:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblCity {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblCity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Country:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblCountry {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DOB:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblDOB {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblDOB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblEmail {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fax:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblFax {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblFax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First Name:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblFirstName {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblFirstName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gender:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblGender {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblGender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblGPAddress {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblGPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblGPContacts {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblGPContacts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GP Personal Information.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblGpPersonalInfo {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblGpPersonalInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insurance:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblInsurance {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblInsurance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Name:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblLastName {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblLastName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Scan Date.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblLastScanDate {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblLastScanDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblNote {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblPhone {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblPhone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record Created Date.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblRecordedDate {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblRecordedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Salutation:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblSalutation {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblSalutation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shoe Size:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblShoeSize {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblShoeSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State/Province:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblStateProvince {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblStateProvince", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblWeight {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight Unit:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblWeightUnit {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblWeightUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zip/PostalCode:.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_lblZipPostalCode {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_lblZipPostalCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address 1 :.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Address1 {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Address1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient Address 1 Less Than 2 Chars.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Address1LessThan {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Address1LessThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cell Phone No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Cellphone {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Cellphone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient Cell Phone Number Allows.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Cellphone_Allows {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Cellphone_Allows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to City No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_City {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_City", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date of Birth No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_DOB {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_DOB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email Address No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Email {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fax Number No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Fax {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Fax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient Fax Number Allows.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Fax_Allows {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Fax_Allows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First Name No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_FirstName {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_FirstName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gender Not Select.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Gender {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Gender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insurance No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Insurance {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Insurance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email Address Not Valid.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_InvalidEmail {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_InvalidEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LastName No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_LastName {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_LastName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Note {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone Number No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Phone {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Phone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient Phone Number Allows.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Phone_Allows {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Phone_Allows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient Postalcode No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Postalcode {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Postalcode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Salutation Not Select.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Salutation {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Salutation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shoe Size Not Select.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_ShoeSize {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_ShoeSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State Or Province No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_StateProvince {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_StateProvince", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient Weight No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_Weight {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_Weight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient Zip Postal No Content.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_MessageBox_ZipPostal {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_MessageBox_ZipPostal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First Name Tool Tip.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_tbFirstName_ToolTip {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_tbFirstName_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Name Tool Tip.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_tbLastName_ToolTip {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_tbLastName_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight Tool Tip.
        /// </summary>
        public static string TCS_PatientMaintenanceControl_tbWeight_ToolTip {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceControl_tbWeight_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_btnCancelPatient_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_btnCancelPatient_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Order.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_btnDeleteOrder_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_btnDeleteOrder_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Patient.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_btnDeletePatient_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_btnDeletePatient_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Scans.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_btnDeleteScan_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_btnDeleteScan_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Order.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_btnOpenOrder_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_btnOpenOrder_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Scan.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_btnOpenScan_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_btnOpenScan_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_btnSavePatient_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_btnSavePatient_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_btnScan_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_btnScan_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order Actions.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_rpgOrder_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_rpgOrder_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient Actions.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_rpgPatient_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_rpgPatient_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan Actions.
        /// </summary>
        public static string TCS_PatientMaintenanceRibbonControl_rpgScan_Header {
            get {
                return ResourceManager.GetString("TCS_PatientMaintenanceRibbonControl_rpgScan_Header", resourceCulture);
            }
        }
    }
}
