using System;
using System.ComponentModel;
using TCSServices.DataContracts;

namespace OrderingSystem.Services.Interfaces
{
    /// <summary>
    /// Upload operations report their outcome as an SvcExecutionErrorType value. ProgressChanged
    /// carries progress while they run.
    /// </summary>
    public interface ITCSUploadService
    {
        event ProgressChangedEventHandler ProgressChanged;

        SvcExecutionErrorType UploadScanReviewComments();

        /// <summary>
        /// Works on a single order, identified by its database Guid.
        /// </summary>
        SvcExecutionErrorType SendTCSData(Guid orderId);

        SvcExecutionErrorType UploadTCSData();

        SvcExecutionErrorType ResubmitTCSData(Guid orderId);

        /// <summary>
        /// Check whether this order has been uploaded in server database.
        /// </summary>
        /// <param name="orderId">order database uuid</param>
        /// <param name="orderflag">whether the order info has been uploaded in server database or not</param>
        /// <param name="strMsg">Errors occurs when checking</param>
        /// <returns>A value indicate whether the service is successful or not.</returns>
        SvcExecutionErrorType CheckOrder(Guid orderId, out bool orderflag, out string strMsg);   
   }
}
