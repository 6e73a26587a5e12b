/*
 * Reads and writes orders, their detail lines and the add-mods on those lines, along with
 * patients, users, scans and scan review comments. Most of this goes through the Entity Framework
 * context reached as EntityContext.OrderingSystem; two review writes call Firebird stored
 * procedures on connections of their own. An order is soft-deleted by setting DELETIONCODE, and
 * DeleteOrders later removes such orders physically together with their details and add-mods.
 * CreateOrder turns a list of wizard summary items into one order with its details and add-mods
 * inside a TransactionScope. CreateWizardSummarys goes the other way, rebuilding such a summary
 * list from a stored order so it can be shown and submitted again. Most write methods catch
 * exceptions, log them and return normally, so a failed save shows up only in the log.
 */
using Model;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Transactions;
using System.Windows.Media.Imaging;
using TCSAppBase;
using TeltaTec;
using Resources = TeltaTec.Resources;
using welvario.logger;
using OrderingSystem.Globals;
using FirebirdSql.Data.FirebirdClient;

namespace OrderingSystem.Services.Classes
{
    public partial class OrderDataService:IOrderDataService
    {
        #region Data Member
        /// <summary>
        /// Product service used for product, orthotic, top-cover and add-mod lookups by
        /// GetOrderDetails, GetOrderAvailableOrthoticProduct and CreateWizardSummarys; each
        /// OrderDataService creates its own instance.
        /// </summary>
        private IProductDataService _productService = new ProductDataService();
        #endregion Data Member

        /// <summary>
        /// Returns null when no order has the id. When the order has a PATIENTID and that patient
        /// row exists, the patient's first and last names are copied onto the order's display
        /// properties; otherwise those properties stay as loaded.
        /// </summary>
        public ORDER GetOrder(string orderId)
        {
            var result = EntityContext.OrderingSystem.ORDERs.FirstOrDefault(o => o.ORDERID == orderId);

            if (result != null && result.PATIENTID != null)
            {
                var patient = EntityContext.OrderingSystem.PATIENTs.FirstOrDefault(p => p.PATIENTID == result.PATIENTID);

                if (patient != null)
                {
                    result.PatientFirstName = patient.FIRSTNAME;
                    result.PatientLastName = patient.LASTNAME;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first order matching user, type and status, or null. No DELETIONCODE
        /// condition is applied here, so soft-deleted orders can be returned.
        /// </summary>
        public ORDER GetOrder(string userId, int orderType, int orderstatus)
        {
            return EntityContext.OrderingSystem.ORDERs.FirstOrDefault(o => o.USERID == userId && o.ORDERSTATUS == orderstatus && o.ORDERTYPE == orderType);
        }

        /// <summary>
        /// Adds the order and saves at once. A save failure is logged and swallowed, and the same
        /// order object is returned either way, so the result does not tell the caller whether it
        /// was stored.
        /// </summary>
        public ORDER AddOrder(ORDER order)
        {
            EntityContext.OrderingSystem.ORDERs.Add(order);
            try
            {
                EntityContext.OrderingSystem.SaveChanges();
            }
            catch(Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogFatalError(ex);          
            }

            return order;
        }

        /// <summary>
        /// Null-safe overload that forwards to the id-based soft delete.
        /// </summary>
        public void DeleteOrder(ORDER order)
        {
            if (order != null)
            {
                DeleteOrder(order.ORDERID);
            }
        }
				
        /// <summary>
        /// Soft delete: the row stays in the table with DELETIONCODE set to Deleted, which the
        /// listing queries below filter out, and DeleteOrders removes such rows later. An unknown
        /// id does nothing.
        /// </summary>
        public void DeleteOrder(string orderId)
        {
            var order = EntityContext.OrderingSystem.ORDERs.FirstOrDefault(o => o.ORDERID == orderId);

            if (order != null)
            {
                order.DELETIONCODE = (short)DeletionCode.Deleted; 
                try
                {
                    EntityContext.OrderingSystem.SaveChanges();
                }
                catch (Exception ex)
                {
                    welvario.logger.LoggerAsync.Current.LogFatalError(ex);
                }
            }
        }

        /// <summary>
        /// Physically removes every order already marked Deleted, together with its detail lines
        /// and their add-mods.
        /// </summary>
        public void DeleteOrders()
        {
            // ToList reads each query's results before the loop body removes entities, so no query
            // result is still being read while rows are removed.
            foreach (var deletedOrder in EntityContext.OrderingSystem.ORDERs.Where(o => o.DELETIONCODE == (int)DeletionCode.Deleted).ToList())
            {
                foreach (var detail in EntityContext.OrderingSystem.ORDERDETAILs.Where(d => d.ORDERID == deletedOrder.ORDERID).ToList())
                {
                    // Add-mods are removed first, then the detail, then the order, so every child
                    // is marked for removal along with the parent it references.
                    foreach (var addmod in EntityContext.OrderingSystem.ORDERDETAILADDMODs.Where(a => a.ORDERDETAILID == detail.ORDERDETAILID).ToList())
                    {
                        EntityContext.OrderingSystem.ORDERDETAILADDMODs.Remove(addmod);
                    }

                    EntityContext.OrderingSystem.ORDERDETAILs.Remove(detail);
                }

                EntityContext.OrderingSystem.ORDERs.Remove(deletedOrder);                
            }
            // A single SaveChanges writes all the removals together; a failure is logged and not
            // rethrown.
            try
            {
                EntityContext.OrderingSystem.SaveChanges();
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Returns the first detail of the given order for the given product, or null.
        /// </summary>
        public ORDERDETAIL GetOrderDetail(string orderId, string productId)
        {
            return EntityContext.OrderingSystem.ORDERDETAILs.FirstOrDefault(o => o.ORDERID == orderId && o.PRODUCTID == productId);
        }

        /// <summary>
        /// Lists an account's orders in Pending or Queued status that are not soft-deleted; a null
        /// DELETIONCODE counts as not deleted. The list is sorted by order type, then by order date
        /// ascending.
        /// </summary>
        public ObservableCollection<ORDER> GetPendingAndQueuedOrders(string accountNumber)
        {
            return new ObservableCollection<ORDER>(EntityContext.OrderingSystem.ORDERs
                        .Where(o => o.ACCOUNTNO == accountNumber &&
                                    (o.ORDERSTATUS == (int)OrderStatuss.Pending || o.ORDERSTATUS == (int)OrderStatuss.Queued) && 
                                    (o.DELETIONCODE == null || o.DELETIONCODE != (int)DeletionCode.Deleted))
                        .OrderBy(o=>o.ORDERTYPE).ThenBy(o=>o.ORDERDATE));
        }

        /// <summary>
        /// Lists every non-deleted order of an account, newest first. The patient is joined with
        /// DefaultIfEmpty, a left join, so an order without a matching patient is kept and gets
        /// null names.
        /// </summary>
        public ObservableCollection<ORDER> GetAllOrders(string accountNumber)
        {
            var result = (from o in EntityContext.OrderingSystem.ORDERs
                          where o.DELETIONCODE != (int)DeletionCode.Deleted && o.ACCOUNTNO == accountNumber
                          orderby o.ORDERDATE descending
                          join patient in EntityContext.OrderingSystem.PATIENTs
                          on o.PATIENTID equals patient.PATIENTID into orderView
                          from t in orderView.DefaultIfEmpty()
                          select new
                          {
                              o,
                              FIRSTNAME = t.FIRSTNAME,
                              LASTNAME = t.LASTNAME
                          }).ToArray();

            // The anonymous rows are unpacked so the patient names end up on the ORDER entities
            // themselves, which are what the returned collection holds.
            var retVal = new ObservableCollection<ORDER>();
            foreach (var item in result)
            {
                item.o.PatientFirstName = item.FIRSTNAME;
                item.o.PatientLastName = item.LASTNAME;
                retVal.Add(item.o);
            }

            return retVal;
        }
				
        /// <summary>
        /// Attaches the matching filter to the order and keeps a count per filter. A filter's first
        /// order adds it to newFilters with OrderAmount 1, and each later order increments the
        /// count, so three orders matching one filter leave it at 3. A null filter changes no
        /// count.
        /// </summary>
        private ORDER BuildOrder(ORDER s, OrderFilter f, List<OrderFilter> newFilters)
        {
            s.Filter = f;
            if (f != null)
            {
                if (!newFilters.Contains(f))
                {
                    f.OrderAmount = 1;
                    newFilters.Add(f);
                }
                else
                    f.OrderAmount++;
            }
            return s;
        }
				
        /// <summary>
        /// Prepares an order for display from its status row and patient. Lab-instruction orders
        /// show the name "Supply" with an empty last name; other orders take the patient's names
        /// when a patient is given.
        /// </summary>
        private ORDER createOrderVm(
            ORDER o, ORDERSTATU s, PATIENT t){
            ORDER orderVM = o;
            if (o.ORDERTYPE == (int)OrderTypes.LabInstruction)
            {
                orderVM.PatientFirstName = "Supply";
                orderVM.PatientLastName = "";
            }
            else if (t != null)
            {
                orderVM.PatientFirstName = t.FIRSTNAME;
                orderVM.PatientLastName = t.LASTNAME;
            }
            // The localized status text is looked up first but is used only when the status is not
            // Queued. Queued orders always show the waiting-for-connection resource text.
            var baseStatus = GetStatus(s.STATUSID, s.STATUS);
            if(s.STATUSID == (int)OrderStatuss.Queued)
            {
                orderVM.OrderDisplayStatus = Resources.Strings.TCS_OrderDataService_WaitingConnection;
            }
            else
            {
                // GetStatus returns null when no translation row exists, so the raw STATUS text of
                // the status row is the fallback here.
                if (!string.IsNullOrEmpty(baseStatus))
                {
                    orderVM.OrderDisplayStatus = baseStatus;
                }
                else
                {
                    orderVM.OrderDisplayStatus = s.STATUS;
                }
            }
            // CreateOrder sets IsCreated to true on the orders it builds; orders prepared here get
            // false.
            orderVM.IsCreated = false;
            return orderVM;
        }

        /// <summary>
        /// For English the given base text is returned unchanged. For any other language the text
        /// comes from the language mapping row for the OrderStatus table, Status field, with the
        /// given id. It is null, not the base text, when no such row exists.
        /// </summary>
        public string GetStatus(int statusId, string baseStatus)
        {
            string display = baseStatus;
            if(AppSettings.ActiveLanguage != "en"){
                display = EntityContext.OrderingSystem.LOOKUPMAPPINGLANGUAGEs
                            .Where(l => l.FIELDNAME == "Status" && l.TABLENAME == "OrderStatus" && l.LANG == AppSettings.ActiveLanguage && l.SOURCEINTID == statusId)
                            .Select(l=>l.VALUE).FirstOrDefault();
            }
            return display;
        }
				
        /// <summary>
        /// Returns the first filter whose expression accepts the order, or null when none does, so
        /// the order of the collection decides which filter wins when several match. Each
        /// expression is compiled again on every call.
        /// </summary>
        private OrderFilter GetOrderFilter(
            ObservableCollection<OrderFilter> filters, ORDER order)
        {
            OrderFilter vm = null;
            foreach (var c in filters)
            {
                if(c.Expression.Compile().Invoke(order))
                {
                    vm = c;
                    break;
                }
            }
            return vm;
        }

        /// <summary>
        /// Returns the non-deleted orders of one account in one status, sorted by ORDERID.
        /// </summary>
        public ORDER[] GetOrders(int status, string accountNumber)
        {
            return EntityContext.OrderingSystem.ORDERs.Where(o =>  o.DELETIONCODE != (int)DeletionCode.Deleted
                                           && o.ACCOUNTNO == accountNumber
                                           && o.ORDERSTATUS == status)
                                .OrderBy(o => o.ORDERID).ToArray();
        }

        /// <summary>
        /// Soft-deletes every Pending order of a user in one save; orders in other statuses are
        /// left alone. A save error is logged and not rethrown.
        /// </summary>
        public void DeletePendingOrders(string userId)
        {
            foreach (var reviewScan in EntityContext.OrderingSystem.ORDERs.Where(o => o.USERID == userId && o.ORDERSTATUS == (int)OrderStatuss.Pending))
            {
                reviewScan.DELETIONCODE = (short)DeletionCode.Deleted ;
            }
            try
            {
                EntityContext.OrderingSystem.SaveChanges();
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogFatalError(ex);
            }
        }
        #region Add Update Order Methods

        /// <summary>
        /// Copies only ORDERSTATUS and ORDERDATE from the argument onto the stored row with the
        /// same id; all other fields of the argument are ignored. An unknown id does nothing.
        /// </summary>
        public void UpdateOrder(ORDER order)
        {
            var orderInfo = EntityContext.OrderingSystem.ORDERs.FirstOrDefault(o => o.ORDERID == order.ORDERID);

            if (orderInfo != null)
            {
                orderInfo.ORDERSTATUS = order.ORDERSTATUS;
                orderInfo.ORDERDATE = order.ORDERDATE;
                try
                {
                    EntityContext.OrderingSystem.SaveChanges();
                }
                catch (Exception ex)
                {
                    welvario.logger.LoggerAsync.Current.LogFatalError(ex);
                }
            }
        }

        /// <summary>
        /// Creates a new Pending order, dated now and with a fresh GUID id, copying the header
        /// fields, detail lines and their add-mods from the stored order that has the argument's
        /// id.
        /// </summary>
        public void CopyOrder(ORDER order)
        {
            var oldOrder = EntityContext.OrderingSystem.ORDERs.FirstOrDefault(o => o.ORDERID == order.ORDERID);

            ORDERDETAIL[] items = null;

            if (oldOrder != null)
            {
                // The details are read before the transaction starts, so the copy loop below works
                // on a fixed array.
                items = EntityContext.OrderingSystem.ORDERDETAILs.Where(d => d.ORDERID == oldOrder.ORDERID).ToArray();
            }

            var newOrder = new ORDER();
            newOrder.ORDERID = Guid.NewGuid().ToString();
            newOrder.ORDERDATE = DateTime.Now;
            newOrder.ORDERSTATUS = (int)OrderStatuss.Pending;
            newOrder.ORDERTYPE = oldOrder.ORDERTYPE;
            newOrder.PatientFirstName = oldOrder.PatientFirstName;
            newOrder.PatientLastName = oldOrder.PatientLastName;
            newOrder.ACCOUNTNO = oldOrder.ACCOUNTNO;
            newOrder.PATIENTID = oldOrder.PATIENTID;
            newOrder.SCANID = oldOrder.SCANID;
            newOrder.USERID = oldOrder.USERID;
            newOrder.SERVICEPRIORITY = oldOrder.SERVICEPRIORITY;
            newOrder.ADDITIONALORDERINFO = oldOrder.ADDITIONALORDERINFO;
            newOrder.ORDERNOTES = oldOrder.ORDERNOTES;
            // DELETIONCODE is copied as well, so copying a soft-deleted order gives a soft-deleted
            // copy.
            newOrder.DELETIONCODE = oldOrder.DELETIONCODE;

            // The TransactionScope makes the saves below one unit. Each AddOrderDetail call saves
            // on its own and the final SaveChanges writes the rest, but nothing persists unless
            // Complete is reached.
            using (TransactionScope scope = new TransactionScope())
            {
                EntityContext.OrderingSystem.ORDERs.Add(newOrder);

                string id = null;
                if (items != null)
                {
                    foreach (ORDERDETAIL detail in items)
                    {
                        var newDetail = new ORDERDETAIL();
                        // Each copied detail gets a new GUID and points at the new order, so the
                        // old and new orders share no rows.
                        newDetail.ORDERDETAILID = Guid.NewGuid().ToString();
                        newDetail.PATIENTID = detail.PATIENTID;
                        newDetail.SCANID = detail.SCANID;
                        newDetail.QUANTITY = detail.QUANTITY;
                        newDetail.PRODUCTID = detail.PRODUCTID;
                        newDetail.PRODUCTNUMBER = detail.PRODUCTNUMBER;
                        newDetail.PRODUCTKIND = detail.PRODUCTKIND;
                        newDetail.TOPCOVERID = detail.TOPCOVERID;
                        newDetail.UNITPRICE = detail.UNITPRICE;
                        newDetail.THICKNESSNAME = detail.THICKNESSNAME;
                        newDetail.ADDMODOPTION = detail.ADDMODOPTION;
                        newDetail.ORDERID = newOrder.ORDERID;

                        // AddOrderDetail calls SaveChanges at once and logs and swallows its own
                        // errors, so a failed detail does not stop the copy loop.
                        AddOrderDetail(newDetail);
                        id = newDetail.ORDERDETAILID;

                        // Add-mods are looked up by the old detail's id and re-pointed at the new
                        // detail's id, which is held in id.
                        foreach (ORDERDETAILADDMOD addmod in EntityContext.OrderingSystem.ORDERDETAILADDMODs.Where(a => a.ORDERDETAILID == detail.ORDERDETAILID).ToArray())
                        {
                            var newAddMod = new ORDERDETAILADDMOD();
                            newAddMod.ID = Guid.NewGuid().ToString();
                            newAddMod.ORDERDETAILID = id;
                            newAddMod.ADDMODID = addmod.ADDMODID;
                            newAddMod.ADDMODDETAILID = addmod.ADDMODDETAILID;
                            newAddMod.ADDMODLEFTRIGHT = addmod.ADDMODLEFTRIGHT;
                            EntityContext.OrderingSystem.ORDERDETAILADDMODs.Add(newAddMod);
                        }
                    }
                }

                // If an exception is thrown here, Complete is not reached, so the scope's work is
                // rolled back. This method has no catch, so the exception reaches the caller.
                EntityContext.OrderingSystem.SaveChanges();
                scope.Complete();
            }
        }

        /// <summary>
        /// Builds and saves one order from the wizard's summary items, read in list order. The
        /// Patient item supplies the patient and scan ids, an instructions or additional-info item
        /// supplies notes, additional info and priority, ORDERDETAIL items become detail lines, and
        /// AddModDTO items become add-mod rows. The order is returned even when saving failed,
        /// because errors are logged and swallowed.
        /// </summary>
        public ORDER CreateOrder(ObservableCollection<OrderSummaryDetail> summaryListView)
        {
            var retVal = new ORDER();
            try
            {
                // The user comes from the global session value, not from the summary items.
                string userId = GlobalViarable.UserId;
                string patientId = null, scanId = null;

                // GetUser returns null for an unknown user; the read of ACCOUNTNUMBER below then
                // throws, and the outer catch logs it.
                var account = GetUser(userId);

                // sets the default values
                retVal.USERID = userId;
                retVal.ORDERSTATUS = (int)OrderStatuss.Pending;			
                retVal.ACCOUNTNO = account.ACCOUNTNUMBER;
                retVal.DELETIONCODE = (short)DeletionCode.NotDeleted;
                retVal.ORDERDATE = DateTime.Now;
                retVal.IsCreated = true;	

                // iterate the summary info to create the order and the order details
                // and the order item add mods
                var orderDetails = new List<ORDERDETAIL>();
                var orderDetailAddMods = new List<ORDERDETAILADDMOD>();
                foreach (var item in summaryListView)
                {
                    // patientId and scanId are known only once the Patient item has been read.
                    // Detail items earlier in the list get null ids and count as having no scan
                    // when the order type is chosen.
                    if (item.Index == SummaryIndex.Patient)
                    {
                        patientId = (item.OrderObject as ORDER).PATIENTID;
                        scanId = (item.OrderObject as ORDER).SCANID;
                        
                        retVal.PATIENTID = patientId;
                        retVal.SCANID = scanId;
                    }
                    else if (item.Index == SummaryIndex.OrthoticInstructions ||
                        item.Index == SummaryIndex.OrderAdditionalInfo)
                    {
                        // Both the instruction and additional-info items carry the whole ORDER, so
                        // whichever comes last in the list sets all three fields.
                        var currentOrder = (item.OrderObject as ORDER);
                        retVal.ORDERNOTES = currentOrder.ORDERNOTES;
                        retVal.ADDITIONALORDERINFO = currentOrder.ADDITIONALORDERINFO;
                        retVal.SERVICEPRIORITY = currentOrder.SERVICEPRIORITY;
                    }
                    else
                    {
                        if (item.OrderObject is ORDERDETAIL)
                        {
                            var currentOrderItem = item.OrderObject as ORDERDETAIL;
                            // Display-only items are skipped entirely; CreateWizardSummarys marks
                            // its orthotic product and thickness clones this way.
                            if (!currentOrderItem.IsDisplayOnly)
                            {
                                // The order type is decided by the first item that is not
                                // display-only. A scanned orthotic, footwear or Torsalia item
                                // sets the matching type. Anything else, including any item when
                                // there is no scan, makes a lab-instruction order. A later item
                                // can only change the type from Supply, or upgrade Orthotic to
                                // FootwearProduct.
                                if (retVal.ORDERTYPE == null || retVal.ORDERTYPE == (int)OrderTypes.Supply)
                                {
                                    if (currentOrderItem.PRODUCTKIND == (int) ProductType.OrthoticProduct && scanId != null)
                                    {
                                        retVal.ORDERTYPE = (int)OrderTypes.Orthotic;
                                    }
                                    else if (currentOrderItem.PRODUCTKIND == (int)ProductType.Footwear && scanId != null)
                                    {
                                        retVal.ORDERTYPE = (int)OrderTypes.FootwearProduct;
                                    }
                                    else if (currentOrderItem.PRODUCTKIND == (int)ProductType.Torsalia && scanId != null)
                                    {
                                        retVal.ORDERTYPE = (int)OrderTypes.TorsaliaProduct;
                                    }
                                    else
                                    {
                                        retVal.ORDERTYPE = (int)OrderTypes.LabInstruction;
                                    }
                                }
                                else
                                {
                                    // Example: an Orthotic item followed by a Footwear item, both
                                    // with a scan, ends as FootwearProduct. In the reverse order
                                    // the Footwear item sets FootwearProduct straight away, and
                                    // the Orthotic item then changes nothing.
                                    if (retVal.ORDERTYPE == (int)OrderTypes.Orthotic && currentOrderItem.PRODUCTKIND == (int)ProductType.Footwear && scanId != null)
                                    {
                                        retVal.ORDERTYPE = (int)OrderTypes.FootwearProduct;
                                    }
                                }

                                // Items with an empty PRODUCTID still take part in choosing the
                                // order type but produce no detail line.
                                if (!string.IsNullOrEmpty(currentOrderItem.PRODUCTID))
                                {
                                    var orderDetail = new ORDERDETAIL();
                                    orderDetail.PATIENTID = patientId;
                                    orderDetail.SCANID = scanId;
                                    // The quantity is taken from the summary item, not from the
                                    // wrapped detail.
                                    orderDetail.QUANTITY = item.Quantity;
                                    orderDetail.PRODUCTID = currentOrderItem.PRODUCTID;
                                    orderDetail.PRODUCTNUMBER = currentOrderItem.PRODUCTNUMBER;
                                    orderDetail.PRODUCTKIND = currentOrderItem.PRODUCTKIND;
                                    orderDetail.TOPCOVERID = currentOrderItem.TOPCOVERID;
                                    orderDetail.UNITPRICE = currentOrderItem.UNITPRICE;
                                    orderDetail.THICKNESSNAME = currentOrderItem.THICKNESSNAME;
                                    orderDetail.ADDMODOPTION = currentOrderItem.ADDMODOPTION;

                                    orderDetails.Add(orderDetail);
                                }
                            }
                        }
                        else if(item.OrderObject is AddModDTO)
                        {
                            var currentAddMod = item.OrderObject as AddModDTO;
                            // An East_West_Edge add-mod is stored as one row with no detail id and
                            // ADDMODLEFTRIGHT set to -1. Any other add-mod gives one row per
                            // selected detail, carrying that detail's left/right value, so an
                            // add-mod with no details gives no rows.
                            if (currentAddMod.AddMod.ADDSMODSSTATUS == (short)AddModStatuss.East_West_Edge)
                            {
                                var currentOrderItemAddMod = new ORDERDETAILADDMOD();
                                currentOrderItemAddMod.ADDMODID = currentAddMod.AddMod.ADDMODID;
                                currentOrderItemAddMod.ADDMODLEFTRIGHT = -1;
                                
                                orderDetailAddMods.Add(currentOrderItemAddMod);
                            }
                            else
                            {
                                foreach (var addModDetail in currentAddMod.Details)
                                {
                                    var currentOrderItemAddMod = new ORDERDETAILADDMOD();
                                    currentOrderItemAddMod.ADDMODID = currentAddMod.AddMod.ADDMODID;
                                    currentOrderItemAddMod.ADDMODLEFTRIGHT = addModDetail.LeftRight;
                                    currentOrderItemAddMod.ADDMODDETAILID = addModDetail.AddModDetailId;
                                    orderDetailAddMods.Add(currentOrderItemAddMod);
                                }							
                            }
                        }
                    }
                }

                // create order and its order details and its add mods in transaction
                using (TransactionScope scope = new TransactionScope())
                {
                    // Ids are assigned only inside the transaction, after all summary items have
                    // been read.
                    string id = System.Guid.NewGuid().ToString();
                    retVal.ORDERID = id;
                    EntityContext.OrderingSystem.ORDERs.Add(retVal);
                    string orderDetailId = null;
                    foreach (var orderdetail in orderDetails)
                    {
                        orderdetail.ORDERID = retVal.ORDERID;
                        string odId = System.Guid.NewGuid().ToString();
                        orderdetail.ORDERDETAILID = odId;
                        EntityContext.OrderingSystem.ORDERDETAILs.Add(orderdetail);

                        // Add-mods are linked to an orthotic detail. If several orthotic details
                        // exist, the last one in the list wins, because each one overwrites
                        // orderDetailId.
                        if (orderdetail.PRODUCTKIND == (int)ProductType.OrthoticProduct)
                        {
                            orderDetailId = orderdetail.ORDERDETAILID;
                        }
                    }

                    foreach (var orderdetailadmod in orderDetailAddMods)
                    {
                        // Each collected add-mod is copied into a new row with a new GUID, keeping
                        // its add-mod id, detail id and left/right value.
                        var item = new ORDERDETAILADDMOD();
                        string odamId = System.Guid.NewGuid().ToString();
                        item.ID = odamId;
                        // If there are add-mod rows but no orthotic detail, orderDetailId is still
                        // null and this call throws. The scope then ends without Complete, so
                        // nothing is committed, and the outer catch logs the error.
                        item.ORDERDETAILID = orderDetailId.ToString();
                        item.ADDMODID = orderdetailadmod.ADDMODID;
                        item.ADDMODDETAILID = orderdetailadmod.ADDMODDETAILID;
                        item.ADDMODLEFTRIGHT = orderdetailadmod.ADDMODLEFTRIGHT;
                        EntityContext.OrderingSystem.ORDERDETAILADDMODs.Add(item);
                    }

                    // The order, its details and its add-mods are written in one SaveChanges, and
                    // Complete then commits the scope.
                    EntityContext.OrderingSystem.SaveChanges();

                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogFatalError(ex);
            }

            // retVal already carries its ORDERID and header values, even when the save above
            // failed.
            return retVal;
        }
        #endregion Add Update Order Methods	
		
        #region Order Detail Methods
        /// <summary>
        /// Adds a detail and saves at once; errors are logged and swallowed, and the argument is
        /// returned either way. CopyOrder calls this inside its transaction.
        /// </summary>
        public ORDERDETAIL AddOrderDetail(ORDERDETAIL orderdetail)
        {
            EntityContext.OrderingSystem.ORDERDETAILs.Add(orderdetail);
            try
            {
                EntityContext.OrderingSystem.SaveChanges();
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogFatalError(ex);
            }

            return orderdetail;
        }

        /// <summary>
        /// Null-safe overload forwarding to the id-based delete.
        /// </summary>
        public void DeleteOrderDetail(ORDERDETAIL orderDetail)
        {
            if (orderDetail != null)
            {
                DeleteOrderDetail(orderDetail.ORDERDETAILID);
            }
        }

        /// <summary>
        /// Unlike orders, details are removed physically at once; their add-mod rows are not
        /// touched here. An unknown id does nothing.
        /// </summary>
        public void DeleteOrderDetail(string orderDetailId)
        {
            var orderDetailInfo = EntityContext.OrderingSystem.ORDERDETAILs.FirstOrDefault(o => o.ORDERDETAILID == orderDetailId);
            if (orderDetailInfo != null)
            {							
                EntityContext.OrderingSystem.ORDERDETAILs.Remove(orderDetailInfo);
                try
                {
                    EntityContext.OrderingSystem.SaveChanges();
                }
                catch (Exception ex)
                {
                    welvario.logger.LoggerAsync.Current.LogFatalError(ex);
                }
            }
        }

        /// <summary>
        /// Only QUANTITY is copied onto the stored detail; the other fields of the argument are
        /// ignored.
        /// </summary>
        public void UpdateOrderDetail(ORDERDETAIL orderdetail)
        {
            var orderDetailInfo = EntityContext.OrderingSystem.ORDERDETAILs.FirstOrDefault(o => o.ORDERDETAILID == orderdetail.ORDERDETAILID);

            if (orderDetailInfo != null)
            {
                orderDetailInfo.QUANTITY = orderdetail.QUANTITY;
                try
                {
                    EntityContext.OrderingSystem.SaveChanges();
                }
                catch (Exception ex)
                {
                    welvario.logger.LoggerAsync.Current.LogFatalError(ex);
                }
            }
        }

        #endregion  Order Detail Methodsd

        #region Order Detail Addmod Methods
        /// <summary>
        /// Adds one add-mod row and saves at once, logging and swallowing any error.
        /// </summary>
        public ORDERDETAILADDMOD AddOrderDetailAddMod(ORDERDETAILADDMOD orderdetailAddMod)
        {
            EntityContext.OrderingSystem.ORDERDETAILADDMODs.Add(orderdetailAddMod);

            try
            {
                EntityContext.OrderingSystem.SaveChanges();
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogFatalError(ex);
            }

            return orderdetailAddMod;
        }

        /// <summary>
        /// Passes the product id straight to the product service.
        /// </summary>
        public bool GetOrderAvailableOrthoticProduct(string productid)
        {
            return _productService.GetAvailableOrthoticProduct(productid);
        }

        /// <summary>
        /// Returns an order's details sorted by PRODUCTID, each with its Product set by the product
        /// service according to PRODUCTKIND. A kind outside the four handled here leaves Product as
        /// loaded.
        /// </summary>
        public ObservableCollection<ORDERDETAIL> GetOrderDetails(string orderId)
        {
            var res = EntityContext.OrderingSystem.ORDERDETAILs.Where(o => o.ORDERID == orderId).OrderBy(o => o.PRODUCTID).ToArray();
            ObservableCollection<ORDERDETAIL> ret = new ObservableCollection<ORDERDETAIL>();

            foreach (ORDERDETAIL p in res)
            {
                if (p.PRODUCTKIND == (int)ProductType.OrthoticProduct)
                {
                    p.Product = _productService.GetOrthoticProduct(p.PRODUCTID);
                }
                else if (p.PRODUCTKIND == (int)ProductType.Footwear)
                {
                    // The out parameter is required by the call, but the family it returns is not
                    // read here.
                    Footwear family;
                    p.Product= _productService.GetFootwearProduct(p.PRODUCTID, out family);
                }
                else if (p.PRODUCTKIND == (int)ProductType.Torsalia)
                {
                    Torsalia family;
                    p.Product = _productService.GetTherafrimProduct(p.PRODUCTID, out family);
                }
                else if (p.PRODUCTKIND == (int)ProductType.Other)
                {
                    p.Product = _productService.GetOtherProduct(p.PRODUCTID);
                }

                ret.Add(p);
            }
            return ret;
        }

        /// <summary>
        /// Returns the order's details unsorted and without product data; CreateWizardSummarys uses
        /// this overload.
        /// </summary>
        public ORDERDETAIL[] GetOrderDetails(ORDER order)
        {
            return EntityContext.OrderingSystem.ORDERDETAILs.Where(o => o.ORDERID == order.ORDERID).ToArray();
        }

        /// <summary>
        /// Returns a detail's add-mod rows ordered by the add-mod's IMPORTANCELEVEL, then
        /// ADDMODNAME. The inner join drops rows whose ADDMODID has no ADDMOD record.
        /// </summary>
        public ORDERDETAILADDMOD[] GetOrderDetailAddMods(ORDERDETAIL orderDetail)
        {
            return (from o in EntityContext.OrderingSystem.ORDERDETAILADDMODs
                    where o.ORDERDETAILID == orderDetail.ORDERDETAILID
                    join a in EntityContext.OrderingSystem.ADDMODs
                    on o.ADDMODID equals a.ADDMODID
                    orderby a.IMPORTANCELEVEL, a.ADDMODNAME
                    select o).ToArray();
        }

        /// <summary>
        /// Returns all status rows ordered by STATUSID.
        /// </summary>
        public ORDERSTATU[] GetOrderStatu()
        {
            return EntityContext.OrderingSystem.ORDERSTATUS.OrderBy(s=>s.STATUSID).ToArray();
        }

        /// <summary>
        /// Collection form of the query above, keyed by detail id. Its sort keeps the rows of one
        /// add-mod next to each other, as long as no two add-mods share both level and name;
        /// CreateWizardSummarys groups on that.
        /// </summary>
        public ObservableCollection<ORDERDETAILADDMOD> GetOrderDetailAddMods(string orderdetailId)
        {
            return new ObservableCollection<ORDERDETAILADDMOD>((from o in EntityContext.OrderingSystem.ORDERDETAILADDMODs
                    where o.ORDERDETAILID == orderdetailId
                    join a in EntityContext.OrderingSystem.ADDMODs
                    on o.ADDMODID equals a.ADDMODID
                    orderby a.IMPORTANCELEVEL, a.ADDMODNAME
                    select o));
        }

        private ObservableCollection<ORDERDETAILADDMOD> GetOrderDetailAddMods(string orderdetailId, OrderingSystemEntities ctx)
        {
            return new ObservableCollection<ORDERDETAILADDMOD>((from o in EntityContext.OrderingSystem.ORDERDETAILADDMODs
                        where o.ORDERDETAILID == orderdetailId
                        join a in EntityContext.OrderingSystem.ADDMODs
                        on o.ADDMODID equals a.ADDMODID
                        orderby a.IMPORTANCELEVEL, a.ADDMODNAME
                        select o));
        }
        #endregion Order Detail Addmod Methods

        #region Order Patient Methods
        /// <summary>
        /// Returns the patient with the id, or null.
        /// </summary>
        public PATIENT GetPatient(string patientId)
        {
            return EntityContext.OrderingSystem.PATIENTs.FirstOrDefault(p => p.PATIENTID == patientId);
        }
        #endregion Order Patient Methods

        #region Account/User Methods

        /// <summary>
        /// Finds the user's account by joining USER.ACCOUNTNUMBER to ACCOUNT.ACCOUNTNO; returns
        /// null when either row is missing.
        /// </summary>
        public ACCOUNT GetUserAccount(string userId)
        {
            return (from u in EntityContext.OrderingSystem.USERs
                    join a in EntityContext.OrderingSystem.ACCOUNTs
                    on u.ACCOUNTNUMBER equals a.ACCOUNTNO
                    where u.USERID == userId
                    select a).FirstOrDefault();
        }

        /// <summary>
        /// Returns the user row or null; CreateOrder reads ACCOUNTNUMBER from it.
        /// </summary>
        public USER GetUser(string userId)
        {
            return EntityContext.OrderingSystem.USERs.FirstOrDefault(u => u.USERID == userId);
        }
        #endregion Account/User Methods		
		
        #region Copy Order Methods
        /// <summary>
        /// Builds the patient and scan header for a scan. It includes the patient's name, weight
        /// and shoe size in the units chosen in the app settings, plus birth date, gender, scan
        /// date and foot images. Patient, scan and shoe size rows are read without tracking. Throws
        /// when the scan or its patient is missing.
        /// </summary>
        public PatientScan GetPatientScanInfo(string scanId)
        {
            EntityContext.OrderingSystem.SCANs.ToList();
            var scanInfo = EntityContext.OrderingSystem.SCANs.AsNoTracking().FirstOrDefault(s => s.SCANID == scanId);
            if (scanInfo == null)
            {
                throw new Exception("Scan not found");
            }

            var patientInfo = EntityContext.OrderingSystem.PATIENTs.AsNoTracking().FirstOrDefault(p => p.PATIENTID == scanInfo.PATIENTID);

            if (patientInfo == null)
            {
                throw new Exception("Patient not found");
            }

            var info = new PatientScan();
            // HasDynaScan starts as true and is recomputed only for Flat and Dynamic scans, so
            // other scan types keep true.
            info.HasDynaScan = true;
            info.PatientId = scanInfo.PATIENTID;
            info.ScanId = scanId;
            info.FullName = patientInfo.FIRSTNAME + " " + patientInfo.LASTNAME;
            // A missing weight becomes 0. This value stands unless the weight unit is Kg or Lbs,
            // which the switch below handles.
            info.Weight = patientInfo.WEIGHT??0;
            switch (AppSettings.CurrentWeightUnitMode)
            {
                case WeightUnit.Kg:
                    info.WeightDesc = Resources.Strings.OBDAVIO_ReportViewerControl_kg;
                    // The stored weight is divided by the pounds-per-kilogram factor, so it is
                    // taken to be in pounds: 154 gives about 69.85 kg.
                    info.Weight = (patientInfo.WEIGHT ?? 0) / (double)2.204622507095337;
                    break;
                case WeightUnit.Lbs:
                    info.WeightDesc = Resources.Strings.OBDAVIO_ReportViewerControl_lbs;
                    info.Weight = patientInfo.WEIGHT??0;
                    break;
            }
            info.DOB = patientInfo.DOB ?? default(DateTime);
            // A missing shoe size id stays null.
            info.ShoeSizeId = patientInfo.SHOESIZEID == null ? (int?) null : patientInfo.SHOESIZEID;
            // Any gender other than "F", including null, maps to Male.
            info.GenderId = patientInfo.GENDER == "F" ? (int)SexType.Female : (int)SexType.Male;

            // The shoe size row is found by the patient's SHOESIZEID; when there is none, the size
            // fields keep their defaults.
            var shoesize = EntityContext.OrderingSystem.SHOESIZEs.AsNoTracking().FirstOrDefault(s => s.ID == patientInfo.SHOESIZEID);

            if (shoesize != null)
            {
                info.USSize = shoesize.USSIZES;
                info.EURSize = shoesize.EURSIZES;

                switch (AppSettings.CurrentShoeSizeUnitMode)
                {
                    case ShoeSizeUnit.US:
                        info.ShoeSize = shoesize.USSIZES;
                        break;
                    case ShoeSizeUnit.Euro:
                        info.ShoeSize = shoesize.EURSIZES;
                        break;
                    case ShoeSizeUnit.Aus:
                        info.ShoeSize = shoesize.AUSSIZES;
                        break;
                    case ShoeSizeUnit.UK:
                        info.ShoeSize = shoesize.UKSIZES;
                        break;
                }

                // Example: a female size whose chosen unit value is 8 shows as "W 8"; other
                // genders show their own letter, such as "M 10".
                info.ShoeSizeDesc = string.Format("{0} {1}", shoesize.GENDER == "F" ? "W" : shoesize.GENDER, info.ShoeSize);
                // A GENDER other than F, M or Y leaves ShoeSizeGenderId at its default.
                switch (shoesize.GENDER)
                {
                    case "F":
                        info.ShoeSizeGenderId = (int)SexType.Female;
                        break;
                    case "M":
                        info.ShoeSizeGenderId = (int)SexType.Male;
                        break;
                    case "Y":
                        info.ShoeSizeGenderId = (int)SexType.Youth;
                        break;
                }
            }
            info.CreatedOn = scanInfo.CREATEDDATE ?? default(DateTime);

            // A missing scan type counts as 0. When 0 is not one of the listed types, no image is
            // loaded.
            switch (scanInfo.SCANTYPEID ?? 0)
            {
                case (short)ScanType.Flat:
                case (short)ScanType.Dynamic:
                    // For Flat and Dynamic scans the images come from SCANIMAGE, and a Facade.Scan
                    // built for the same id decides whether the scan is a dynamic gait scan.
                    var scanImage = EntityContext.OrderingSystem.SCANIMAGEs.FirstOrDefault(i => i.SCANID == scanId);
                    if (scanImage != null)
                    {
                        info.LeftFootImage = scanImage.RIGHTIMAGE;
                        info.RightFootImage = scanImage.LEFTIMAGE;
                    }

                    var scan =  new Facade.Scan{ ScanId = scanId};
                    info.HasDynaScan = scan.IsDynamicGaitScan();
                    break;
                case (short)ScanType.Flatbed:
                    {
                        // For flatbed scans, the scan's first FLATBED row ordered by LEFTIMAGEID
                        // gives the ids of the two FLATBEDIMAGE rows. Each side is set only when
                        // its row and its image bytes both exist.
                        var flatbedData = (from f in EntityContext.OrderingSystem.FLATBEDs
                                           orderby f.LEFTIMAGEID
                                           where f.SCANID == scanId
                                           select f).FirstOrDefault();

                        if (flatbedData != null)
                        {
                            var right = EntityContext.OrderingSystem.FLATBEDIMAGEs.FirstOrDefault(f => f.ID == flatbedData.RIGHTIMAGEID);
                            if (right != null && right.IMAGE != null)
                            {
                                info.RightFootImage = right.IMAGE;
                            }

                            var left = EntityContext.OrderingSystem.FLATBEDIMAGEs.FirstOrDefault(f => f.ID == flatbedData.LEFTIMAGEID);
                            if (left != null && left.IMAGE != null)
                            {
                                info.LeftFootImage = left.IMAGE;
                            }
                        }
                    }
                    break;
            }

            return info;
        }

        /// <summary>
        /// Decodes the image bytes into a 25 by 50 pixel bitmap; decoding at that size means the
        /// full-size image is not kept. Freeze makes the result read-only, so it can be used from
        /// threads other than the one that created it. Null input gives null.
        /// </summary>
        private BitmapSource GetThumbnail(byte[] image)
        {
            if (image == null)
            {
                return null;
            }

            var stream = new MemoryStream(image);
            var bitimg = new BitmapImage();
            bitimg.BeginInit();
            bitimg.DecodePixelWidth = 25; bitimg.DecodePixelHeight = 50;
            bitimg.StreamSource = stream; bitimg.EndInit();
            bitimg.Freeze(); 
            return bitimg;
        }

        /// <summary>
        /// Decodes the image bytes at full size into a WriteableBitmap and freezes it; null input
        /// gives null.
        /// </summary>
        private WriteableBitmap GetBitmapSource(byte[] image)
        {
            if (image == null)
            {
                return null;
            }

            var stream = new MemoryStream(image);
            
            var source = new BitmapImage();
            source.BeginInit();
            source.StreamSource = stream;
            source.CreateOptions = BitmapCreateOptions.None;
            source.CacheOption = BitmapCacheOption.None;
            source.EndInit();

            WriteableBitmap retVal = new WriteableBitmap(source);
            retVal.Freeze();

            return retVal;
        }

        /// <summary>
        /// Encodes the bitmap as a single-frame PNG file at the folder and file name given.
        /// FileMode.Create replaces an existing file of that name.
        /// </summary>
        public void SavePNGImage(string path, string fileName, BitmapSource source)
        {
            var filestream = new FileStream(Path.Combine(path, fileName), FileMode.Create);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            encoder.Save(filestream);
            filestream.Close();
        }

        /// <summary>
        /// Same as SavePNGImage but writes JPEG, at quality 100, the encoder's highest setting.
        /// </summary>
        public void SaveJPGImage(string path, string fileName, BitmapSource source)
        {
            var filestream = new FileStream(Path.Combine(path, fileName), FileMode.Create);

            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            encoder.QualityLevel = 100;
            encoder.Save(filestream);
            filestream.Close();
        }

        /// <summary>
        /// Rebuilds the wizard summary list of a stored order so it can be shown and edited again.
        /// A Patient item comes before the items of the first detail that has a scan. Each detail
        /// then gives its product items; orthotics also give thickness, top cover and one item per
        /// add-mod. Notes and additional-information items come last. Every item and detail is
        /// flagged IsRegenerated. The ORDER passed in is changed: a null ADDITIONALORDERINFO or
        /// SERVICEPRIORITY is set to 0.
        /// </summary>
        public ObservableCollection<OrderSummaryDetail> CreateWizardSummarys(ORDER order)
        {
            var retVal = new ObservableCollection<OrderSummaryDetail>();

            // get order details
            var orderDetails = GetOrderDetails(order);

            // fist get scan info
            bool isPatientSummaryItemCreated = false;
            OrderSummaryDetail tempSummaryItem = null;
            foreach (var orderDetail in orderDetails)
            {
                orderDetail.IsRegenerated = true;
                // adding patient info in the summary control
                if (orderDetail.SCANID != null && !isPatientSummaryItemCreated)
                {
                    tempSummaryItem = new OrderSummaryDetail();
                    tempSummaryItem.Index = SummaryIndex.Patient;
                    tempSummaryItem.OwnerWizardId = (int)GeneralWizardId.ScanSelectionPageId;
                    tempSummaryItem.IsUIVisible = false;
                    tempSummaryItem.IsRegenerated = true;
                    tempSummaryItem.OrderObject = order;
                    retVal.Add(tempSummaryItem);
                    isPatientSummaryItemCreated = true;
                }
                
                if (orderDetail.PRODUCTKIND == (int)ProductType.OrthoticProduct)
                {
                    OrthoticTopCoverLength topCoverLength;
                    // GetOrthotic also returns the top-cover length through its out parameter; the
                    // top-cover item below uses it.
                    var orthotic = _productService.GetOrthotic(orderDetail.PRODUCTID,
                                                  out topCoverLength);

                    // set orthotic summary info
                    tempSummaryItem = new OrderSummaryDetail();

                    // In an Orthotic order the orthotic is the main product; in any other order
                    // type it is shown as a footwear orthotic.
                    if (order.ORDERTYPE == (int)OrderTypes.Orthotic)
                    {
                        tempSummaryItem.Index = SummaryIndex.Product;                        
                    }
                    else
                    {
                        tempSummaryItem.Index = SummaryIndex.FootwearOrthotic;
                    }

                    tempSummaryItem.OwnerWizardId = (int)WizardId.ProductListingPageId;
                    tempSummaryItem.LeftThumbnail = orthotic.ThumbnailImage;
                    tempSummaryItem.IsUIVisible = true;
                    tempSummaryItem.IsRegenerated = true;
                    tempSummaryItem.Desc = new OrderSummaryDesc(
                        "", orthotic.WebProductName, "");
                    tempSummaryItem.Quantity = orderDetail.QUANTITY;
                    // The item stores a clone marked display-only, so CreateOrder skips it and
                    // makes no detail line from it.
                    tempSummaryItem.OrderObject = orderDetail.Clone();
                    (tempSummaryItem.OrderObject as ORDERDETAIL).IsDisplayOnly = true;
                    (tempSummaryItem.OrderObject as ORDERDETAIL).OrderedItem = orthotic;
                    retVal.Add(tempSummaryItem);

                    // just show the thickness name
                    if (orderDetail.THICKNESSNAME != null && orderDetail.THICKNESSNAME != string.Empty)
                    {
                        tempSummaryItem = new OrderSummaryDetail();
                        tempSummaryItem.Index = SummaryIndex.ControlOption;
                        tempSummaryItem.OwnerWizardId = (int)WizardId.ProductListingPageId;
                        tempSummaryItem.Desc = new OrderSummaryDesc(
                            Resources.Strings.TCS_OrderDataService_ControlOption,
                            orderDetail.THICKNESSNAME,
                            "");
                        tempSummaryItem.IsUIVisible = true;
                        tempSummaryItem.IsRegenerated = true;
                        tempSummaryItem.OrderObject = orderDetail.Clone();
                        (tempSummaryItem.OrderObject as ORDERDETAIL).IsDisplayOnly = true;
                        retVal.Add(tempSummaryItem);
                    }

                    // cap
                    var orthoticTopCover = _productService.GetOrthoticTopCover(Guid.Parse(orderDetail.TOPCOVERID));
                    tempSummaryItem = new OrderSummaryDetail();
                    tempSummaryItem.Index = SummaryIndex.OrthoticTopCoverLength;
                    tempSummaryItem.OwnerWizardId = (int)WizardId.ProductListingPageId;
                    tempSummaryItem.LeftThumbnail = topCoverLength.ThumbnailImage;
                    tempSummaryItem.RightThumbnail = orthoticTopCover.THUMBNAILIMAGE;
                    tempSummaryItem.IsUIVisible = true;
                    tempSummaryItem.IsRegenerated = true;
                    tempSummaryItem.Desc = new OrderSummaryDesc(
                        Resources.Strings.TCS_OrderDataService_Topcover,  
                        topCoverLength.Name + ", " + orthoticTopCover.TOPCOVERNAME,
                        "");
                    // This clone is not marked display-only, so when the summary is submitted
                    // again, CreateOrder makes the orthotic's detail line from the top-cover item.
                    tempSummaryItem.OrderObject = orderDetail.Clone();
                    (tempSummaryItem.OrderObject as ORDERDETAIL).OrderedItem = orthoticTopCover;
                    retVal.Add(tempSummaryItem);

                    // The add-mod rows come sorted by importance and name. Each new ADDMODID
                    // starts a new summary item, and the detail rows that follow are collected
                    // into that item's AddModDTO.
                    var addmods = GetOrderDetailAddMods(orderDetail.ORDERDETAILID);
                    OrderSummaryDetail prDesc = null;
                    AddModDTO aItem = null;
                    string leftcontent = string.Empty;
                    string rightcontent = string.Empty;
                    string northsouthcontent = string.Empty;
                    // Guid.Empty means that no add-mod has been seen yet.
                    Guid previousAddModId = Guid.Empty;
                    foreach (var addmod in addmods)
                    {
                        addmod.IsRegenerated = true;
                        // A change of ADDMODID closes the previous group. prDesc keeps the item
                        // built for that group, so its text can be finished below after the new
                        // item has been added.
                        if (previousAddModId == Guid.Empty || previousAddModId != Guid.Parse(addmod.ADDMODID))
                        {
                            // for the first one, only updates prdes
                            prDesc = tempSummaryItem;

                            tempSummaryItem = new OrderSummaryDetail();
                            aItem = new AddModDTO();
                            aItem.Details = new System.Collections.Generic.List<ADDMODDETAIL>();
                            tempSummaryItem.IsUIVisible = true;
                            tempSummaryItem.IsRegenerated = true;
                            tempSummaryItem.Index = SummaryIndex.AddMods;
                            tempSummaryItem.OwnerWizardId = CommonServices.GetSpecialWizardId(1);
                            tempSummaryItem.ChildId = addmod.ADDMODID.ToString();
                            tempSummaryItem.ChildParentId = addmod.ADDMODID.ToString();
                            aItem.AddMod = _productService.GetAddMod(Guid.Parse(addmod.ADDMODID));
                            // .Value throws if the add-mod has no ADDSMODSSTATUS.
                            aItem.AddModStatus = aItem.AddMod.ADDSMODSSTATUS.Value;
                            tempSummaryItem.Desc = new OrderSummaryDesc(aItem.AddMod.ADDMODNAME, "", "");
                            tempSummaryItem.OrderObject = aItem;
                            retVal.Add(tempSummaryItem);

                            // The previous group's collected left, right and north/south texts are
                            // written into its description, then cleared for the new group.
                            if (previousAddModId != Guid.Empty)
                            {
                                if (leftcontent != string.Empty)
                                {
                                    prDesc.Desc.Desc = Resources.Strings.TCS_OrderDataService_Left + leftcontent;
                                }

                                if (rightcontent != string.Empty)
                                {
                                    // Desc1 is appended to rather than replaced.
                                    prDesc.Desc.Desc1 = prDesc.Desc.Desc1 + Resources.Strings.TCS_OrderDataService_Right + rightcontent ;
                                }

                                if (northsouthcontent != string.Empty)
                                {
                                    // North/south text replaces any left text already in Desc.
                                    prDesc.Desc.Desc = northsouthcontent;
                                }

                                // DescName gets the trailing colon separator only when some detail
                                // text follows it.
                                if (prDesc.Desc.Desc != string.Empty || prDesc.Desc.Desc1 != string.Empty)
                                {
                                    prDesc.Desc.DescName = prDesc.Desc.DescName + " : ";
                                }

                                leftcontent = string.Empty;
                                rightcontent = string.Empty;
                                northsouthcontent = string.Empty;
                            }
                        }

                        // Rows without ADDMODDETAILID, such as the East_West_Edge rows that
                        // CreateOrder writes, only create the group item.
                        if (addmod.ADDMODDETAILID != null)
                        {
                            var aitem = _productService.GetAddModDetail(Guid.Parse(addmod.ADDMODDETAILID));
                            // .Value throws when ADDMODLEFTRIGHT is null.
                            aitem.LeftRight = addmod.ADDMODLEFTRIGHT.Value;
                            aItem.Details.Add(aitem);

                            if (aitem.AddModDetailId != null)
                            {
                                // ADDMODLEFTRIGHT is a bit mask: bit 1 marks the left side, bit 2
                                // the right side, and 0 is collected as north/south text. Example:
                                // rows with values 1 for "A" and 3 for "B" give left "A, B" and
                                // right "B".
                                if ((addmod.ADDMODLEFTRIGHT & 1) > 0)
                                {
                                    aitem.SetCheckValue(true);
                                    // Values are joined with comma separators in row order.
                                    if (leftcontent != string.Empty)
                                    {
                                        leftcontent = leftcontent + ", " + aitem.Value;
                                    }
                                    else
                                    {
                                        leftcontent = leftcontent + aitem.Value;
                                    }
                                }

                                if ((addmod.ADDMODLEFTRIGHT & 2) > 0)
                                {
                                    aitem.SetRightCheckValue(true);
                                    if (rightcontent != string.Empty)
                                    {
                                        rightcontent = rightcontent + ", " + aitem.Value;
                                    }
                                    else
                                    {
                                        rightcontent = rightcontent + aitem.Value;
                                    }
                                }

                               
                                if (addmod.ADDMODLEFTRIGHT == 0)
                                {
                                    aitem.SetCheckValue(true);
                                    if (northsouthcontent != string.Empty)
                                    {
                                        northsouthcontent = northsouthcontent + ", " + aitem.Value;
                                    }
                                    else
                                    {
                                        northsouthcontent = northsouthcontent + aitem.Value;
                                    }
                                }
                            }
                        }

                        previousAddModId = Guid.Parse(addmod.ADDMODID);
                    }

                    // The loop finishes a group only when the next one starts, so the last group's
                    // text is written here in the same way.
                    if (leftcontent != string.Empty)
                    {
                        tempSummaryItem.Desc.Desc = Resources.Strings.TCS_OrderDataService_Left + leftcontent;
                    }

                    if (rightcontent != string.Empty)
                    {
                        tempSummaryItem.Desc.Desc1 = tempSummaryItem.Desc.Desc1 + Resources.Strings.TCS_OrderDataService_Right + rightcontent;
                    }

                    if (northsouthcontent != string.Empty)
                    {
                        tempSummaryItem.Desc.Desc = northsouthcontent;
                    }

                    if (tempSummaryItem.Desc.Desc != string.Empty || tempSummaryItem.Desc.Desc1 != string.Empty)
                    {
                        tempSummaryItem.Desc.DescName = tempSummaryItem.Desc.DescName + " : ";
                    }
                }
                else if (orderDetail.PRODUCTKIND == (int)ProductType.Footwear)
                {
                    Footwear family;
                    // For footwear, the family supplies the name and thumbnail. The product row
                    // supplies the text in the form color, US size/EUR size, width.
                    var footwearItem = _productService.GetFootwearProduct(orderDetail.PRODUCTID, out family);

                    tempSummaryItem = new OrderSummaryDetail();
                    tempSummaryItem.Index = SummaryIndex.Product;
                    tempSummaryItem.OwnerWizardId = (int)WizardId.ProductListingPageId;
                    tempSummaryItem.LeftThumbnail = family.ThumbnailImage;
                    tempSummaryItem.IsUIVisible = true;
                    tempSummaryItem.IsRegenerated = true;

                    var productDesc = footwearItem.COLORNAMEDESC + ", " +
                            footwearItem.USSIZE + "/" + footwearItem.EURSIZE + ", " +
                            footwearItem.WIDTHNAMEDESC;
                    tempSummaryItem.Desc = new OrderSummaryDesc(
                        family.WebProductName,
                        productDesc, "");
                    tempSummaryItem.Quantity = orderDetail.QUANTITY;
                    // The detail itself, not a clone, is stored, and it is not display-only, so
                    // CreateOrder turns it back into a detail line.
                    tempSummaryItem.OrderObject = orderDetail;
                    orderDetail.OrderedItem = family;
                    retVal.Add(tempSummaryItem);
                }
                else if (orderDetail.PRODUCTKIND == (int)ProductType.Torsalia)
                {
                    Torsalia family;
                    // Torsalia items follow the footwear pattern, with color, size and support
                    // text.
                    var footwearItem = _productService.GetTherafrimProduct(orderDetail.PRODUCTID, out family);

                    tempSummaryItem = new OrderSummaryDetail();
                    tempSummaryItem.Index = SummaryIndex.Product;
                    tempSummaryItem.OwnerWizardId = (int)WizardId.ProductListingPageId;
                    tempSummaryItem.LeftThumbnail = family.ThumbnailImage;
                    tempSummaryItem.IsUIVisible = true;
                    tempSummaryItem.IsRegenerated = true;

                    var productDesc = footwearItem.COLORNAMEDESC + ", " +
                            footwearItem.SIZEDESC + ", " + footwearItem.SUPPORTNAMEDESC;
                    tempSummaryItem.Desc = new OrderSummaryDesc(
                        family.WebProductName,
                        productDesc, "");
                    tempSummaryItem.Quantity = orderDetail.QUANTITY;
                    tempSummaryItem.OrderObject = orderDetail;
                    orderDetail.OrderedItem = family;
                    retVal.Add(tempSummaryItem);
                }
                else if (orderDetail.PRODUCTKIND == (int)ProductType.Other)
                {
                    var otherProductItem = _productService.GetOtherProduct(orderDetail.PRODUCTID);

                    tempSummaryItem = new OrderSummaryDetail();
                    tempSummaryItem.Index = SummaryIndex.Product;
                    // Other products record their PRODUCTID as ChildId and belong to the common
                    // product page.
                    tempSummaryItem.ChildId = orderDetail.PRODUCTID.ToString();
                    tempSummaryItem.OwnerWizardId = (int)GeneralWizardId.CommonProductPage;
                    tempSummaryItem.LeftThumbnail = otherProductItem.ThumbnailImage;
                    tempSummaryItem.IsUIVisible = true;
                    tempSummaryItem.IsRegenerated = true;
                    tempSummaryItem.Desc = new OrderSummaryDesc("", otherProductItem.WebProductName, "");
                    tempSummaryItem.Quantity = orderDetail.QUANTITY;
                    tempSummaryItem.OrderObject = orderDetail;
                    orderDetail.OrderedItem = otherProductItem;
                    retVal.Add(tempSummaryItem);
                }
            }

            // add the order Comments in
            if (!string.IsNullOrEmpty(order.ORDERNOTES))
            {
                // The notes item uses the OrthoticInstructions index and wraps the whole order, so
                // CreateOrder reads notes, additional info and priority back from it.
                tempSummaryItem = new OrderSummaryDetail();
                tempSummaryItem.Index = SummaryIndex.OrthoticInstructions;
                tempSummaryItem.IsUIVisible = true;
                tempSummaryItem.IsRegenerated = true;
                tempSummaryItem.OwnerWizardId = CommonServices.GetSpecialWizardId(2);
                string content = Resources.Strings.TCS_OrderDataService_OrderNotes;
                tempSummaryItem.Desc = new OrderSummaryDesc(content, "", "");
                tempSummaryItem.Desc.Desc = order.ORDERNOTES;
                tempSummaryItem.OrderObject = order;
                retVal.Add(tempSummaryItem);
            }

            if (order.ADDITIONALORDERINFO == null)
            {
                order.ADDITIONALORDERINFO = 0; 
            }

            if (order.SERVICEPRIORITY == null)
            {
                order.SERVICEPRIORITY = 0;
            }

            // The two values are summed and the sum is tested bit by bit against each OrderInfos
            // member; a sum equals a bitwise OR only when the two share no bits. Example with
            // members 1, 2 and 4: info 1 plus priority 4 gives 5, which matches 1 and 4, and their
            // descriptions are listed one per line.
            var value = order.ADDITIONALORDERINFO + order.SERVICEPRIORITY;
            if (value > 0)
            {
                tempSummaryItem = new OrderSummaryDetail();
                tempSummaryItem.Index = SummaryIndex.OrderAdditionalInfo;
                tempSummaryItem.IsUIVisible = true;
                tempSummaryItem.IsRegenerated = true;
                tempSummaryItem.OwnerWizardId = CommonServices.GetSpecialWizardId(2);
                string content = Resources.Strings.TCS_OrderDataService_Information;
                string result = string.Empty;
                var values = Enum.GetValues(typeof(OrderInfos));
                tempSummaryItem.OrderObject = order;

                foreach (OrderInfos info in values)
                {
                    if (((int)info & value.Value) > 0)
                    {
                        if (result != string.Empty)
                        {
                            result = result + "\n";
                        }
                        result = result + Converters.EnumDisplayLangConverter.GetDescription<OrderInfos>(info);
                    }
                }

                // The item is added only when at least one member matched.
                if (result != string.Empty)
                {
                    tempSummaryItem.Desc = new OrderSummaryDesc(content, result, "");
                    retVal.Add(tempSummaryItem);
                }                
            }

            return retVal;
        }
        #endregion		
		
        #region Scan Review Methods
				
        /// <summary>
        /// Same counting scheme as BuildOrder, for scans: Amount is 1 for a filter's first scan and
        /// grows by one for each further scan.
        /// </summary>
        private ScanDTO BuildScan(ScanDTO s, ReviewedScanFilter f, List<ReviewedScanFilter> newFilters)
        {
            s.Filter = f;
            if (f != null)
            {
                if (!newFilters.Contains(f))
                {
                    f.Amount = 1;
                    newFilters.Add(f);
                }
                else
                    f.Amount++;
            }
            return s;
        }
				
        /// <summary>
        /// Builds a scan view model from a scan, its patient and its scan type. SCANID and
        /// PATIENTID must be GUID strings, or Guid.Parse throws.
        /// </summary>
        private ScanDTO createScanVm(
            SCAN s, PATIENT p, SCANTYPE t){
            
            var scanIdentifier = Guid.Parse(s.SCANID);		
            var patientIdentifier = Guid.Parse(s.PATIENTID);
            var scanVM = new ScanDTO()
            {
                ScanId = scanIdentifier,                
                ScanTypeId = s.SCANTYPEID,
                PatientId = patientIdentifier,
                CreatedDate = s.CREATEDDATE,
                PatientFirstName = p.FIRSTNAME,
                PatientLastName = p.LASTNAME,
                ScanType = t.DESCRIPTION
                                
            };
            // A scan that was never reviewed gets the current time as its review date and state 0.
            scanVM.ReviewDate = s.REVIEWDATE == null ? DateTime.Now : s.REVIEWDATE;
            scanVM.ReviewState = s.REVIEWSTATE == null? 0 : s.REVIEWSTATE;
            return scanVM;
        }
				
        /// <summary>
        /// The first filter whose expression accepts the scan wins; the result is null when none
        /// matches. Each expression is compiled on every call.
        /// </summary>
        private ReviewedScanFilter GetScanReviewFilter(
            ObservableCollection<ReviewedScanFilter> filters, ScanDTO scan)
        {
            ReviewedScanFilter vm = null;
            foreach (var c in filters)
            {
                if(c.Expression.Compile().Invoke(scan))
                {
                    vm = c;
                    break;
                }
            }
            return vm;
        }

        /// <summary>
        /// Returns a scan's comments ordered by UPDATEDON, skipping rows whose DELETIONCODE is 1.
        /// The user names come from joining the scan's DOCTORID to USERs, so every comment of a
        /// scan carries the same names while UserId is the comment's own. The inner joins drop all
        /// comments of a scan with no matching doctor user.
        /// </summary>
        public ScanReviewCommentDTO[] GetScanReivewComments(string scanId){
            var _entity = EntityContext.OrderingSystem;

            IQueryable<ScanReviewCommentDTO> retVal = 
                    _entity.SCANREVIEWCOMMENTs
                        .Join(
                            _entity.SCANs,
                            c => c.SCANID,
                            s => s.SCANID,
                            (c, s) => new { c, s })
                        .Join(
                                _entity.USERs,
                                cs => cs.s.DOCTORID,
                                u => u.USERID,
                                (cs, u) => new { c = cs, u })
                                .Where(r => r.c.c.SCANID == scanId && r.c.c.DELETIONCODE != 1)
                                .OrderBy(r => r.c.c.UPDATEDON)
                                .Select( r => new ScanReviewCommentDTO(){
                                    CommentId = r.c.c.COMMENTID,
                                    UserId = r.c.c.USERID,
                                    Comments = r.c.c.COMMENTS,
                                    UpdatedOn = r.c.c.UPDATEDON,
                                    ScanId = r.c.c.SCANID,
                                    PartyId = r.c.c.PARTYID,
                                    Party = r.c.c.PARTY,
                                    Flag = r.c.c.FLAG,
                                    TDate = r.c.c.TDATE,
                                    UserFirstName = r.u.FIRSTNAME,
                                    UserLastName = r.u.LASTNAME
                                });               
            // The query runs against the database here, when ToArray enumerates it.
            return retVal.AsQueryable().ToArray();
        }

        /// <summary>
        /// Adds a review comment through the spScanReviewAdd stored procedure on a Firebird
        /// connection of its own, outside the Entity Framework context. A new GUID is generated as
        /// the comment id. Returns true once the procedure has run, or false after logging any
        /// error.
        /// </summary>
        public bool AddScanReviewComments(string scanId, string userId, string comments, int flag)
        {
            bool retval = false;
            try
            {
                using (FbConnection cn = new FbConnection(AppBaseSettings.DbConnectionString))
                {
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = "spScanReviewAdd";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@lang", AppSettings.ActiveLanguage);
                        var commentId = Guid.NewGuid().ToString();
                        cmd.Parameters.Add("@CommentId", FirebirdSql.Data.FirebirdClient.FbDbType.Char, 38).Value = commentId;
                        cmd.Parameters.Add("@ScanId", FirebirdSql.Data.FirebirdClient.FbDbType.Char, 38).Value = scanId;
                        cmd.Parameters.Add("@UserId", FirebirdSql.Data.FirebirdClient.FbDbType.Char, 38).Value = userId;
                        cmd.Parameters.Add("@Comments", FirebirdSql.Data.FirebirdClient.FbDbType.VarChar).Value = comments;
                        cmd.Parameters.Add("@Flag", FirebirdSql.Data.FirebirdClient.FbDbType.Integer).Value = flag;
                        // IsKeepReviewState is sent as 0 on every call.
                        cmd.Parameters.Add("@IsKeepReviewState", FirebirdSql.Data.FirebirdClient.FbDbType.Integer).Value = 0;


                        // The connection is opened only if it is closed; the using blocks dispose
                        // of the command and connection on every path.
                        if (cmd.Connection.State == ConnectionState.Closed)
                            cmd.Connection.Open();
                        cmd.ExecuteNonQuery();
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                retval = false;
            }
            return retval;
        }

        /// <summary>
        /// Sets a scan's review state through spUpdateScanReviewState on its own connection.
        /// Returns true on success, or false after logging an error.
        /// </summary>
        public bool SetReviewStateToScanReview(string scanId, int reviewstate)
        {
            bool retval = false;
            try
            {
                using (FbConnection cn = new FbConnection(AppBaseSettings.DbConnectionString))
                {
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = "spUpdateScanReviewState";
                        cmd.CommandType = CommandType.StoredProcedure;

                        cmd.Parameters.AddWithValue("@lang", AppSettings.ActiveLanguage);

                        cmd.Parameters.Add("@ScanIdd", FirebirdSql.Data.FirebirdClient.FbDbType.Char, 38).Value = scanId;
                        cmd.Parameters.Add("@ReviewState", FirebirdSql.Data.FirebirdClient.FbDbType.Integer).Value = reviewstate;


                        if (cmd.Connection.State == ConnectionState.Closed)
                            cmd.Connection.Open();
                        cmd.ExecuteNonQuery();
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                retval = false;
            }            
            return retval;
        }

        /// <summary>
        /// Reads the first SETTINGS row for the doctor id. The option is on only when
        /// ISSHOWADDMODSINONEVIEW is 1; a missing row or any error gives false.
        /// </summary>
        public bool GetIsShowAddModsInOneViewSetting(string userId)
        {
            try
            {
                var entity = EntityContext.OrderingSystem;

                var val = entity.SETTINGS.FirstOrDefault(u => u.DOCTORID == userId);

                if (val == null)
                {
                    return false;
                }
                return val.ISSHOWADDMODSINONEVIEW == 1;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
        }
        #endregion Scan Review Methods
    }
}
