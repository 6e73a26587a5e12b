/*
 * Static helpers that sit between the UI, the order data service, the upload controllers and the
 * entity context held in EntityContext.OrderingSystem. SystemInitialize sets that shared context
 * and TcsHooks, and it has to run before the other methods, which query and save through that one
 * context. Sending suspended orders marks them as waiting in the context, saves them, then hands
 * the upload to a ServiceBackgroundCheck. Stock status is kept as one ORDERINGSYSTEMPARAMETER row
 * whose date is written after a successful stock update and read back to report its age in days.
 */
using System;
using System.Linq;
using System.Data.Entity.Validation;
using System.Windows.Threading;
using System.Windows;
using System.Configuration.Provider;
using OrderingSystem.Globals;
using OrderingSystem.Services.Classes;
using OrderingSystem.Services.Interfaces;
using TeltaTec;
using Resources = TeltaTec.Resources;
using Facade;
using Model;
using OrderingSystem.Models;
using TCSServices.DataContracts;
using welvario.logger;
using System.Transactions;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using welvario.system;
using TCSServices.Controllers;


namespace OrderingSystem.Services.Helpers
{
    public static class OrderingSystemHelper
    {
        #region property
        /// <summary>
        /// Hooks passed in through SystemInitialize; the field stays null until that call.
        /// </summary>
        public static ITcsHooks TcsHooks;
        #endregion property

        #region Methods
        /// <summary>
        /// Must run before the other helpers, since they read EntityContext.OrderingSystem and some
        /// read TcsHooks.
        /// </summary>
        public static void SystemInitialize(ITcsHooks hooks)
        {
            // Replaces the shared context that every helper here queries and saves through, so
            // entities loaded before this call belong to the previous context.
            OrderingSystem.Models.EntityContext.OrderingSystem = OrderingSystem.Models.EntityContext.CreateOrderingHelpSystemContext();
            TcsHooks = hooks;
        }

        public static int GetOrderCount(string userid)
        {
            OrderingSystem.Models.EntityContext.CreateOrderingHelpSystemContext();
            // A null user id gives -1 instead of a count, which keeps it apart from a real count
            // of 0.
            if (userid == null)
            {
                return -1;
            }

            IOrderDataService orderingService = new OrderDataService();
            ACCOUNT userAccount = orderingService.GetUserAccount(userid);

            // Counts orders on the user's account but leaves out those whose DELETIONCODE is 2,
            // querying the shared context set by SystemInitialize.
            return OrderingSystem.Models.EntityContext.OrderingSystem.ORDERs.Count(o => o.DELETIONCODE != 2 && o.ACCOUNTNO == userAccount.ACCOUNTNO);

        }

        /// <summary>
        /// Returns -100 with the availability error when the service is down, -2 with NoDataToSend
        /// when nothing is pending or queued, and 0 once the upload has been handed to the given
        /// ServiceBackgroundCheck.
        /// </summary>
        public static int SendAllSuspendOrders( ServiceBackgroundCheck service, out SvcExecutionErrorType errorType)
        {
            // 1. First check the service is available.
            errorType = CommonServiceController.CheckServiceAvailable();
            if (errorType != SvcExecutionErrorType.Succeeded)
            {
                return -100; // service unvailable
            }

            IOrderDataService orderingService = new OrderDataService();
            USER user = orderingService.GetUser( GlobalViarable.UserId );
            var orders = orderingService.GetPendingAndQueuedOrders(user.ACCOUNTNUMBER);
            errorType = SvcExecutionErrorType.Succeeded;  

            // 2. Do we have suspend orders?
            if (orders.Count == 0) 
            { 
                errorType = SvcExecutionErrorType.NoDataToSend;
                return -2; // empty orders
            }

            // 3. Turn the status to waiting upload.
            foreach (var aOrder in orders)
            {                
                 // Status 1 is the same number GetQueuedOrderCount passes to GetOrders, and the
                 // display text is set in the same pass.
                 aOrder.ORDERSTATUS = 1;
                 aOrder.OrderDisplayStatus = Resources.Strings.TCS_OrderingSystemHelper_WaitingConnection;
            }
            // A failed save is only logged: the method still starts the upload and still returns
            // 0.
            try
            {
                OrderingSystem.Models.EntityContext.OrderingSystem.SaveChanges();
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);                
            }

            // 4. Call service to send.
            service.StartUpload();

            return 0; // successful
        }

        public static int GetPendingOrderCount()
        {
            IOrderDataService orderingService = new OrderDataService();
            USER user = orderingService.GetUser(GlobalViarable.UserId);
            var orders = orderingService.GetPendingAndQueuedOrders(user.ACCOUNTNUMBER);
            // Counts pending and queued orders together, the same set that SendAllSuspendOrders
            // marks for sending.
            return orders.Count;
        }

        public static int GetQueuedOrderCount()
        {
            IOrderDataService orderingService = new OrderDataService();
            USER user = orderingService.GetUser(GlobalViarable.UserId);
            // Passes 1 as the first argument to GetOrders, the same number that
            // SendAllSuspendOrders writes into ORDERSTATUS.
            return orderingService.GetOrders(1, user.ACCOUNTNUMBER).Count();
        }

        public static SvcExecutionErrorType SendAllScanReviewComments()
        {
            // Any result other than Succeeded is returned unchanged, and in that case no upload
            // controller is created.
            SvcExecutionErrorType status = CommonServiceController.CheckServiceAvailable();
            if (status != SvcExecutionErrorType.Succeeded)
            {
                return status; 
            }

            TCSUploadServiceController ctrl = new TCSUploadServiceController();
            return ctrl.UploadScanReviewComments();            
        }

        public static DateTime? GetStockStatusUpdateDate()
        {
            OrderingSystem.Models.EntityContext.CreateOrderingHelpSystemContext();
            // The parameter row is keyed by the enum member's name, the same key
            // UpdateOrderingSystemStockUpdateDateParameter writes.
            string name = OrderingSystemParameters.StockUpdateDate.ToString();
            // Need to refresh the parameter context.
            // Eventhough, whenever the timer has completed, but we can't refresh the content of OrderingSystemParameters
            // for the time whenever the timer completed an tick. 
            // In this case We must refresh again inorder to get updated Date.

            ((IObjectContextAdapter)OrderingSystem.Models.EntityContext.OrderingSystem).ObjectContext.Refresh(RefreshMode.StoreWins, OrderingSystem.Models.EntityContext.OrderingSystem.ORDERINGSYSTEMPARAMETERS);

            // This read follows the StoreWins refresh above, so the date comes from the database
            // rather than a value cached in the long-lived shared context. A missing row yields
            // null.
            ORDERINGSYSTEMPARAMETER param = OrderingSystem.Models.EntityContext.OrderingSystem.ORDERINGSYSTEMPARAMETERS.FirstOrDefault(p => p.NAME == name);
            if (param == null)
            {
                return null;
            }
            return param.STOCKUPDATEDATE;
        }
        public static SvcExecutionErrorType UpdateStockStatus( string userId )
        {
            TCSUploadServiceController ctrl = new TCSUploadServiceController();
            SvcExecutionErrorType status =  ctrl.UpdateStockStatus(userId);
            // The stored date moves only when the controller reports Succeeded. Any other status
            // is returned and the old date stays in place.
            if (status == SvcExecutionErrorType.Succeeded)
            {
                UpdateOrderingSystemStockUpdateDateParameter(DateTime.Now);
            }
            return status;
        }

        /// <summary>
        /// Upserts the single StockUpdateDate row: it updates the date if the row is found,
        /// otherwise it adds a new row under that name.
        /// </summary>
        private static void UpdateOrderingSystemStockUpdateDateParameter(DateTime stockUpdateDate)
        {
            OrderingSystemParameters param = OrderingSystemParameters.StockUpdateDate;
            string name = param.ToString();


            OrderingSystem.Models.EntityContext.CreateOrderingHelpSystemContext();
                var parameter = OrderingSystem.Models.EntityContext.OrderingSystem.ORDERINGSYSTEMPARAMETERS.FirstOrDefault(p => p.NAME == name);
                if (parameter != null)
                {
                    parameter.STOCKUPDATEDATE = stockUpdateDate;
                }
                else
                {
                    parameter = new ORDERINGSYSTEMPARAMETER()
                    {
                        NAME = name,
                        STOCKUPDATEDATE = stockUpdateDate,
                    };
                    OrderingSystem.Models.EntityContext.OrderingSystem.ORDERINGSYSTEMPARAMETERS.Add(parameter);
                }

                try
                {
                    OrderingSystem.Models.EntityContext.OrderingSystem.SaveChanges();
                    // Listeners are notified only after the save succeeds; a failed save is logged
                    // and no message goes out.
                    MessengerWrapper.NotifyColleagues(MessageTokens.MSG_STOCK_STATUS_UPDATED);
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogFatalError(ex);
                }
        }

        /// <summary>
        /// Returns the days since the last recorded stock update; for example, an update 36 hours
        /// ago gives 1.5. With no recorded date it returns 100 instead.
        /// </summary>
        public static double CheckProductStockStatus()
        {
            DateTime? dt = GetStockStatusUpdateDate();
            if (!dt.HasValue)
            {
                return 100;
            }

            return (DateTime.Now.Subtract(dt.Value)).TotalDays;

        }
        #endregion
    }
}
