/*
 * Declares order data access over the ORDER, ORDERDETAIL and ORDERDETAILADDMOD entities, plus the
 * patient, user, account and scan-review records an order screen reads. Orders nest three levels:
 * an order's details come from GetOrderDetails, and each detail's add-mods come from
 * GetOrderDetailAddMods. Both are offered by string id, returning observable collections, and by
 * entity, returning arrays.
 */
using OrderingSystem.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace OrderingSystem.Services.Interfaces
{
    public interface IOrderDataService
    {
        ORDER GetOrder(string orderId);

        ORDER GetOrder(string userId, int orderType, int orderstatus);

        /// <summary>
        /// filters is passed by ref, so the implementation may replace the caller's filter
        /// collection while applying predicate within accountNumber.
        /// </summary>
        ObservableCollection<ORDER> GetOrders(string accountNumber, Expression<Func<ORDER, bool>> predicate, ref ObservableCollection<OrderFilter> filters);

        ORDER[] GetOrders(int status, string accountNumber);

        ObservableCollection<ORDER> GetAllOrders(string accountNumber);

        ObservableCollection<ORDER> GetHistoryOrders(string accountNumber);

        ObservableCollection<ORDER> GetPendingAndQueuedOrders(string accountNumber);

        ORDERDETAIL GetOrderDetail(string orderId, string productId);

        ObservableCollection<ORDERDETAIL> GetOrderDetails(string orderId);

        ObservableCollection<ORDERDETAILADDMOD> GetOrderDetailAddMods(string orderdetailId);

        ORDERDETAIL[] GetOrderDetails(ORDER order);

        ORDERDETAILADDMOD[] GetOrderDetailAddMods(ORDERDETAIL orderDetail);

        ORDERSTATU[] GetOrderStatu();

        ORDER AddOrder(ORDER order);

        /// <summary>
        /// Takes the same row type that CreateWizardSummarys returns, so orders and wizard summary
        /// rows convert in both directions.
        /// </summary>
        ORDER CreateOrder(ObservableCollection<OrderSummaryDetail> summaryList);

        void DeletePendingOrders(string userId);

        void DeleteOrder(ORDER order);

        void DeleteOrder(string orderId);

        void DeleteOrders();

        void UpdateOrder(ORDER order);

        void CopyOrder(ORDER order);

        ORDERDETAIL AddOrderDetail(ORDERDETAIL orderdetail);

        void DeleteOrderDetail(ORDERDETAIL orderDetail);

        void DeleteOrderDetail(string orderDetailId);

        void UpdateOrderDetail(ORDERDETAIL orderdetail);

        ORDERDETAILADDMOD AddOrderDetailAddMod(ORDERDETAILADDMOD orderdetailAddMod);

        PATIENT GetPatient(string patientId);

        PatientScan GetPatientScanInfo(string scanId);

        ObservableCollection<OrderSummaryDetail> CreateWizardSummarys(ORDER order);

        ACCOUNT GetUserAccount(string userId);

        USER GetUser(string userId);

        /// <summary>
        /// Like GetOrders, filters is passed by ref and the caller's collection may be replaced.
        /// </summary>
        ObservableCollection<ScanDTO> GetReviewedScans(string userId, ref ObservableCollection<ReviewedScanFilter> filters);

        ScanReviewCommentDTO[] GetScanReivewComments(string scanId);

        bool AddScanReviewComments(string scanId, string userId, string comments, int flag);

        bool SetReviewStateToScanReview(string scanId, int restate);

        bool GetIsShowAddModsInOneViewSetting(string userId);

        string GetStatus(int statusId, string baseStatus);

        bool GetOrderAvailableOrthoticProduct(string productid);
    }
}
