using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using ElveVan;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(ConfigurationName = "IRegistrationService")]
public interface IRegistrationService
{
    [OperationContract(Action = "http://tempuri.org/IRegistrationService/Register", ReplyAction = "http://tempuri.org/IRegistrationService/RegisterResponse")]
    CustomerAccountInfo Register(CustomerAccountInfo account);

    [OperationContract(Action = "http://tempuri.org/IRegistrationService/GetAccountInfo", ReplyAction = "http://tempuri.org/IRegistrationService/GetAccountInfoResponse")]
    CustomerAccountInfo GetAccountInfo(CustomerAccountInfo account);

    [OperationContract(Action = "http://tempuri.org/IRegistrationService/ChangeAdminUserPassword", ReplyAction = "http://tempuri.org/IRegistrationService/ChangeAdminUserPasswordResponse")]
    bool ChangeAdminUserPassword(string accountNumber, string adminUserName, string adminUserPassword, string oldUserName, string oldPassword);

    [OperationContract(Action = "http://tempuri.org/IRegistrationService/UpdateTCSServerAccountUserCredential", ReplyAction = "http://tempuri.org/IRegistrationService/UpdateTCSServerAccountUserCredentialResponse")]
    bool UpdateTCSServerAccountUserCredential(string accountNumber, string changedUserName, string changedPassword, string changedEmailAddress);

    [OperationContract(Action = "http://tempuri.org/IRegistrationService/GetUpdatedOrders", ReplyAction = "http://tempuri.org/IRegistrationService/GetUpdatedOrdersResponse")]
    OrderInfo[] GetUpdatedOrders(OrderInfo[] orders);

    [OperationContract(Action = "http://tempuri.org/IRegistrationService/GetScanReviewComments", ReplyAction = "http://tempuri.org/IRegistrationService/GetScanReviewCommentsResponse")]
    ScanReviewCommentInfo[] GetScanReviewComments(string accountNumber, DateTime? theLastTDate);

    [OperationContract(Action = "http://tempuri.org/IRegistrationService/SubmitEmailRequest", ReplyAction = "http://tempuri.org/IRegistrationService/SubmitEmailRequestResponse")]
    bool SubmitEmailRequest(EmailRequestInfo emailRequestInfo);
}
