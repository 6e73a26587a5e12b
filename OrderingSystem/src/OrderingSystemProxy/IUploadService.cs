namespace OrderingSystemProxy
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="OrderingSystemProxy.IUploadService")]
    public interface IUploadService
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadFlatbedInfo", ReplyAction="http://tempuri.org/IUploadService/UploadFlatbedInfoResponse")]
        System.Nullable<System.DateTime> UploadFlatbedInfo(FlatbedInfo cflatbed);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadFlatbedImageInfo", ReplyAction="http://tempuri.org/IUploadService/UploadFlatbedImageInfoResponse")]
        System.Nullable<System.DateTime> UploadFlatbedImageInfo(FlatbedImageInfo cflatbedImage);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadScanInfo", ReplyAction="http://tempuri.org/IUploadService/UploadScanInfoResponse")]
        System.Nullable<System.DateTime> UploadScanInfo(ScanInfo cscan);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadScanReviewCommentInfo", ReplyAction="http://tempuri.org/IUploadService/UploadScanReviewCommentInfoResponse")]
        System.Nullable<System.DateTime> UploadScanReviewCommentInfo(ScanReviewCommentInfo cscanReviewComment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadScanImageInfo", ReplyAction="http://tempuri.org/IUploadService/UploadScanImageInfoResponse")]
        System.Nullable<System.DateTime> UploadScanImageInfo(ScanImageInfo cscanImage);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadGaitScanInfo", ReplyAction="http://tempuri.org/IUploadService/UploadGaitScanInfoResponse")]
        System.Nullable<System.DateTime> UploadGaitScanInfo(GaitScanInfo cgaitScan);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadGaitScanDetailInfo", ReplyAction="http://tempuri.org/IUploadService/UploadGaitScanDetailInfoResponse")]
        System.Nullable<System.DateTime> UploadGaitScanDetailInfo(GaitScanDetailInfo cgaitscanDetail);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadPatientInfo", ReplyAction="http://tempuri.org/IUploadService/UploadPatientInfoResponse")]
        System.Nullable<System.DateTime> UploadPatientInfo(PatientInfo cpatient);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadOrderInfo", ReplyAction="http://tempuri.org/IUploadService/UploadOrderInfoResponse")]
        System.Nullable<System.DateTime> UploadOrderInfo(OrderInfo corder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadOrderDetailInfo", ReplyAction="http://tempuri.org/IUploadService/UploadOrderDetailInfoResponse")]
        System.Nullable<System.DateTime> UploadOrderDetailInfo(OrderDetailInfo corderDetail);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadOrderDetailAddModInfo", ReplyAction="http://tempuri.org/IUploadService/UploadOrderDetailAddModInfoResponse")]
        System.Nullable<System.DateTime> UploadOrderDetailAddModInfo(OrderDetailAddModInfo corderDetailAddMod);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadUsernfo", ReplyAction="http://tempuri.org/IUploadService/UploadUsernfoResponse")]
        System.Nullable<System.DateTime> UploadUsernfo(UserInfo cuser);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadExaminationInfo", ReplyAction="http://tempuri.org/IUploadService/UploadExaminationInfoResponse")]
        System.Nullable<System.DateTime> UploadExaminationInfo(ExaminationInfo cExaminationInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadExaminationDetailInfo", ReplyAction="http://tempuri.org/IUploadService/UploadExaminationDetailInfoResponse")]
        System.Nullable<System.DateTime> UploadExaminationDetailInfo(ExaminationDetailInfo cExaminationDetailInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadExaminationExInfo", ReplyAction="http://tempuri.org/IUploadService/UploadExaminationExInfoResponse")]
        System.Nullable<System.DateTime> UploadExaminationExInfo(ExaminationExInfo cExaminationExInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/UploadExaminationExDetailInfo", ReplyAction="http://tempuri.org/IUploadService/UploadExaminationExDetailInfoResponse")]
        System.Nullable<System.DateTime> UploadExaminationExDetailInfo(ExaminationExDetailInfo cExaminationExDetailInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/GetStockStatus", ReplyAction="http://tempuri.org/IUploadService/GetStockStatusResponse")]
        System.Xml.XmlElement GetStockStatus(out System.Xml.XmlElement xmlTorsalia);

        // CODEGEN: Generating message contract since the wrapper name (VerifyTCSOrderInServerDatabaseRequest) of message VerifyTCSOrderInServerDatabaseRequest does not match the default value (VerifyTCSOrderInServerDatabase)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/VerifyTCSOrderInServerDatabase", ReplyAction="http://tempuri.org/IUploadService/VerifyTCSOrderInServerDatabaseResponse")]
        VerifyTCSOrderInServerDatabaseResponse VerifyTCSOrderInServerDatabase(VerifyTCSOrderInServerDatabaseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/VerifyUserInfo", ReplyAction="http://tempuri.org/IUploadService/VerifyUserInfoResponse")]
        bool VerifyUserInfo(System.Guid userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/VerifyPatientInfo", ReplyAction="http://tempuri.org/IUploadService/VerifyPatientInfoResponse")]
        bool VerifyPatientInfo(System.Guid patientId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/VerifyScanImageInfo", ReplyAction="http://tempuri.org/IUploadService/VerifyScanImageInfoResponse")]
        bool VerifyScanImageInfo(System.Guid scanId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/VerifyGaitscanData", ReplyAction="http://tempuri.org/IUploadService/VerifyGaitscanDataResponse")]
        bool VerifyGaitscanData(System.Guid scanId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/VerifyFlatbedData", ReplyAction="http://tempuri.org/IUploadService/VerifyFlatbedDataResponse")]
        bool VerifyFlatbedData(System.Guid scanId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/VerifyExaminationFindingInfo", ReplyAction="http://tempuri.org/IUploadService/VerifyExaminationFindingInfoResponse")]
        bool VerifyExaminationFindingInfo(System.Guid examId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadService/VerifyOrderInfo", ReplyAction="http://tempuri.org/IUploadService/VerifyOrderInfoResponse")]
        bool VerifyOrderInfo(System.Guid orderId);
    }
}

namespace OrderingSystemProxy
{
    /// <summary>The upload contract together with the client channel (Close, Abort, State).</summary>
    public interface IUploadServiceChannel : IUploadService, System.ServiceModel.IClientChannel
    {
    }
}
