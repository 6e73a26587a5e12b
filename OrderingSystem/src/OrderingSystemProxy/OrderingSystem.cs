namespace OrderingSystemProxy {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExaminationExInfo", Namespace="http://schemas.datacontract.org/2004/07/ElveVan")]
    public class ExaminationExInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<int> ChiefComplaintIdField;
        
        private System.Nullable<System.DateTime> CreatedDateField;
        
        private System.Nullable<short> DeletionCodeField;
        
        private System.Guid IdField;

        private System.Nullable<System.Guid> LeftIdField;
        
        private string NoteField;
        
        private System.Nullable<System.Guid> RightIdField;
        
        private System.Nullable<System.Guid> ScanIdField;
        
        private System.Nullable<System.DateTime> TDateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ChiefComplaintId {
            get {
                return this.ChiefComplaintIdField;
            }
            set {
                this.ChiefComplaintIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.CreatedDateField;
            }
            set {
                this.CreatedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> DeletionCode {
            get {
                return this.DeletionCodeField;
            }
            set {
                this.DeletionCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> LeftId {
            get {
                return this.LeftIdField;
            }
            set {
                this.LeftIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Note {
            get {
                return this.NoteField;
            }
            set {
                this.NoteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> RightId {
            get {
                return this.RightIdField;
            }
            set {
                this.RightIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> ScanId {
            get {
                return this.ScanIdField;
            }
            set {
                this.ScanIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TDate {
            get {
                return this.TDateField;
            }
            set {
                this.TDateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExaminationExDetailInfo", Namespace="http://schemas.datacontract.org/2004/07/ElveVan")]
    public class ExaminationExDetailInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid IdField;
        
        private System.Nullable<int> BigToeDorsiflexionField;
        
        private System.Nullable<int> OnestRayPositionField;

        private System.Nullable<int> OnestRayMovementField;
        
        private System.Nullable<int> ForefootROMField;
        
        private System.Nullable<int> MidfootROMField;
        
        private System.Nullable<int> ArchHeightNonWeightbearingField;
        
        private System.Nullable<int> AnkleDorsiflexionField;
        
        private System.Nullable<int> StaticPositionofKneeField;
        
        private System.Nullable<int> TypeofshoewornField;
        
        private System.Nullable<System.DateTime> TDateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> BigToeDorsiflexion {
            get {
                return this.BigToeDorsiflexionField;
            }
            set {
                this.BigToeDorsiflexionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> OnestRayPosition {
            get {
                return this.OnestRayPositionField;
            }
            set {
                this.OnestRayPositionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> OnestRayMovement {
            get {
                return this.OnestRayMovementField;
            }
            set {
                this.OnestRayMovementField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ForefootROM {
            get {
                return this.ForefootROMField;
            }
            set {
                this.ForefootROMField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MidfootROM {
            get {
                return this.MidfootROMField;
            }
            set {
                this.MidfootROMField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ArchHeightNonWeightbearing {
            get {
                return this.ArchHeightNonWeightbearingField;
            }
            set {
                this.ArchHeightNonWeightbearingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> AnkleDorsiflexion {
            get {
                return this.AnkleDorsiflexionField;
            }
            set {
                this.AnkleDorsiflexionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> StaticPositionofKnee {
            get {
                return this.StaticPositionofKneeField;
            }
            set {
                this.StaticPositionofKneeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Typeofshoeworn {
            get {
                return this.TypeofshoewornField;
            }
            set {
                this.TypeofshoewornField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TDate {
            get {
                return this.TDateField;
            }
            set {
                this.TDateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class UploadServiceClient : System.ServiceModel.ClientBase<IUploadService>, IUploadService {
        
        public UploadServiceClient() {
        }
        
        public UploadServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public UploadServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UploadServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UploadServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Nullable<System.DateTime> UploadFlatbedInfo(FlatbedInfo cflatbed) {
            return base.Channel.UploadFlatbedInfo(cflatbed);
        }
        
        public System.Nullable<System.DateTime> UploadFlatbedImageInfo(FlatbedImageInfo cflatbedImage) {
            return base.Channel.UploadFlatbedImageInfo(cflatbedImage);
        }
        
        public System.Nullable<System.DateTime> UploadScanInfo(ScanInfo cscan) {
            return base.Channel.UploadScanInfo(cscan);
        }
        
        public System.Nullable<System.DateTime> UploadScanReviewCommentInfo(ScanReviewCommentInfo cscanReviewComment) {
            return base.Channel.UploadScanReviewCommentInfo(cscanReviewComment);
        }
        
        public System.Nullable<System.DateTime> UploadScanImageInfo(ScanImageInfo cscanImage) {
            return base.Channel.UploadScanImageInfo(cscanImage);
        }
        
        public System.Nullable<System.DateTime> UploadGaitScanInfo(GaitScanInfo cgaitScan) {
            return base.Channel.UploadGaitScanInfo(cgaitScan);
        }
        
        public System.Nullable<System.DateTime> UploadGaitScanDetailInfo(GaitScanDetailInfo cgaitscanDetail) {
            return base.Channel.UploadGaitScanDetailInfo(cgaitscanDetail);
        }
        
        public System.Nullable<System.DateTime> UploadPatientInfo(PatientInfo cpatient) {
            return base.Channel.UploadPatientInfo(cpatient);
        }
        
        public System.Nullable<System.DateTime> UploadOrderInfo(OrderInfo corder) {
            return base.Channel.UploadOrderInfo(corder);
        }
        
        public System.Nullable<System.DateTime> UploadOrderDetailInfo(OrderDetailInfo corderDetail) {
            return base.Channel.UploadOrderDetailInfo(corderDetail);
        }
        
        public System.Nullable<System.DateTime> UploadOrderDetailAddModInfo(OrderDetailAddModInfo corderDetailAddMod) {
            return base.Channel.UploadOrderDetailAddModInfo(corderDetailAddMod);
        }
        
        public System.Nullable<System.DateTime> UploadUsernfo(UserInfo cuser) {
            return base.Channel.UploadUsernfo(cuser);
        }
        
        public System.Nullable<System.DateTime> UploadExaminationInfo(ExaminationInfo cExaminationInfo) {
            return base.Channel.UploadExaminationInfo(cExaminationInfo);
        }
        
        public System.Nullable<System.DateTime> UploadExaminationDetailInfo(ExaminationDetailInfo cExaminationDetailInfo) {
            return base.Channel.UploadExaminationDetailInfo(cExaminationDetailInfo);
        }
        
        public System.Nullable<System.DateTime> UploadExaminationExInfo(ExaminationExInfo cExaminationExInfo) {
            return base.Channel.UploadExaminationExInfo(cExaminationExInfo);
        }
        
        public System.Nullable<System.DateTime> UploadExaminationExDetailInfo(ExaminationExDetailInfo cExaminationExDetailInfo) {
            return base.Channel.UploadExaminationExDetailInfo(cExaminationExDetailInfo);
        }
        
        public System.Xml.XmlElement GetStockStatus(out System.Xml.XmlElement xmlTorsalia) {
            return base.Channel.GetStockStatus(out xmlTorsalia);
        }
        
        public VerifyTCSOrderInServerDatabaseResponse VerifyTCSOrderInServerDatabase(VerifyTCSOrderInServerDatabaseRequest request) {
            return base.Channel.VerifyTCSOrderInServerDatabase(request);
        }
        
        public bool VerifyUserInfo(System.Guid userId) {
            return base.Channel.VerifyUserInfo(userId);
        }
        
        public bool VerifyPatientInfo(System.Guid patientId) {
            return base.Channel.VerifyPatientInfo(patientId);
        }
        
        public bool VerifyScanImageInfo(System.Guid scanId) {
            return base.Channel.VerifyScanImageInfo(scanId);
        }
        
        public bool VerifyGaitscanData(System.Guid scanId) {
            return base.Channel.VerifyGaitscanData(scanId);
        }
        
        public bool VerifyFlatbedData(System.Guid scanId) {
            return base.Channel.VerifyFlatbedData(scanId);
        }
        
        public bool VerifyExaminationFindingInfo(System.Guid examId) {
            return base.Channel.VerifyExaminationFindingInfo(examId);
        }
        
        public bool VerifyOrderInfo(System.Guid orderId) {
            return base.Channel.VerifyOrderInfo(orderId);
        }
    }
}
