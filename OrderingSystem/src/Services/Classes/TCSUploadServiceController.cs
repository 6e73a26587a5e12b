/*
 * Sends locally stored orders, and the user, patient, scan, examination and gait or flatbed
 * records they depend on, to a remote upload service through a channel proxy. After each send it
 * writes the transmission date returned by the server into the local row's TDATE. The network
 * entry points follow the same sequence: check service availability, resolve the account, open the
 * proxy into the shared _service field (or a local proxy for the stock refresh), run per-record
 * helpers, then close or abort the proxy. The Upload helpers skip rows whose TDATE is already set,
 * while the Resend and Resubmit helpers send again regardless. The Get methods turn entity rows
 * into proxy contracts, and the Update methods stamp and save them. The stock refresh fetches two
 * XML product lists and copies their quantity and colour values onto matching local product rows.
 */
using OrderingSystem.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using TCSServices.Controllers;
using TCSServices.DataContracts;
using System.Configuration;
using System.Xml;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Data.Entity;
using welvario.logger;

namespace OrderingSystem.Services.Classes
{
    public partial class TCSUploadServiceController : TCSServiceSecureController<OrderingSystemProxy.IUploadServiceChannel>, OrderingSystem.Services.Interfaces.ITCSUploadService
    {
        /// <summary>
        /// One proxy per controller instance. Each public operation assigns it, then closes or
        /// aborts it when done. Calls on the same instance must not overlap, or one call would
        /// close the other's proxy.
        /// </summary>
        private OrderingSystemProxy.IUploadServiceChannel _service = null;

        /// <summary>
        /// This method is used to create an instance of TCSUploadServiceController 
        /// </summary>
        public TCSUploadServiceController() : base("UploadService.svc", Data.Globals.User.AccountNumber)
        {
            // RPC registration runs for the account from Data.Globals.User, so a user must be
            // logged in before this controller is created.
            TCSServices.Controllers.CommonServiceController.RegisterRPC(this.AccountNumber);

            // The indexer returns null for a missing key, so ToString() throws if
            // IsNewExaminationMaintenance is not in app settings. Only "yes" turns the flag on, in
            // any letter case.
            Globals.GlobalViarable.IsNewExaminationMaintenance = ConfigurationManager.AppSettings["IsNewExaminationMaintenance"].ToString().ToLower() == "yes";
        }

        /// <summary>
        /// This method is used to get the TCS upload service 
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// </summary>
        private OrderingSystemProxy.IUploadServiceChannel GetTCSUploadService(string userName, string password)
        {
            TCSServices.DataContracts.SvcExecutionErrorType errType;

            // base.GetService builds the channel for this account's credentials and reports the
            // outcome through errType. The channel reaches the caller only when that outcome is
            // Succeeded.
            OrderingSystemProxy.IUploadServiceChannel svrService = base.GetService(userName, password, out errType);

            // Any error type other than None yields null. The first call made on _service after
            // that throws NullReferenceException, which the callers' catch blocks log.
            return errType != TCSServices.DataContracts.SvcExecutionErrorType.Succeeded ? null : svrService;
        }

        /// <summary>
        /// Event for progress bar
        /// <list type="table">
        /// <item status="number">progress bar number</item>
        /// <item status="text">progress bar text</item>
        /// </list>
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;

        /// <inheritdoc/>
        public SvcExecutionErrorType SendTCSData(Guid orderId)
        {
            // Every entry point checks service availability before touching the database or the
            // network, and returns that error unchanged.
            SvcExecutionErrorType serviceAvail = CommonServiceController.CheckServiceAvailable();
            if (serviceAvail != SvcExecutionErrorType.Succeeded)
                return serviceAvail;

            // A null UserId means no user is logged in. InvalidToken is returned before any query
            // runs, so the account join below is never run with a null id.
            if (Data.Globals.User.UserId == null)
                return SvcExecutionErrorType.InvalidToken;

            // Uploads read and stamp through this context. The account and the order are read
            // through EntityContext.OrderSendSystem instead.
            var context = EntityContext.CreateOrderSendSystemContext();

            //Get Account 
            ACCOUNT account = (from a in EntityContext.OrderSendSystem.ACCOUNTs
                               join u in EntityContext.OrderSendSystem.USERs on a.ACCOUNTNO equals u.ACCOUNTNUMBER
                               where u.USERID == Data.Globals.User.UserId
                               select a).FirstOrDefault();

            // With no ACCOUNT row joined to the current user there are no service credentials.
            // This method returns Other for that case, while the batch and resubmit methods return
            // AuthenticationFailure.
            if (account == null)
                return SvcExecutionErrorType.Other;


            // Context creation and the account query happen before this try. Exceptions from them
            // are not logged here and reach the caller directly.
            try
            {
                //Get Order
                var order = EntityContext.OrderSendSystem.ORDERs.FirstOrDefault(o => o.ORDERID == orderId.ToString());
                // When no order matches the id, nothing is sent and no proxy is opened, so the
                // finally block has nothing to close and the method still returns Succeeded.
                if (order != null)
                {

                    #region SendORODER
                    // result collects the outcome of every part. A failed part sets it to false,
                    // but the parts after it are still attempted. The batch method stops an order
                    // at its first failed step instead.
                    bool result = true;

                    // An order with no scan goes straight to the order upload. User, patient, scan
                    // and examination uploads apply only when a scan is attached.
                    _service = GetTCSUploadService(account.ACCOUNTNO, account.SERVICEPASSWORD);

                    if (order.SCANID != null)
                    {
                        // The ids are parsed from string columns. A null or malformed USERID
                        // throws here, and the catch below turns that into Other instead of
                        // UploadServiceException.
                        if (!UploadUserData(Guid.Parse(order.USERID), context))
                            result = false;

                        // PATIENTID is parsed directly here, without the null and Guid.Empty test
                        // that the batch method applies first. A null id throws and ends in Other.
                        if (!UploadPatientData(Guid.Parse(order.PATIENTID), context))
                            result = false;

                        // UploadScanImageData fills this value. It returns 0 when the scan row is
                        // missing, and 0 matches neither of the type checks below.
                        int? scanTypeId = null;

                        //upload scan data
                        if (!UploadScanImageData(Guid.Parse(order.SCANID), out scanTypeId, context))
                        {
                            result = false;
                        }

                        // Flatbed data exists only for Podia scans and gait data only for Gait or
                        // GaitC. Any other type sends just the image, the scan and the
                        // examination.
                        if (scanTypeId == (int)SCModules.Podia)
                        {
                            if (!UploadFlatbedData(Guid.Parse(order.SCANID), context))
                                result = false;
                        }

                        if (scanTypeId == (int)SCModules.GaitC || scanTypeId == (int)SCModules.Gait)
                        {
                            if (!UploadGaitscanData(Guid.Parse(order.SCANID), context))
                                result = false;
                        }


                        // The examination step runs for every scanned order, whatever the scan
                        // type. It reads either the extended or the old examination tables,
                        // depending on the configuration flag read in the constructor.
                        if (!UploadExaminationFinding(Guid.Parse(order.SCANID), context))
                            result = false;
                    }


                    //if there is no error upload order
                    if (result)
                    {
                        // The order's details, add-mods and header are sent only when every
                        // scan-related part succeeded. Otherwise nothing of the order itself is
                        // sent, its status stays as it was, and a later run can pick it up again.
                        result = UploadOrderData(order, context);
                    }

                    // A false result covers both a failed dependency part and a detail or add-mod
                    // inside UploadOrderData that could not be sent or stamped.
                    if (!result)
                        return SvcExecutionErrorType.UploadServiceException;


                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the try are logged here, including a NullReferenceException
                // from a proxy that GetTCSUploadService returned as null. Parts that were already
                // sent keep their TDATE stamps, because each stamp is saved as soon as it is made.
                LoggerAsync.Current.LogError(ex);
                return SvcExecutionErrorType.Other;
            }
            finally
            {
                // Close can throw on a faulted channel. The catch then aborts so the proxy is
                // still released. Abort is skipped when the state is already Faulted.
                if (_service != null)
                {
                    try
                    {
                        _service.Close();
                    }
                    catch
                    {
                        if (_service.State != System.ServiceModel.CommunicationState.Faulted)
                        {
                            _service.Abort();
                        }
                    }

                }
            }

            // A missing order still returns Succeeded. A failed part or a failed order upload
            // returns UploadServiceException. Only an exception returns Other.
            return SvcExecutionErrorType.Succeeded;
        }

        /// <inheritdoc/>
        public SvcExecutionErrorType UploadTCSData()

        {
            SvcExecutionErrorType serviceAvail = CommonServiceController.CheckServiceAvailable();
            if (serviceAvail != SvcExecutionErrorType.Succeeded)
                return serviceAvail;

            if (Data.Globals.User.UserId == null)
                return SvcExecutionErrorType.InvalidToken;

            // Unlike SendTCSData, the context creation and account query sit inside this try. An
            // exception from them is logged and returned as Other.
            try
            {
                var context = EntityContext.CreateOrderSendSystemContext();
                var account = (from a in EntityContext.OrderSendSystem.ACCOUNTs
                               join u in EntityContext.OrderSendSystem.USERs on a.ACCOUNTNO equals u.ACCOUNTNUMBER
                               where u.USERID == Data.Globals.User.UserId
                               select a).FirstOrDefault();

                // A user without an account returns AuthenticationFailure before the pending
                // orders are read and before any proxy is opened.
                if (account == null)
                    return SvcExecutionErrorType.AuthenticationFailure;

                // Pending orders are those with status 1 and DELETIONCODE not 2.
                List<ORDER> orders = (from o in EntityContext.OrderSendSystem.ORDERs
                                      where o.DELETIONCODE != 2 && o.ORDERSTATUS == 1
                                      select o).ToList();


                // One proxy is shared by every order in the batch. If it came back null, each call
                // on it throws inside the per-step try blocks. Each affected order is then logged
                // and skipped, and the batch does not end.
                _service = GetTCSUploadService(account.ACCOUNTNO, account.SERVICEPASSWORD);

                // percentcomplete starts at 100 only so the step size can be computed from it. It
                // is reset to 0 before the loop uses it as the bar position.
                int percentcomplete = 100;
                int progressvalue = 0;

                if (orders.Any())
                {
                    // Six progress steps per order (user, patient, scan image, scan-type data,
                    // examination, order), so each step is an equal integer slice of 100. With 3
                    // orders: 100 / 3 = 33, 33 / 6 = 5 per step. Integer division means 17 or more
                    // orders gives a step of 0, so the bar stays at 0.
                    progressvalue = percentcomplete / orders.Count() / 6;
                }
                else
                {
                    // With nothing pending, the bar jumps to 100 before returning.
                    if (this.ProgressChanged != null)
                        this.ProgressChanged(this, new ProgressChangedEventArgs(percentcomplete, null));
                    // An empty pending list returns AuthenticationFailure, the same value as a
                    // missing account above, after the bar has been moved to 100.
                    return SvcExecutionErrorType.AuthenticationFailure;
                }

                // From here on percentcomplete is the running bar position, and it grows by
                // progressvalue after each reported step. With 3 orders and a step of 5, a fully
                // scanned first order reports 0, 5, 10, 15, 20 and 25, and the second order starts
                // at 30.
                percentcomplete = 0;

                // All orders share one context and one proxy. When a shared user or patient is
                // stamped for one order, later orders skip that row, because the fresh query sees
                // its TDATE set.
                foreach (ORDER order in orders)
                {
                    #region upload Order Data

                    // An order without a scan goes straight to the order upload and reports a
                    // single progress step. When such orders are in the batch, the bar finishes
                    // below 100.
                    if (order.SCANID != null)
                    {
                        int? scanTypeId = null;

                        try
                        {
                            // A false return is turned into an exception, so the single catch
                            // below handles both cases and logs one message that names the step.
                            if (!UploadUserData(Guid.Parse(order.USERID), context))
                            {
                                throw new Exception("Error executing upload");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only the messages of the original exception and its inner exception
                            // are carried into the logged exception, together with the step name.
                            Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Upload User Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                            LoggerAsync.Current.LogError(sendTCSDataEx);
                            // Each step has its own try. A failure logs the step name and
                            // continues to the next order, so one bad order never stops the batch,
                            // and the later steps for this order are skipped.
                            continue;
                        }
                        // Progress is reported with the position before this step's increment, so
                        // the first report of the batch is 0.
                        ReportProgress(percentcomplete, null);
                        percentcomplete = percentcomplete + progressvalue;
                        try
                        {
                            // A null or empty patient id counts as a failure of this step. The
                            // order is then skipped instead of being sent without a patient.
                            if (order.PATIENTID == null || Guid.Parse(order.PATIENTID) == Guid.Empty)
                                throw new Exception("Error executing upload");
                            else if (!UploadPatientData(Guid.Parse(order.PATIENTID), context))
                            {
                                throw new Exception("Error executing upload");
                            }
                        }
                        catch (Exception ex)
                        {
                            Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Upload Patient Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                            LoggerAsync.Current.LogError(sendTCSDataEx);
                            continue;
                        }
                        ReportProgress(percentcomplete, null);
                        percentcomplete = percentcomplete + progressvalue;

                        //upload scan data
                        try
                        {
                            // This step produces scanTypeId. The scan-type step below depends on
                            // it, so the two must stay in this order.
                            if (!UploadScanImageData(Guid.Parse(order.SCANID), out scanTypeId, context))
                            {
                                throw new Exception("Error executing upload");
                            }
                        }
                        catch (Exception ex)
                        {
                            Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Upload Scan Image Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                            LoggerAsync.Current.LogError(sendTCSDataEx);
                            continue;
                        }
                        ReportProgress(percentcomplete, null);
                        percentcomplete = percentcomplete + progressvalue;

                        try
                        {
                            // Scan types other than Podia, Gait and GaitC match no case, including
                            // the 0 returned for a missing scan row. The step still counts as done
                            // and advances the bar.
                            if (scanTypeId.HasValue)
                            {
                                switch ((SCModules)scanTypeId)
                                {
                                    case SCModules.Podia:
                                        if (!UploadFlatbedData(Guid.Parse(order.SCANID), context))
                                        {
                                            throw new Exception("Error executing upload");
                                        }
                                        break;

                                    case SCModules.GaitC:
                                    case SCModules.Gait:
                                        if (!UploadGaitscanData(Guid.Parse(order.SCANID), context))
                                        {
                                            throw new Exception("Error executing upload");
                                        }
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The message picks "Architech" for Podia and "Gait" for anything
                            // else. The cast assumes scanTypeId is set, since the scan step above
                            // always sets it.
                            Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Upload {0} Scan Data.\n{1}\n{2}", (SCModules)scanTypeId == SCModules.Podia ? "Architech" : "Gait", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                            LoggerAsync.Current.LogError(sendTCSDataEx);
                            continue;
                        }

                        ReportProgress(percentcomplete, null);
                        percentcomplete = percentcomplete + progressvalue;




                        try
                        {
                            if (!UploadExaminationFinding(Guid.Parse(order.SCANID), context))
                            {
                                throw new Exception("Error executing upload");
                            }
                        }
                        catch (Exception ex)
                        {
                            // The examination step logs with the same "Upload Scan Image Data"
                            // wording as the image step, so a log entry with that text can come
                            // from either step.
                            Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Upload Scan Image Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                            LoggerAsync.Current.LogError(sendTCSDataEx);
                            continue;
                        }
                        ReportProgress(percentcomplete, null);
                        percentcomplete = percentcomplete + progressvalue;
                    }

                    try
                    {
                        // The return value is not checked. Only an exception counts as a failure
                        // here, so a false result still reports progress for the order.
                        UploadOrderData(order, context);
                    }
                    catch (Exception ex)
                    {
                        Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Upload Order Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                        LoggerAsync.Current.LogError(sendTCSDataEx);
                        continue;
                    }
                    // Only the final step of each order passes the ORDER as UserState, so
                    // listeners can tell when an order is finished.
                    ReportProgress(percentcomplete, order);
                    percentcomplete = percentcomplete + progressvalue;
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Only exceptions outside the per-step blocks land here, such as a failed context
                // creation, account query, order query or proxy creation. They end the whole batch
                // and return Other.
                LoggerAsync.Current.LogError(ex);
                return SvcExecutionErrorType.Other;
            }
            finally
            {
                if (_service != null)
                {
                    try
                    {
                        _service.Close();
                    }
                    catch
                    {
                        if (_service.State != System.ServiceModel.CommunicationState.Faulted)
                        {
                            _service.Abort();
                        }
                    }
                }
            }
            // Succeeded is returned even when some or all orders were skipped. Failures show only
            // in the log and in orders left at status 1, which the next run picks up again.
            return SvcExecutionErrorType.Succeeded;
        }

        /// <inheritdoc/>
        public SvcExecutionErrorType ResubmitTCSData(Guid orderId)
        {
            SvcExecutionErrorType serviceAvail = CommonServiceController.CheckServiceAvailable();
            if (serviceAvail != SvcExecutionErrorType.Succeeded)
                return serviceAvail;

            if (Data.Globals.User.UserId == null)
                return SvcExecutionErrorType.InvalidToken;

            // result starts as Succeeded and is only ever lowered to UploadServiceException by a
            // failed part. It decides both the return value and the local status written at the
            // end.
            SvcExecutionErrorType result = SvcExecutionErrorType.Succeeded;

            try
            {
                // Reads here go through EntityContext.OrderResubmitSystem, and the final status is
                // written through this separate context.
                var context = EntityContext.CreateOrderResubmitSystemContext();
                // As in the batch method, a user without an account gets AuthenticationFailure.
                // Here the lookup goes through the resubmit context holder.
                ACCOUNT account = (from a in EntityContext.OrderResubmitSystem.ACCOUNTs
                                   join u in EntityContext.OrderResubmitSystem.USERs on a.ACCOUNTNO equals u.ACCOUNTNUMBER
                                   where u.USERID == Data.Globals.User.UserId
                                   select a).FirstOrDefault();

                if (account == null)
                    return SvcExecutionErrorType.AuthenticationFailure;


                // ORDERID is a string column, so the Guid is turned into its string form before
                // the comparison.
                string Id = orderId.ToString();
                ORDER order = EntityContext.OrderResubmitSystem.ORDERs.Where(o => o.ORDERID == Id).FirstOrDefault();
                // The proxy is opened before the order is checked. If the order turns out to be
                // missing, the finally block still closes it.
                _service = GetTCSUploadService(account.ACCOUNTNO, account.SERVICEPASSWORD);

                // order is not null-checked. An unknown id throws here, and the outer catch
                // returns Other.
                if (order.SCANID != null)
                {

                    #region ReSendORODER

                    //upload scan data
                    int? scanTypeId = null;

                    try
                    {
                        // Each part is sent again only when the server reports that it does not
                        // have it. Parts the server already has are left alone.
                        if (!_service.VerifyUserInfo(Guid.Parse(order.USERID)))
                        {
                            // ResendUserData sends without looking at TDATE. A user stamped
                            // locally can still be missing on the server, and that case is why
                            // this path is taken.
                            if (!ResendUserData(Guid.Parse(order.USERID), context))
                            {
                                throw new Exception("Error executing resubmit");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Resubmit User Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                        LoggerAsync.Current.LogError(sendTCSDataEx);
                        // A failed part sets UploadServiceException but the remaining parts are
                        // still tried, so as much as possible reaches the server in one pass.
                        result = SvcExecutionErrorType.UploadServiceException;
                    }
                    try
                    {
                        // A missing patient id counts as a failed part, as in the batch method.
                        // Here it only lowers result, and the scan, type and examination parts
                        // still run.
                        if (order.PATIENTID == null || Guid.Parse(order.PATIENTID) == Guid.Empty)
                            throw new Exception("Error executing resubmit");
                        else if (!_service.VerifyPatientInfo(Guid.Parse(order.PATIENTID)))
                        {
                            if (!ResendPatientData(Guid.Parse(order.PATIENTID), context))
                            {
                                throw new Exception("Error executing resubmit");
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Resubmit Patient Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                        LoggerAsync.Current.LogError(sendTCSDataEx);
                        result = SvcExecutionErrorType.UploadServiceException;
                    }

                    //upload scan data
                    SCAN scan = EntityContext.OrderResubmitSystem.SCANs.Where(s => s.SCANID == order.SCANID).FirstOrDefault();
                    // The scan type comes from the local SCAN row, not from the resubmit output,
                    // so gait or flatbed data is checked even when the image was not resent.
                    scanTypeId = scan.SCANTYPEID;

                    int? resendScanType = null;

                    try
                    {
                        // A Verify call asks the server whether it already holds the record. A
                        // true answer skips the resend and leaves result unchanged.
                        if (!_service.VerifyScanImageInfo(Guid.Parse(order.SCANID)))
                        {
                            if (!ResubmitScanImageData(Guid.Parse(order.SCANID), out resendScanType, context))
                            {
                                throw new Exception("Error executing resubmit");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Resubmit Scan Image Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                        LoggerAsync.Current.LogError(sendTCSDataEx);
                        result = SvcExecutionErrorType.UploadServiceException;
                    }

                    try
                    {
                        // A SCAN row with no type skips both the flatbed and the gait check. A
                        // missing SCAN row throws on the assignment above, outside any inner try,
                        // so the method returns Other without writing a status.
                        if (scanTypeId.HasValue)
                        {
                            switch ((SCModules)scanTypeId)
                            {
                                case SCModules.Podia:
                                    if (!_service.VerifyFlatbedData(Guid.Parse(order.SCANID)))
                                    {
                                        if (!ResubmitFlatbedData(Guid.Parse(order.SCANID), context))
                                        {
                                            throw new Exception("Error executing resubmit");
                                        }
                                    }
                                    break;

                                case SCModules.GaitC:
                                case SCModules.Gait:
                                    if (!_service.VerifyGaitscanData(Guid.Parse(order.SCANID)))
                                    {
                                        if (!ResubmitGaitscanData(Guid.Parse(order.SCANID), context))
                                        {
                                            throw new Exception("Error executing resubmit");
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The Architech label is chosen by comparing the nullable type id with the
                        // integer value of Podia. Any other value, null included, is labelled
                        // Gait.
                        Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Resubmit {0} Scan Data.\n{1}\n{2}", scanTypeId == (int)SCModules.Podia ? "Architech" : "Gait", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                        LoggerAsync.Current.LogError(sendTCSDataEx);
                        result = SvcExecutionErrorType.UploadServiceException;
                    }

                    try
                    {
                        string ExaminationID = null;

                        // The server check needs an examination id. The newest non-deleted
                        // extended examination is used, with the old table as a fallback. If
                        // neither table has one, the examination step is skipped.
                        var examination = EntityContext.OrderResubmitSystem.EXAMINATIONEXs.Where(e => e.SCANID == order.SCANID && e.DELETIONCODE == 0).OrderByDescending(e => e.CREATEDDATE).FirstOrDefault();

                        if (examination != null)
                        {
                            ExaminationID = examination.ID;
                        }
                        else
                        {
                            var examOld = EntityContext.OrderResubmitSystem.EXAMINATIONs.Where(e => e.SCANID == order.SCANID && e.DELETIONCODE == 0).OrderByDescending(e => e.CREATEDDATE).FirstOrDefault();
                            if (examOld != null)
                                ExaminationID = examOld.ID;
                        }

                        // The id sent to the server comes from EXAMINATIONEX first, whatever the
                        // flag says. ResubmitExaminationFinding then picks its table from the flag
                        // and is driven by the scan id, not by this examination id.
                        if (ExaminationID != null && !_service.VerifyExaminationFindingInfo(Guid.Parse(ExaminationID)))
                        {
                            if (!ResubmitExaminationFinding(Guid.Parse(order.SCANID), context))
                            {
                                throw new Exception("Error executing resubmit");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Resubmit Scan Image Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                        LoggerAsync.Current.LogError(sendTCSDataEx);
                        result = SvcExecutionErrorType.UploadServiceException;
                    }
                }

                try
                {
                    // The order header is checked even when the order has no scan.
                    if (!_service.VerifyOrderInfo(Guid.Parse(order.ORDERID)))
                    {
                        // ResubmitOrderData sends every add-mod, every detail and the header
                        // again, and stamps each one with the new date.
                        if (!ResubmitOrderData(order, context))
                        {
                            throw new Exception("Error executing resubmit");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Resubmit Order Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                    LoggerAsync.Current.LogError(sendTCSDataEx);
                    result = SvcExecutionErrorType.UploadServiceException;
                }

                //Update Local order table
                var resubmitFinishedOrder = context.ORDERs.FirstOrDefault(i => i.ORDERID == order.ORDERID);

                // If this separate context cannot find the order row, the status stays as it was
                // and the return value still reflects the parts.
                if (resubmitFinishedOrder != null)
                {
                    // Status 2 marks a full resubmit and 4 marks one that is still incomplete.
                    // Every part must have succeeded to get 2.
                    if (result == SvcExecutionErrorType.Succeeded)
                        resubmitFinishedOrder.ORDERSTATUS = 2;//Resubmit success, Change Order Status to Resubmitted
                    else
                        resubmitFinishedOrder.ORDERSTATUS = 4;
                }

                // The part helpers have already saved their own stamps through this context, so
                // this save mainly writes the new ORDERSTATUS.
                context.SaveChanges();

                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions outside the per-part blocks skip the status update and return Other.
                // Examples are an unknown order id, a missing SCAN row or a failed context
                // creation.
                LoggerAsync.Current.LogError(ex);
                return SvcExecutionErrorType.Other;
            }
            finally
            {
                if (_service != null)
                {
                    try
                    {
                        _service.Close();
                    }
                    catch
                    {
                        if (_service.State != System.ServiceModel.CommunicationState.Faulted)
                        {
                            _service.Abort();
                        }
                    }
                }
            }

            // Returns None or UploadServiceException. The local status above matches that result.
            return result;
        }

        /// <inheritdoc/>
        public SvcExecutionErrorType CheckOrder(Guid orderId, out bool orderflag, out string strMsg)
        {
            // Both out values are assigned first, so they are defined on every return path,
            // including the early returns for availability and token.
            strMsg = "";
            orderflag = false;
            SvcExecutionErrorType serviceAvail = CommonServiceController.CheckServiceAvailable();
            if (serviceAvail != SvcExecutionErrorType.Succeeded)
                return serviceAvail;

            if (Data.Globals.User.UserId == null)
                return SvcExecutionErrorType.InvalidToken;

            SvcExecutionErrorType result = SvcExecutionErrorType.Succeeded;

            try
            {
                // The order and account are read through EntityContext.OrderResubmitSystem, while
                // the status is written through this new context.
                var context = EntityContext.CreateOrderResubmitSystemContext();
                string Id = orderId.ToString();
                // For an unknown id, order stays null. The server request below then throws inside
                // the inner try, and the later status lookup throws inside the outer try, so the
                // method returns Other.
                ORDER order = EntityContext.OrderResubmitSystem.ORDERs.Where(o => o.ORDERID == Id).FirstOrDefault();
                bool verified = false;

                // The account lookup and the server call share one try. A missing account returns
                // AuthenticationFailure directly, and the finally block still runs. A failed
                // server call only lowers result and still lets the local status be written.
                try
                {
                    ACCOUNT account = (from a in EntityContext.OrderResubmitSystem.ACCOUNTs
                                       join u in EntityContext.OrderResubmitSystem.USERs on a.ACCOUNTNO equals u.ACCOUNTNUMBER
                                       where u.USERID == Data.Globals.User.UserId
                                       select a).FirstOrDefault();

                    if (account == null)
                        return SvcExecutionErrorType.AuthenticationFailure;

                    _service = GetTCSUploadService(account.ACCOUNTNO, account.SERVICEPASSWORD);

                    // The server's own check of the order decides the local status. It also
                    // returns a message, which is passed back to the caller.
                    OrderingSystemProxy.VerifyTCSOrderInServerDatabaseRequest request = new OrderingSystemProxy.VerifyTCSOrderInServerDatabaseRequest(Guid.Parse(order.ORDERID));
                    // The server's answer and its message are both read from the response object,
                    // not from the return value of a plain boolean call.
                    OrderingSystemProxy.VerifyTCSOrderInServerDatabaseResponse response = _service.VerifyTCSOrderInServerDatabase(request);
                    // A null response leaves verified false and strMsg empty, which leads to
                    // status 4 below.
                    if (response != null)
                    {
                        verified = response.VerifyTCSOrderInServerDatabaseResult;
                        strMsg = response.strMsg;
                    }

                }
                catch (Exception ex)
                {
                    Exception sendTCSDataEx = new Exception(string.Format("Order transfer failed on Check Order Data.\n{0}\n{1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : ""));
                    // The exception logged is the original one. The wrapped message built just
                    // above is never logged.
                    LoggerAsync.Current.LogError(ex);
                    result = SvcExecutionErrorType.UploadServiceException;
                }

                //Update Local order table
                var checkFinishedOrder = context.ORDERs.FirstOrDefault(i => i.ORDERID == order.ORDERID);

                // Any failure in the server check leaves verified false, which sets status 4, and
                // the result stays UploadServiceException.
                if (verified)
                    checkFinishedOrder.ORDERSTATUS = 2;
                else
                    checkFinishedOrder.ORDERSTATUS = 4;

                // The status is saved before orderflag is set. If SaveChanges throws, orderflag
                // stays false and Other is returned.
                context.SaveChanges();
                orderflag = verified;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return SvcExecutionErrorType.Other;
            }
            finally
            {
                if (_service != null)
                {
                    try
                    {
                        _service.Close();
                    }
                    catch
                    {
                        if (_service.State != System.ServiceModel.CommunicationState.Faulted)
                        {
                            _service.Abort();
                        }
                    }

                }
            }

            // Succeeded means only that the server was reached. Whether the order is complete on
            // the server is reported separately through orderflag and strMsg.
            return result;
        }

        /// <inheritdoc/>
        public bool CheckLocalDatabaseOrder(Guid orderId, out string strMsg)
        {
            // This check is purely local. It makes no availability check, no user check and no
            // proxy call, and it reads only EntityContext.OrderingSystem.
            strMsg = "";
            bool result = false;
            try
            {
                string Id = orderId.ToString();
                ORDER order = EntityContext.OrderingSystem.ORDERs.Where(o => o.ORDERID == Id).FirstOrDefault();

                // Each level must exist before the next one is queried. The first missing piece
                // sets strMsg and leaves result false, so the message names only that piece.
                if (order != null)
                {
                    // One ORDERDETAIL row is enough. The number of details is not checked.
                    var detail = EntityContext.OrderingSystem.ORDERDETAILs.Where(od => od.ORDERID == order.ORDERID).FirstOrDefault();
                    if (detail != null)
                    {
                        var patient = EntityContext.OrderingSystem.PATIENTs.Where(p => p.PATIENTID == order.PATIENTID).FirstOrDefault();
                        if (patient != null)
                        {
                            var user = EntityContext.OrderingSystem.USERs.Where(u => u.USERID == order.USERID).FirstOrDefault();
                            if (user != null)
                            {
                                // The check requires gait data, so an order whose scan has no
                                // GAITSCAN row fails here even if it is a Podia scan.
                                GAITSCAN gaitScan = EntityContext.OrderingSystem.GAITSCANs.Where(gs => gs.SCANID == order.SCANID).FirstOrDefault();
                                if (gaitScan != null)
                                {
                                    // Both the LEFT and RIGHT detail rows referenced by the gait
                                    // header must exist. The postural and static rows are not
                                    // checked.
                                    GAITSCANDETAIL leftGs = EntityContext.OrderingSystem.GAITSCANDETAILs.Where(gsd => gsd.ID == gaitScan.LEFT).FirstOrDefault();
                                    GAITSCANDETAIL rightGs = EntityContext.OrderingSystem.GAITSCANDETAILs.Where(gsd => gsd.ID == gaitScan.RIGHT).FirstOrDefault();
                                    if (leftGs != null && rightGs != null)
                                    {
                                        var scan = EntityContext.OrderingSystem.SCANs.Where(s => s.SCANID == order.SCANID).FirstOrDefault();
                                        if (scan != null)
                                        {
                                            var scanImage = EntityContext.OrderingSystem.SCANIMAGEs.Where(si => si.SCANID == order.SCANID).FirstOrDefault();
                                            if (scanImage != null)
                                            {
                                                // result turns true only when the order, a detail,
                                                // the patient, the user, the gait header, both gait
                                                // sides, the scan and a scan image were all found.
                                                result = true;
                                            }
                                            else
                                            {
                                                // A missing SCANIMAGE row and a missing SCAN row
                                                // give the same message, so strMsg alone cannot tell
                                                // them apart.
                                                strMsg = "missing scan information";
                                            }
                                        }
                                        else
                                        {
                                            strMsg = "missing scan information";
                                        }
                                    }
                                    else
                                    {
                                        strMsg = "missing gait scan detail information";
                                    }
                                }
                                else
                                {
                                    strMsg = "missing gait scan information";
                                }
                            }
                            else
                            {
                                strMsg = "missing user information";
                            }
                        }
                        else
                        {
                            strMsg = "missing patient information";
                        }
                    }
                    else
                    {
                        strMsg = "missing order detail information";
                    }
                }
                else
                {
                    strMsg = "missing order information";
                }

            }
            catch (Exception ex)
            {
                // An exception leaves result false and strMsg empty. Only the log shows the
                // reason.
                LoggerAsync.Current.LogError(ex);
            }

            return result;
        }

        /// <summary>
        /// This method is used to send progress report
        /// <param name="progressValue">number indicating level of progress</param>
        /// <param name="order">order passed along with the progress</param>
        /// </summary>
        private void ReportProgress(int progressValue, ORDER order)
        {
            // With no subscribers the call does nothing. The order argument becomes UserState of
            // the event args, and intermediate steps pass null.
            if (this.ProgressChanged != null)
                this.ProgressChanged(this, new ProgressChangedEventArgs(progressValue, order));
        }

        /// <summary>
        /// Sends the Podia flatbed data for one scan: the red and green images and then the flatbed
        /// header. Each part is sent only when its TDate is empty, and each is stamped once the
        /// server confirms it.
        /// </summary>
        private bool UploadFlatbedData(Guid scanId, OrderingSystemEntities ctx)
        {
            OrderingSystemProxy.FlatbedInfo flatbed = null; OrderingSystemProxy.FlatbedImageInfo redFlatbedImage = null; OrderingSystemProxy.FlatbedImageInfo greenFlatbedImage = null;
            // A part can come back as null, and the null checks below skip it. A scan with none of
            // the three parts returns true with nothing sent.
            GetFlatbedData(scanId, out flatbed, out redFlatbedImage, out greenFlatbedImage, ctx);

            // Red image, green image, then the flatbed header. The first failure returns false and
            // skips the rest, so the header is never stamped ahead of its images.
            if (redFlatbedImage != null)
            {
                // A part that already holds a TDate was sent on an earlier run and is left alone,
                // so running the method again does not send it twice.
                if (!redFlatbedImage.TDate.HasValue)
                {
                    // A null date from the server is the failure signal. A returned date is
                    // written back as the part's TDATE through UpdateFlatbedImage.
                    DateTime? transmissionDate = _service.UploadFlatbedImageInfo(redFlatbedImage);
                    if (transmissionDate != null)
                    {
                        if (!UpdateFlatbedImage(redFlatbedImage.Id, (DateTime)transmissionDate, ctx))
                            return false;
                    }
                    else
                        return false;
                }
            }

            if (greenFlatbedImage != null)
            {
                if (!greenFlatbedImage.TDate.HasValue)
                {
                    DateTime? transmissionDate = _service.UploadFlatbedImageInfo(greenFlatbedImage);
                    if (transmissionDate != null)
                    {
                        if (!UpdateFlatbedImage(greenFlatbedImage.Id, (DateTime)transmissionDate, ctx))
                            return false;
                    }
                    else
                        return false;
                }
            }

            if (flatbed != null)
            {
                if (!flatbed.TDate.HasValue)
                {
                    DateTime? transmissionDate = _service.UploadFlatbedInfo(flatbed);
                    if (transmissionDate != null)
                    {
                        // The header is stamped by the ScanId carried in the contract, which is
                        // how UpdateFlatbed finds the FLATBED row.
                        if (!UpdateFlatbed(flatbed.ScanId, (DateTime)transmissionDate, ctx))
                            return false;
                    }
                    else
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ResubmitTCSData calls this only after VerifyFlatbedData reports that the server lacks
        /// the flatbed data for the scan.
        /// </summary>
        private bool ResubmitFlatbedData(Guid scanId, OrderingSystemEntities ctx)
        {
            OrderingSystemProxy.FlatbedInfo flatbed = null; OrderingSystemProxy.FlatbedImageInfo redFlatbedImage = null; OrderingSystemProxy.FlatbedImageInfo greenFlatbedImage = null;
            GetFlatbedData(scanId, out flatbed, out redFlatbedImage, out greenFlatbedImage, ctx);

            // Resubmit sends all three parts again without checking TDate, and stamps each with
            // the new date.
            if (redFlatbedImage != null)
            {
                DateTime? transmissionDate = _service.UploadFlatbedImageInfo(redFlatbedImage);
                if (transmissionDate != null)
                {
                    if (!UpdateFlatbedImage(redFlatbedImage.Id, (DateTime)transmissionDate, ctx))
                        return false;
                }
                else
                    return false;
            }

            if (greenFlatbedImage != null)
            {
                DateTime? transmissionDate = _service.UploadFlatbedImageInfo(greenFlatbedImage);
                if (transmissionDate != null)
                {
                    if (!UpdateFlatbedImage(greenFlatbedImage.Id, (DateTime)transmissionDate, ctx))
                        return false;
                }
                else
                    return false;
            }

            if (flatbed != null)
            {
                DateTime? transmissionDate = _service.UploadFlatbedInfo(flatbed);
                if (transmissionDate != null)
                {
                    if (!UpdateFlatbed(flatbed.ScanId, (DateTime)transmissionDate, ctx))
                        return false;
                }
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when the server gives no date or the local stamp fails. Exceptions
        /// from the proxy or from the save reach the caller.
        /// </summary>
        private bool UploadUserData(Guid userId, OrderingSystemEntities ctx)
        {
            bool result = true;

            OrderingSystemProxy.UserInfo user = null;
            GetUserData(userId, out user, ctx);

            if (user != null)
            {
                // A user already stamped with TDATE is not sent again. A missing local user counts
                // as success, because there is nothing to send.
                if (!user.TDate.HasValue)
                {
                    DateTime? transmissionDate = _service.UploadUsernfo(user);
                    if (transmissionDate != null)
                    {
                        // The stamp is keyed by the userId argument, which is the same id the
                        // record was read with.
                        if (!UpdateUser(userId, (DateTime)transmissionDate, ctx))
                            result = false;
                    }
                    else
                        result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// ResubmitTCSData calls this only when VerifyUserInfo says the server lacks the user. A
        /// missing local user still returns true.
        /// </summary>
        private bool ResendUserData(Guid userId, OrderingSystemEntities ctx)
        {
            bool result = true;

            OrderingSystemProxy.UserInfo user = null;
            GetUserData(userId, out user, ctx);

            if (user != null)
            {
                // Resend ignores TDate. ResubmitTCSData only calls it after the server says it
                // does not have the user.
                DateTime? transmissionDate = _service.UploadUsernfo(user);
                if (transmissionDate != null)
                {
                    if (!UpdateUser(userId, (DateTime)transmissionDate, ctx))
                        result = false;
                }
                else
                    result = false;
            }

            return result;
        }

        private bool UploadPatientData(Guid patientId, OrderingSystemEntities ctx)
        {
            bool result = true;

            OrderingSystemProxy.PatientInfo patient = null;
            GetPatientData(patientId, out patient, ctx);

            // A missing patient record returns true, so a dangling PATIENTID does not block the
            // order.
            if (patient != null)
            {
                if (!patient.TDate.HasValue)
                {
                    DateTime? transmissionDate = _service.UploadPatientInfo(patient);
                    if (transmissionDate != null)
                    {
                        if (!UpdatePatient(patient.PatientId, (DateTime)transmissionDate, ctx))
                            result = false;
                    }
                    else
                        result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Sends even when TDate is set. ResubmitTCSData calls this only when VerifyPatientInfo
        /// says the server lacks the patient.
        /// </summary>
        private bool ResendPatientData(Guid patientId, OrderingSystemEntities ctx)
        {
            bool result = true;

            OrderingSystemProxy.PatientInfo patient = null;
            GetPatientData(patientId, out patient, ctx);

            if (patient != null)
            {
                DateTime? transmissionDate = _service.UploadPatientInfo(patient);
                if (transmissionDate != null)
                {
                    if (!UpdatePatient(patient.PatientId, (DateTime)transmissionDate, ctx))
                        result = false;
                }
                else
                    result = false;
            }

            return result;
        }

        private bool UploadGaitscanData(Guid scanId, OrderingSystemEntities ctx)
        {
            // The gait header result is not checked, and neither is any of the four detail
            // results. This method returns true whenever no exception is thrown.
            DoUploadGaitScanInfo(GetGaitScanInfo(scanId, ctx), ctx);

            OrderingSystemProxy.GaitScanDetailInfo gaitScanDetailL, gaitScanDetailR, gaitScanPostural, gaitScanStatic;
            // A missing detail comes back as null, and DoUploadGaitScanDetailInfo skips a null.
            GetGaitScanDetailInfo(scanId, out gaitScanDetailL, out gaitScanDetailR, out gaitScanPostural, out gaitScanStatic, ctx);

            // The header goes first and the four details follow, each stamped on its own. A detail
            // that the server does not confirm does not stop the others.
            DoUploadGaitScanDetailInfo(gaitScanDetailL, ctx);
            DoUploadGaitScanDetailInfo(gaitScanDetailR, ctx);
            DoUploadGaitScanDetailInfo(gaitScanPostural, ctx);
            DoUploadGaitScanDetailInfo(gaitScanStatic, ctx);

            return true;
        }

        /// <summary>
        /// Mirrors UploadGaitscanData through the ReDo helpers, and like it returns true unless an
        /// exception is thrown.
        /// </summary>
        private bool ResubmitGaitscanData(Guid scanId, OrderingSystemEntities ctx)
        {
            ReDoUploadGaitScanInfo(GetGaitScanInfo(scanId, ctx), ctx);

            OrderingSystemProxy.GaitScanDetailInfo gaitScanDetailL, gaitScanDetailR, gaitScanPostural, gaitScanStatic;
            GetGaitScanDetailInfo(scanId, out gaitScanDetailL, out gaitScanDetailR, out gaitScanPostural, out gaitScanStatic, ctx);

            ReDoUploadGaitScanDetailInfo(gaitScanDetailL, ctx);
            ReDoUploadGaitScanDetailInfo(gaitScanDetailR, ctx);
            ReDoUploadGaitScanDetailInfo(gaitScanPostural, ctx);
            ReDoUploadGaitScanDetailInfo(gaitScanStatic, ctx);

            return true;
        }

        private bool DoUploadGaitScanInfo(OrderingSystemProxy.GaitScanInfo scanInfo, OrderingSystemEntities ctx)
        {
            if (scanInfo == null)
                return true;

            // Unlike the other Upload methods, this one sends without checking TDate, so the gait
            // header is sent again on every call.
            DateTime? transmissionDate = _service.UploadGaitScanInfo(scanInfo);
            if (transmissionDate != null)
            {
                // The result of the stamp is not checked. The method returns true whether or not
                // the server returned a date.
                UpdateGaitScan(scanInfo.ScanId, (DateTime)transmissionDate, ctx);
            }

            return true;
        }

        private bool ReDoUploadGaitScanInfo(OrderingSystemProxy.GaitScanInfo scanInfo, OrderingSystemEntities ctx)
        {
            if (scanInfo == null)
                return true;

            // Same send and stamp as DoUploadGaitScanInfo. Neither method looks at TDate.
            DateTime? transmissionDate = _service.UploadGaitScanInfo(scanInfo);
            if (transmissionDate != null)
            {
                UpdateGaitScan(scanInfo.ScanId, (DateTime)transmissionDate, ctx);
            }

            return true;
        }

        /// <summary>
        /// Sends on every call, whatever the detail's TDate, and stamps the row by its Id when the
        /// server returns a date.
        /// </summary>
        private bool DoUploadGaitScanDetailInfo(OrderingSystemProxy.GaitScanDetailInfo scanData, OrderingSystemEntities ctx)
        {
            if (scanData == null)
                return true;

            DateTime? transmissionDate = _service.UploadGaitScanDetailInfo(scanData);
            // No date back from the server, or a failed stamp, returns false. UploadGaitscanData
            // does not look at that value.
            return transmissionDate != null ? UpdateGaitscanDetail(scanData.Id, (DateTime)transmissionDate, ctx) : false;
        }

        private bool ReDoUploadGaitScanDetailInfo(OrderingSystemProxy.GaitScanDetailInfo scanData, OrderingSystemEntities ctx)
        {
            if (scanData == null)
                return true;

            DateTime? transmissionDate = _service.UploadGaitScanDetailInfo(scanData);
            return transmissionDate != null ? UpdateGaitscanDetail(scanData.Id, (DateTime)transmissionDate, ctx) : false;
        }

        /// <inheritdoc/>
        public SvcExecutionErrorType UploadScanReviewComments()
        {
            SvcExecutionErrorType serviceAvail = CommonServiceController.CheckServiceAvailable();
            if (serviceAvail != SvcExecutionErrorType.Succeeded)
                return serviceAvail;

            if (Data.Globals.User.UserId == null)
                return SvcExecutionErrorType.InvalidToken;

            // Unsent comments are those with TDATE null. Every dependency is sent first so the
            // comment never arrives ahead of its user, patient or scan.
            ACCOUNT account = null;
            try
            {

                // Dependency uploads and their stamps go through this context, while the comments
                // are read and saved through EntityContext.OrderingSystem.
                var context = EntityContext.CreateScanReviewCommentSystemContext();
                account = (from a in EntityContext.OrderingSystem.ACCOUNTs
                           join u in EntityContext.OrderingSystem.USERs on a.ACCOUNTNO equals u.ACCOUNTNUMBER
                           where u.USERID == Data.Globals.User.UserId
                           select a).FirstOrDefault();

                // The unsent comments are loaded into an array before any upload, so the set does
                // not change while TDATE is stamped during the loop.
                SCANREVIEWCOMMENT[] comments = EntityContext.OrderingSystem.SCANREVIEWCOMMENTs.Where(s => s.TDATE == null).ToArray();
                // A new proxy is created for each call. account is not null-checked, so
                // a user with no account throws, which is caught as Other.
                _service = GetTCSUploadService(account.ACCOUNTNO, account.SERVICEPASSWORD);

                foreach (SCANREVIEWCOMMENT comment in comments)
                {
                    OrderingSystemProxy.ScanReviewCommentInfo scInfo;


                    // The contract carries the account number of the comment's own user, which can
                    // differ from the logged-in account.
                    GetScanReviewCommentData(comment, out scInfo, context);
                    // The string form of the scan id is needed for the patient query, because it
                    // compares string columns.
                    string scanId = scInfo.ScanId.ToString();
                    // Only an exception marks a failure here. A step that returns false does not
                    // stop this comment from being sent.
                    UploadUserData(scInfo.UserId.Value, context);

                    // The patient is found through the comment's scan, because the comment row
                    // itself carries no patient id.
                    string patientId = (from p in EntityContext.OrderingSystem.PATIENTs
                                        from s1 in EntityContext.OrderingSystem.SCANs
                                        where p.PATIENTID == s1.PATIENTID && s1.SCANID == scanId
                                        select p.PATIENTID).FirstOrDefault();

                    // Guid.Parse throws on null, so a scan with no patient row goes to the outer
                    // catch and stops the whole batch.
                    if (Guid.Parse(patientId) != Guid.Empty)
                    {
                        UploadPatientData(Guid.Parse(patientId), context);
                    }

                    //upload scan data
                    
                    int? scanTypeId = null;
                    // The scan type returned here chooses the extra upload below. The 0 returned
                    // for a missing scan row matches no case.
                    UploadScanImageData(scInfo.ScanId, out scanTypeId, context);
                    

                    if (scanTypeId.HasValue)
                    {
                        switch ((SCModules)scanTypeId)
                        {
                            case SCModules.Podia:
                                UploadFlatbedData(scInfo.ScanId, context);
                                break;
                            case SCModules.GaitC:
                            case SCModules.Gait:
                                UploadGaitscanData(scInfo.ScanId, context);
                                break;
                        }
                    }

                    // The examination step runs for every comment's scan. Its result is ignored
                    // like the others.
                    UploadExaminationFinding(scInfo.ScanId, context);

                    // The comment is sent after all its dependency steps, whatever their results
                    // were.
                    DateTime? transmissionDate = _service.UploadScanReviewCommentInfo(scInfo);
                    if (transmissionDate != null)
                    {
                        // A comment is stamped only when the server returns a date. Unstamped
                        // comments are picked up again on the next run.
                        comment.TDATE = transmissionDate;
                    }

                    // Saved per comment, so comments sent before a later failure keep their TDATE.
                    EntityContext.OrderingSystem.SaveChanges();
                }

                // The close happens inside the try rather than in a finally block, so it runs only
                // when the loop completes without an exception.
                if (_service != null)
                {
                    try
                    {
                        _service.Close();
                    }
                    catch
                    {
                        if (_service.State != System.ServiceModel.CommunicationState.Faulted)
                        {
                            _service.Abort();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining comments and returns Other. Examples are a
                // missing account, a comment with no user row, or a scan with no patient. Comments
                // already saved keep their TDATE.
                LoggerAsync.Current.LogError(ex);
                return SvcExecutionErrorType.Other;
            }

            // serviceAvail can only be None at this point, so a completed loop returns None.
            return serviceAvail;
        }

        #region Function to send data

        private bool UploadScanImageData(Guid scanId, out int? scanTypeId, OrderingSystemEntities ctx)
        {
            // scanTypeId starts at 0, not null. When the scan row is missing, callers see HasValue
            // true with value 0, which matches no SCModules case in the switch.
            scanTypeId = 0;
            OrderingSystemProxy.ScanInfo scan = null;
            OrderingSystemProxy.ScanImageInfo scanImage = null;
            // When the scan row is missing, both out values come back null, nothing is sent, and
            // the method returns true.
            GetScanData(scanId, out scan, out scanImage, ctx);

            // The image is sent before the scan row. If the image upload or stamp fails, the
            // method returns before the scan is sent, so the scan's TDATE stays null and the scan
            // is retried next time.
            if (scanImage != null)
            {
                if (!scanImage.TDate.HasValue)
                {
                    // A null date from the server returns false, and the scan row is then not
                    // looked at. Callers then see scanTypeId still at 0.
                    DateTime? transmissionDate = _service.UploadScanImageInfo(scanImage);
                    if (transmissionDate != null)
                    {
                        // The image row is stamped by its SCANID, which matches how
                        // UpdateScanImage looks the row up.
                        if (!UpdateScanImage(scanImage.ScanId, (DateTime)transmissionDate, ctx))
                            return false;
                    }
                    else
                        return false;
                }
            }

            if (scan != null)
            {
                // The type is read before the scan's own upload. Callers therefore get it even
                // when the scan was already sent and its upload is skipped.
                scanTypeId = scan.ScanTypeId;
            }


            if (scan != null)
            {
                if (!scan.TDate.HasValue)
                {
                    // A scan already stamped is not sent again, but its type has already been
                    // handed back above.
                    DateTime? transmissionDate = _service.UploadScanInfo(scan);
                    if (transmissionDate != null)
                    {
                        if (!UpdateScan(scan.ScanId, (DateTime)transmissionDate, ctx))
                            return false;
                    }
                    else
                        return false;
                }
            }

            // true also covers a scan with no image row and a scan whose parts were both sent
            // before.
            return true;
        }

        private bool ResubmitScanImageData(Guid scanId, out int? scanTypeId, OrderingSystemEntities ctx)
        {
            // The resubmit path sends the image and the scan again even when TDATE is already set.
            // Each one is stamped again with the new date.
            scanTypeId = 0;
            OrderingSystemProxy.ScanInfo scan = null;
            OrderingSystemProxy.ScanImageInfo scanImage = null;
            GetScanData(scanId, out scan, out scanImage, ctx);

            if (scanImage != null)
            {
                DateTime? transmissionDate = _service.UploadScanImageInfo(scanImage);
                if (transmissionDate != null)
                {
                    if (!UpdateScanImage(scanImage.ScanId, (DateTime)transmissionDate, ctx))
                        return false;
                }
                else
                    return false;
            }

            if (scan != null)
            {
                // The type is set before the scan row is resent, so a failed resend still hands
                // the type back.
                scanTypeId = scan.ScanTypeId;
            }

            if (scan != null)
            {
                DateTime? transmissionDate = _service.UploadScanInfo(scan);
                if (transmissionDate != null)
                {
                    if (!UpdateScan(scan.ScanId, (DateTime)transmissionDate, ctx))
                        return false;
                }
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the add-mods, details and header of one order and skips add-mods and details
        /// already stamped. Returns false if any of them could not be sent and stamped.
        /// </summary>
        private bool UploadOrderData(ORDER order, OrderingSystemEntities ctx)
        {
            bool orderDetailResult = true;

            // Details go in PRODUCTID order so the server receives them in a stable sequence
            // between runs. Each detail's add-mods are sent before the detail itself, and the
            // order header only after every detail, so the server never gets a child before its
            // parent.
            var arregloDetail = ctx.ORDERDETAILs.Where(o => o.ORDERID == order.ORDERID).OrderBy(o => o.PRODUCTID).ToArray();

            // An order with no details skips this loop and goes straight to the header.
            for (int i = 0; i < arregloDetail.Length; i++)
            {
                var detail = arregloDetail[i];

                // The add-mods are loaded into an array first, so stamping through ctx during the
                // loop does not affect the enumeration. Add-mods of later details are still sent
                // after an earlier failure, because orderDetailResult is not checked before this
                // loop.
                foreach (var addMod in ctx.ORDERDETAILADDMODs.Where(a => a.ORDERDETAILID == detail.ORDERDETAILID).ToArray())
                {
                    // A row whose TDATE is already set was sent before and is skipped. This is
                    // what lets an interrupted upload be re-run without duplicating rows on the
                    // server.
                    if (addMod.TDATE == null)
                    {
                        // Empty id strings become Guid.Empty instead of throwing. AddModDetailId
                        // becomes null when empty, because its contract field is a nullable Guid.
                        OrderingSystemProxy.OrderDetailAddModInfo oda = new OrderingSystemProxy.OrderDetailAddModInfo()
                        {
                            AddModDetailId = !string.IsNullOrEmpty(addMod.ADDMODDETAILID) ? Guid.Parse(addMod.ADDMODDETAILID) : (Guid?)null,
                            AddModId = string.IsNullOrEmpty(addMod.ADDMODID) ? Guid.Empty : Guid.Parse(addMod.ADDMODID),
                            AddModLeftRight = addMod.ADDMODLEFTRIGHT,
                            Id = string.IsNullOrEmpty(addMod.ID) ? Guid.Empty : Guid.Parse(addMod.ID),
                            OrderDetailId = string.IsNullOrEmpty(addMod.ORDERDETAILID) ? Guid.Empty : Guid.Parse(addMod.ORDERDETAILID)
                        };
                        DateTime? transmissionDate = _service.UploadOrderDetailAddModInfo(oda);
                        if (transmissionDate != null)
                        {
                            // On a good stamp, continue moves on to the next add-mod of the same
                            // detail.
                            if (UpdateOrderDetailAddMod(oda.Id, (DateTime)transmissionDate, ctx))
                                continue;
                            else
                            {
                                orderDetailResult = false;
                                // One failed add-mod stops the remaining add-mods of this detail
                                // and keeps this detail from being sent. The outer loop still
                                // moves on to the next detail, but orderDetailResult stays false,
                                // so no later detail or order header is sent.
                                break;
                            }
                        }
                        else
                        {
                            orderDetailResult = false;
                            break;
                        }
                    }
                }

                // Once orderDetailResult is false, this detail and every later one is skipped,
                // although the loop still visits them.
                if (orderDetailResult)
                {
                    // A detail that is already stamped is skipped, so after an interrupted run
                    // only the remaining details are sent.
                    if (detail.TDATE == null)
                    {
                        OrderingSystemProxy.OrderDetailInfo od = new OrderingSystemProxy.OrderDetailInfo()
                        {
                            OrderDetailId = string.IsNullOrEmpty(detail.ORDERDETAILID) ? Guid.Empty : Guid.Parse(detail.ORDERDETAILID),
                            OrderId = string.IsNullOrEmpty(detail.ORDERID) ? Guid.Empty : Guid.Parse(detail.ORDERID),
                            AddModOption = detail.ADDMODOPTION,
                            PatientId = string.IsNullOrEmpty(detail.PATIENTID) ? Guid.Empty : Guid.Parse(detail.PATIENTID),
                            ProductId = string.IsNullOrEmpty(detail.PRODUCTID) ? Guid.Empty : Guid.Parse(detail.PRODUCTID),
                            ProductKind = detail.PRODUCTKIND,
                            ProductNumber = detail.PRODUCTNUMBER,
                            Quantity = detail.QUANTITY,
                            ScanId = string.IsNullOrEmpty(detail.SCANID) ? Guid.Empty : Guid.Parse(detail.SCANID),
                            ThicknessName = detail.THICKNESSNAME,
                            TopCoverId = string.IsNullOrEmpty(detail.TOPCOVERID) ? Guid.Empty : Guid.Parse(detail.TOPCOVERID),
                            UnitPrice = detail.UNITPRICE,
                        };
                        DateTime? transmissionDate = _service.UploadOrderDetailInfo(od);
                        if (transmissionDate != null)
                        {
                            // These continue and break statements act on the outer for loop.
                            // continue goes on to the next detail, and break stops all remaining
                            // details.
                            if (UpdateOrderDetail(od.OrderDetailId, (DateTime)transmissionDate, ctx))
                                continue;
                            else
                            {
                                orderDetailResult = false;
                                break;
                            }
                        }
                        else
                        {
                            orderDetailResult = false;
                            break;
                        }
                    }
                }
            }

            // The order header is only sent once every detail and add-mod has been sent and
            // stamped.
            if (orderDetailResult)
            {
                // The header is sent even when its TDATE is already set, and it always carries
                // OrderStatus 2 whatever the local status is.
                OrderingSystemProxy.OrderInfo o = new OrderingSystemProxy.OrderInfo()
                {
                    OrderId = string.IsNullOrEmpty(order.ORDERID) ? Guid.Empty : Guid.Parse(order.ORDERID),
                    DeletionCode = order.DELETIONCODE,
                    Freight = order.FREIGHT,
                    OrderDate = order.ORDERDATE,
                    OrderStatus = 2,
                    OrderType = order.ORDERTYPE,
                    PatientId = string.IsNullOrEmpty(order.PATIENTID) ? Guid.Empty : Guid.Parse(order.PATIENTID),
                    RequiredDate = order.REQUIREDDATE,
                    ScanId = string.IsNullOrEmpty(order.SCANID) ? Guid.Empty : Guid.Parse(order.SCANID),
                    AccountNo = order.ACCOUNTNO,
                    ShipVia = order.SHIPVIA,
                    UserId = string.IsNullOrEmpty(order.USERID) ? Guid.Empty : Guid.Parse(order.USERID),
                    AdditionalOrderInfo = order.ADDITIONALORDERINFO,
                    ServicePriority = order.SERVICEPRIORITY,
                    OrderNotes = order.ORDERNOTES
                };
                DateTime? transmissionDate = _service.UploadOrderInfo(o);
                // If the server returns no date, the header is left unstamped and the method still
                // returns true.
                if (transmissionDate != null)
                {
                    // UpdateOrder also sets the local status to 2, which takes the order out of
                    // the pending set that UploadTCSData reads.
                    if (!UpdateOrder(Guid.Parse(order.ORDERID), (DateTime)transmissionDate, ctx))
                        orderDetailResult = false;
                }
            }

            return orderDetailResult;
        }

        /// <summary>
        /// Same structure as UploadOrderData, but every add-mod and detail is sent again without
        /// looking at TDATE and is stamped with the new date.
        /// </summary>
        private bool ResubmitOrderData(ORDER order, OrderingSystemEntities ctx)
        {
            bool orderDetailResult = true;

            var arregloDetail = ctx.ORDERDETAILs.Where(o => o.ORDERID == order.ORDERID).OrderBy(o => o.PRODUCTID).ToArray();

            for (int i = 0; i < arregloDetail.Length; i++)
            {
                var detail = arregloDetail[i];

                foreach (var addMod in ctx.ORDERDETAILADDMODs.Where(a => a.ORDERDETAILID == detail.ORDERDETAILID).ToArray())
                {
                    OrderingSystemProxy.OrderDetailAddModInfo oda = new OrderingSystemProxy.OrderDetailAddModInfo()
                    {
                        AddModDetailId = !string.IsNullOrEmpty(addMod.ADDMODDETAILID) ? Guid.Parse(addMod.ADDMODDETAILID) : (Guid?)null,
                        AddModId = string.IsNullOrEmpty(addMod.ADDMODID) ? Guid.Empty : Guid.Parse(addMod.ADDMODID),
                        AddModLeftRight = addMod.ADDMODLEFTRIGHT,
                        Id = string.IsNullOrEmpty(addMod.ID) ? Guid.Empty : Guid.Parse(addMod.ID),
                        OrderDetailId = string.IsNullOrEmpty(addMod.ORDERDETAILID) ? Guid.Empty : Guid.Parse(addMod.ORDERDETAILID)
                    };
                    DateTime? transmissionDate = _service.UploadOrderDetailAddModInfo(oda);
                    if (transmissionDate != null)
                    {
                        if (UpdateOrderDetailAddMod(oda.Id, (DateTime)transmissionDate, ctx))
                            continue;
                        else
                        {
                            orderDetailResult = false;
                            break;
                        }
                    }
                    else
                    {
                        orderDetailResult = false;
                        break;
                    }
                }

                if (orderDetailResult)
                {
                    OrderingSystemProxy.OrderDetailInfo od = new OrderingSystemProxy.OrderDetailInfo()
                    {
                        OrderDetailId = string.IsNullOrEmpty(detail.ORDERDETAILID) ? Guid.Empty : Guid.Parse(detail.ORDERDETAILID),
                        OrderId = string.IsNullOrEmpty(detail.ORDERID) ? Guid.Empty : Guid.Parse(detail.ORDERID),
                        AddModOption = detail.ADDMODOPTION,
                        PatientId = string.IsNullOrEmpty(detail.PATIENTID) ? Guid.Empty : Guid.Parse(detail.PATIENTID),
                        ProductId = string.IsNullOrEmpty(detail.PRODUCTID) ? Guid.Empty : Guid.Parse(detail.PRODUCTID),
                        ProductKind = detail.PRODUCTKIND,
                        ProductNumber = detail.PRODUCTNUMBER,
                        Quantity = detail.QUANTITY,
                        ScanId = string.IsNullOrEmpty(detail.SCANID) ? Guid.Empty : Guid.Parse(detail.SCANID),
                        ThicknessName = detail.THICKNESSNAME,
                        TopCoverId = string.IsNullOrEmpty(detail.TOPCOVERID) ? Guid.Empty : Guid.Parse(detail.TOPCOVERID),
                        UnitPrice = detail.UNITPRICE,
                    };
                    DateTime? transmissionDate = _service.UploadOrderDetailInfo(od);
                    if (transmissionDate != null)
                    {
                        if (UpdateOrderDetail(od.OrderDetailId, (DateTime)transmissionDate, ctx))
                            continue;
                        else
                        {
                            orderDetailResult = false;
                            break;
                        }
                    }
                    else
                    {
                        orderDetailResult = false;
                        break;
                    }
                }
            }

            if (orderDetailResult)
            {
                OrderingSystemProxy.OrderInfo o = new OrderingSystemProxy.OrderInfo()
                {
                    OrderId = string.IsNullOrEmpty(order.ORDERID) ? Guid.Empty : Guid.Parse(order.ORDERID),
                    DeletionCode = order.DELETIONCODE,
                    Freight = order.FREIGHT,
                    OrderDate = order.ORDERDATE,
                    OrderStatus = 2,
                    OrderType = order.ORDERTYPE,
                    PatientId = string.IsNullOrEmpty(order.PATIENTID) ? Guid.Empty : Guid.Parse(order.PATIENTID),
                    RequiredDate = order.REQUIREDDATE,
                    ScanId = string.IsNullOrEmpty(order.SCANID) ? Guid.Empty : Guid.Parse(order.SCANID),
                    AccountNo = order.ACCOUNTNO,
                    ShipVia = order.SHIPVIA,
                    UserId = string.IsNullOrEmpty(order.USERID) ? Guid.Empty : Guid.Parse(order.USERID),
                    AdditionalOrderInfo = order.ADDITIONALORDERINFO,
                    ServicePriority = order.SERVICEPRIORITY,
                    OrderNotes = order.ORDERNOTES
                };
                DateTime? transmissionDate = _service.UploadOrderInfo(o);
                if (transmissionDate != null)
                {
                    if (!UpdateOrder(Guid.Parse(order.ORDERID), (DateTime)transmissionDate, ctx))
                        orderDetailResult = false;
                }
            }

            return orderDetailResult;
        }

        private bool UploadExaminationFinding(Guid scanId, OrderingSystemEntities ctx)
        {
            bool examFindResult = true;

            // The flag is read from app settings in the constructor. It decides which examination
            // tables are read: EXAMINATIONEX when set, EXAMINATION otherwise.
            if (Globals.GlobalViarable.IsNewExaminationMaintenance)
                examFindResult = UploadExaminationExFinding(scanId, ctx);
            else
                examFindResult = UploadExaminationOldFinding(scanId, ctx);

            return examFindResult;
        }

        /// <summary>
        /// Picks the resubmit helper with the same flag as UploadExaminationFinding. As long as the
        /// flag is unchanged, a resubmit reads the same tables as the original upload.
        /// </summary>
        private bool ResubmitExaminationFinding(Guid scanId, OrderingSystemEntities ctx)
        {
            bool examFindResult = true;

            if (Globals.GlobalViarable.IsNewExaminationMaintenance)
                examFindResult = ResubmitExaminationExFinding(scanId, ctx);
            else
                examFindResult = ResubmitExaminationOldFinding(scanId, ctx);

            return examFindResult;
        }

        /// <summary>
        /// Walks the scan's non-deleted examinations, newest first. For each one it sends the
        /// unsent left and right detail rows, then the examination itself if it is unsent.
        /// </summary>
        private bool UploadExaminationOldFinding(Guid scanId, OrderingSystemEntities ctx)
        {
            bool examFindResult = true;
            // With no examinations the loop does not run, and the method returns true with nothing
            // sent.
            List<EXAMINATION> exams = GetExaminationData(scanId, ctx);

            // examFindResult is never reset inside the loop. After one detail fails, no later
            // examination header is sent, but the details of older examinations are still sent.
            foreach (var exam in exams)
            {
                List<EXAMINATIONDETAIL> examDetails = GetExaminationDetailData(exam, ctx);

                foreach (var examDetail in examDetails)
                {
                    // A stamped detail is skipped, so only a side that failed last time is sent
                    // again.
                    if (examDetail.TDATE == null)
                    {
                        OrderingSystemProxy.ExaminationDetailInfo ed = new OrderingSystemProxy.ExaminationDetailInfo()
                        {
                            AnkleId = examDetail.ANKLEID,
                            ArchHeightNWBId = examDetail.ARCHHEIGHTNWBID,
                            ArchHeightWBId = examDetail.ARCHHEIGHTWBID,
                            ForeFootValgusId = examDetail.FOREFOOTVALGUSID,
                            ForeFootVarusId = examDetail.FOREFOOTVARUSID,
                            GaitId = examDetail.GAITID,
                            GeneralFootMotionId = examDetail.GENERALFOOTMOTIONID,
                            Id = string.IsNullOrEmpty(examDetail.ID) ? Guid.Empty : Guid.Parse(examDetail.ID),
                            PronationId = examDetail.PRONATIONID,
                            SupinationId = examDetail.SUPINATIONID
                        };
                        DateTime? transmissionDate = _service.UploadExaminationDetailInfo(ed);
                        if (transmissionDate != null)
                        {
                            // An empty ID is sent as Guid.Empty, but parsing it here throws
                            // FormatException, and that exception reaches the caller.
                            if (UpdateExaminationDetail(Guid.Parse(examDetail.ID), (DateTime)transmissionDate, ctx))
                                continue;
                            else
                            {
                                examFindResult = false;
                                break;
                            }
                        }
                        else
                        {
                            examFindResult = false;
                            break;
                        }
                    }
                }

                // An examination is sent only after both of its left and right detail rows have
                // been sent and stamped.
                if (examFindResult)
                {
                    // An examination already stamped is passed over and the loop moves on to the
                    // next, older one. Only an unsent examination ends the loop.
                    if (exam.TDATE == null)
                    {
                        OrderingSystemProxy.ExaminationInfo e = new OrderingSystemProxy.ExaminationInfo()
                        {
                            ScanId = string.IsNullOrEmpty(exam.SCANID) ? Guid.Empty : Guid.Parse(exam.SCANID),
                            ChiefComplaintId = exam.CHIEFCOMPLAINTID,
                            CreatedDate = exam.CREATEDDATE,
                            DeletionCode = exam.DELETIONCODE,
                            Id = string.IsNullOrEmpty(exam.ID) ? Guid.Empty : Guid.Parse(exam.ID),
                            LeftId = string.IsNullOrEmpty(exam.LEFTID) ? Guid.Empty : Guid.Parse(exam.LEFTID),
                            Note = exam.NOTE,
                            RightId = string.IsNullOrEmpty(exam.RIGHTID) ? Guid.Empty : Guid.Parse(exam.RIGHTID)
                        };
                        DateTime? transmissionDate = _service.UploadExaminationInfo(e);
                        if (transmissionDate != null)
                        {
                            examFindResult = UpdateExamination(Guid.Parse(exam.ID), (DateTime)transmissionDate, ctx);
                            // The first unsent examination is sent, and then the loop ends whether
                            // it succeeded or failed. The exams are ordered newest first, so only
                            // the newest unsent one is sent per call.
                            break;
                        }
                        else
                        {
                            examFindResult = false;
                            break;
                        }
                    }
                }
            }

            return examFindResult;
        }

        /// <summary>
        /// Sends the detail rows and the examination again, without looking at TDATE. Each row is
        /// stamped with the new date.
        /// </summary>
        private bool ResubmitExaminationOldFinding(Guid scanId, OrderingSystemEntities ctx)
        {
            bool examFindResult = true;
            List<EXAMINATION> exams = GetExaminationData(scanId, ctx);

            foreach (var exam in exams)
            {
                List<EXAMINATIONDETAIL> examDetails = GetExaminationDetailData(exam, ctx);

                foreach (var examDetail in examDetails)
                {
                    OrderingSystemProxy.ExaminationDetailInfo ed = new OrderingSystemProxy.ExaminationDetailInfo()
                    {
                        AnkleId = examDetail.ANKLEID,
                        ArchHeightNWBId = examDetail.ARCHHEIGHTNWBID,
                        ArchHeightWBId = examDetail.ARCHHEIGHTWBID,
                        ForeFootValgusId = examDetail.FOREFOOTVALGUSID,
                        ForeFootVarusId = examDetail.FOREFOOTVARUSID,
                        GaitId = examDetail.GAITID,
                        GeneralFootMotionId = examDetail.GENERALFOOTMOTIONID,
                        Id = string.IsNullOrEmpty(examDetail.ID) ? Guid.Empty : Guid.Parse(examDetail.ID),
                        PronationId = examDetail.PRONATIONID,
                        SupinationId = examDetail.SUPINATIONID
                    };
                    DateTime? transmissionDate = _service.UploadExaminationDetailInfo(ed);
                    if (transmissionDate != null)
                    {
                        if (UpdateExaminationDetail(Guid.Parse(examDetail.ID), (DateTime)transmissionDate, ctx))
                            continue;
                        else
                        {
                            examFindResult = false;
                            break;
                        }
                    }
                    else
                    {
                        examFindResult = false;
                        break;
                    }
                }

                if (examFindResult)
                {
                    OrderingSystemProxy.ExaminationInfo e = new OrderingSystemProxy.ExaminationInfo()
                    {
                        ScanId = string.IsNullOrEmpty(exam.SCANID) ? Guid.Empty : Guid.Parse(exam.SCANID),
                        ChiefComplaintId = exam.CHIEFCOMPLAINTID,
                        CreatedDate = exam.CREATEDDATE,
                        DeletionCode = exam.DELETIONCODE,
                        Id = string.IsNullOrEmpty(exam.ID) ? Guid.Empty : Guid.Parse(exam.ID),
                        LeftId = string.IsNullOrEmpty(exam.LEFTID) ? Guid.Empty : Guid.Parse(exam.LEFTID),
                        Note = exam.NOTE,
                        RightId = string.IsNullOrEmpty(exam.RIGHTID) ? Guid.Empty : Guid.Parse(exam.RIGHTID)
                    };
                    DateTime? transmissionDate = _service.UploadExaminationInfo(e);
                    if (transmissionDate != null)
                    {
                        examFindResult = UpdateExamination(Guid.Parse(exam.ID), (DateTime)transmissionDate, ctx);
                        // In resubmit, the loop always ends after the first examination, even if
                        // it was already sent. The newest non-deleted examination is the only one
                        // sent again.
                        break;
                    }
                    else
                    {
                        examFindResult = false;
                        break;
                    }
                }
            }

            return examFindResult;
        }


        /// <summary>
        /// Same flow as UploadExaminationOldFinding, run on the extended examination tables with
        /// the extended detail fields.
        /// </summary>
        private bool UploadExaminationExFinding(Guid scanId, OrderingSystemEntities ctx)
        {
            bool examFindResult = true;
            List<EXAMINATIONEX> exams = GetExaminationExData(scanId, ctx);

            foreach (var exam in exams)
            {
                List<EXAMINATIONEXDETAIL> examDetails = GetExaminationExDetailData(exam, ctx);

                foreach (var examDetail in examDetails)
                {
                    if (examDetail.TDATE == null)
                    {
                        OrderingSystemProxy.ExaminationExDetailInfo ed = new OrderingSystemProxy.ExaminationExDetailInfo()
                        {
                            BigToeDorsiflexion = examDetail.BIGTOEDORSIFLEXION,
                            OnestRayPosition = examDetail.ONESTRAYPOSITION,
                            OnestRayMovement = examDetail.ONESTRAYMOVEMENT,
                            ForefootROM = examDetail.FOREFOOTROM,
                            MidfootROM = examDetail.MIDFOOTROM,
                            ArchHeightNonWeightbearing = examDetail.ARCHHEIGHTNONWEIGHTBEARING,
                            AnkleDorsiflexion = examDetail.ANKLEDORSIFLEXION,
                            Id = string.IsNullOrEmpty(examDetail.ID) ? Guid.Empty : Guid.Parse(examDetail.ID),
                            StaticPositionofKnee = examDetail.STATICPOSITIONOFKNEE,
                            Typeofshoeworn = examDetail.TYPEOFSHOEWORN
                        };
                        DateTime? transmissionDate = _service.UploadExaminationExDetailInfo(ed);
                        if (transmissionDate != null)
                        {
                            // Once every detail is stamped, the extended examination header below
                            // can be sent.
                            if (UpdateExaminationExDetail(Guid.Parse(examDetail.ID), (DateTime)transmissionDate, ctx))
                                continue;
                            else
                            {
                                examFindResult = false;
                                break;
                            }
                        }
                        else
                        {
                            examFindResult = false;
                            break;
                        }
                    }
                }

                if (examFindResult)
                {
                    if (exam.TDATE == null)
                    {
                        OrderingSystemProxy.ExaminationExInfo e = new OrderingSystemProxy.ExaminationExInfo()
                        {
                            ScanId =  string.IsNullOrEmpty(exam.SCANID) ? Guid.Empty : Guid.Parse(exam.SCANID),
                            ChiefComplaintId = exam.CHIEFCOMPLAINTID,
                            CreatedDate = exam.CREATEDDATE,
                            DeletionCode = exam.DELETIONCODE,
                            Id = string.IsNullOrEmpty(exam.ID) ? Guid.Empty : Guid.Parse(exam.ID),
                            LeftId = string.IsNullOrEmpty(exam.LEFTID) ? Guid.Empty : Guid.Parse(exam.LEFTID),
                            Note = exam.NOTE,
                            RightId = string.IsNullOrEmpty(exam.RIGHTID) ? Guid.Empty : Guid.Parse(exam.RIGHTID)
                        };
                        DateTime? transmissionDate = _service.UploadExaminationExInfo(e);
                        if (transmissionDate != null)
                        {
                            examFindResult = UpdateExaminationEx(Guid.Parse(exam.ID), (DateTime)transmissionDate, ctx);
                            // The loop ends after the first unsent extended examination, as in the
                            // old path.
                            break;
                        }
                        else
                        {
                            examFindResult = false;
                            break;
                        }
                    }
                }
            }

            return examFindResult;
        }

        /// <summary>
        /// Same flow as ResubmitExaminationOldFinding, run on the extended tables. TDATE is never
        /// checked.
        /// </summary>
        private bool ResubmitExaminationExFinding(Guid scanId, OrderingSystemEntities ctx)
        {
            bool examFindResult = true;
            List<EXAMINATIONEX> exams = GetExaminationExData(scanId, ctx);

            foreach (var exam in exams)
            {
                List<EXAMINATIONEXDETAIL> examDetails = GetExaminationExDetailData(exam, ctx);

                foreach (var examDetail in examDetails)
                {
                    OrderingSystemProxy.ExaminationExDetailInfo ed = new OrderingSystemProxy.ExaminationExDetailInfo()
                    {
                        BigToeDorsiflexion = examDetail.BIGTOEDORSIFLEXION,
                        OnestRayPosition = examDetail.ONESTRAYPOSITION,
                        OnestRayMovement = examDetail.ONESTRAYMOVEMENT,
                        ForefootROM = examDetail.FOREFOOTROM,
                        MidfootROM = examDetail.MIDFOOTROM,
                        ArchHeightNonWeightbearing = examDetail.ARCHHEIGHTNONWEIGHTBEARING,
                        AnkleDorsiflexion = examDetail.ANKLEDORSIFLEXION,
                        Id = string.IsNullOrEmpty(examDetail.ID) ? Guid.Empty : Guid.Parse(examDetail.ID),
                        StaticPositionofKnee = examDetail.STATICPOSITIONOFKNEE,
                        Typeofshoeworn = examDetail.TYPEOFSHOEWORN
                    };
                    DateTime? transmissionDate = _service.UploadExaminationExDetailInfo(ed);
                    if (transmissionDate != null)
                    {
                        if (UpdateExaminationExDetail(Guid.Parse(examDetail.ID), (DateTime)transmissionDate, ctx))
                            continue;
                        else
                        {
                            examFindResult = false;
                            break;
                        }
                    }
                    else
                    {
                        examFindResult = false;
                        break;
                    }
                }

                if (examFindResult)
                {
                    OrderingSystemProxy.ExaminationExInfo e = new OrderingSystemProxy.ExaminationExInfo()
                    {
                        ScanId = string.IsNullOrEmpty(exam.SCANID) ? Guid.Empty : Guid.Parse(exam.SCANID),
                        ChiefComplaintId = exam.CHIEFCOMPLAINTID,
                        CreatedDate = exam.CREATEDDATE,
                        DeletionCode = exam.DELETIONCODE,
                        Id = string.IsNullOrEmpty(exam.ID) ? Guid.Empty : Guid.Parse(exam.ID),
                        LeftId = string.IsNullOrEmpty(exam.LEFTID) ? Guid.Empty : Guid.Parse(exam.LEFTID),
                        Note = exam.NOTE,
                        RightId = string.IsNullOrEmpty(exam.RIGHTID) ? Guid.Empty : Guid.Parse(exam.RIGHTID)
                    };
                    DateTime? transmissionDate = _service.UploadExaminationExInfo(e);
                    if (transmissionDate != null)
                    {
                        examFindResult = UpdateExaminationEx(Guid.Parse(exam.ID), (DateTime)transmissionDate, ctx);
                        // Resubmit sends only the newest non-deleted extended examination, then
                        // stops.
                        break;
                    }
                    else
                    {
                        examFindResult = false;
                        break;
                    }
                }
            }

            return examFindResult;
        }

        #endregion

        #region Get data to send

        public List<EXAMINATION> GetExaminationData(Guid scanId, OrderingSystemEntities ctx)
        {
            // The id columns are strings, so the Guid is turned into its string form before it is
            // compared in the query.
            string scanIdd = scanId.ToString();
            // Only exams that are not deleted are returned (DELETIONCODE 0). Newest comes first,
            // and the upload loops depend on that order because they stop after the first one
            // sent.
            return (from e in ctx.EXAMINATIONs
                    where e.SCANID == scanIdd
                    && e.DELETIONCODE == 0
                    orderby e.CREATEDDATE descending
                    select e).ToList();
        }

        /// <summary>
        /// Same filter and order as GetExaminationData, run on the extended table. The extended
        /// upload loops also rely on newest first.
        /// </summary>
        public List<EXAMINATIONEX> GetExaminationExData(Guid scanId, OrderingSystemEntities ctx)
        {
            string scanIdd = scanId.ToString();
            return (from e in ctx.EXAMINATIONEXs
                    where e.SCANID == scanIdd
                    && e.DELETIONCODE == 0
                    orderby e.CREATEDDATE descending
                    select e).ToList();
        }

        public List<EXAMINATIONDETAIL> GetExaminationDetailData(EXAMINATION exam, OrderingSystemEntities ctx)
        {
            // The detail rows are the exam's left and right sides, matched by LEFTID and RIGHTID.
            // If either id is null or has no row, fewer than two rows are returned.
            return (from d in ctx.EXAMINATIONDETAILS
                    where d.ID == exam.LEFTID || d.ID == exam.RIGHTID
                    select d).ToList();
        }

        /// <summary>
        /// Same left and right match as GetExaminationDetailData. The rows come back in no set
        /// order, so left is not guaranteed to come first.
        /// </summary>
        public List<EXAMINATIONEXDETAIL> GetExaminationExDetailData(EXAMINATIONEX exam, OrderingSystemEntities ctx)
        {
            return (from d in ctx.EXAMINATIONEXDETAILS
                    where d.ID == exam.LEFTID || d.ID == exam.RIGHTID
                    select d).ToList();
        }


        public void GetScanReviewCommentData(SCANREVIEWCOMMENT comment, out OrderingSystemProxy.ScanReviewCommentInfo commentInfo, OrderingSystemEntities ctx)
        {
            // user is not null-checked. A comment whose USERID has no row throws on ACCOUNTNUMBER.
            USER user = ctx.USERs.Where(u => u.USERID == comment.USERID).FirstOrDefault();
            // The account number comes from the comment's user row, not from the logged-in
            // account.
            commentInfo = new OrderingSystemProxy.ScanReviewCommentInfo()
            {
                AccontNumber = user.ACCOUNTNUMBER,
                CommentId = string.IsNullOrEmpty(comment.COMMENTID) ? Guid.Empty : Guid.Parse(comment.COMMENTID),
                Comments = comment.COMMENTS,
                Party = comment.PARTY,
                PartyId = comment.PARTYID,
                ScanId = string.IsNullOrEmpty(comment.SCANID) ? Guid.Empty : Guid.Parse(comment.SCANID),
                UpdatedOn = comment.UPDATEDON,
                UserId = string.IsNullOrEmpty(comment.USERID) ? Guid.Empty : Guid.Parse(comment.USERID),
                Flag = comment.FLAG
            };
        }

        public void GetScanData(Guid scanId, out OrderingSystemProxy.ScanInfo scan, out OrderingSystemProxy.ScanImageInfo scanImage, OrderingSystemEntities ctx)
        {
            string scanIdd = scanId.ToString();
            // Group join followed by DefaultIfEmpty makes this a left join. A scan with no image
            // row still yields a record, and scanImage then stays null.
            var scanRecord = (from s in ctx.SCANs
                              join si in ctx.SCANIMAGEs on s.SCANID equals si.SCANID into sg
                              where s.SCANID == scanIdd
                              select new { s, si = sg.DefaultIfEmpty() }).FirstOrDefault();

            // Both out values are cleared before the record is examined, so a missing scan returns
            // two nulls.
            scan = null;
            scanImage = null;

            if (scanRecord != null)
            {
                // The scan's TDate is copied so that UploadScanImageData can skip a scan that was
                // already sent.
                scan = new OrderingSystemProxy.ScanInfo()
                {
                    ScanId = string.IsNullOrEmpty(scanRecord.s.SCANID) ? Guid.Empty : Guid.Parse(scanRecord.s.SCANID),
                    Id = string.IsNullOrEmpty(scanRecord.s.ID) ? Guid.Empty : Guid.Parse(scanRecord.s.ID),
                    CreatedDate = scanRecord.s.CREATEDDATE,
                    DeletionCode = scanRecord.s.DELETIONCODE,
                    DoctorId = string.IsNullOrEmpty(scanRecord.s.DOCTORID) ? Guid.Empty : Guid.Parse(scanRecord.s.DOCTORID),
                    PatientId = string.IsNullOrEmpty(scanRecord.s.PATIENTID) ? Guid.Empty : Guid.Parse(scanRecord.s.PATIENTID),
                    ScanTypeId = scanRecord.s.SCANTYPEID,
                    ReviewDate = scanRecord.s.REVIEWDATE,
                    TDate = scanRecord.s.TDATE
                };


                if (scanRecord.si != null)
                {
                    // If several image rows share the SCANID, only the first is used.
                    SCANIMAGE scanData = scanRecord.si.FirstOrDefault();
                    if (scanData != null)
                    {
                        scanImage = new OrderingSystemProxy.ScanImageInfo()
                        {
                            ScanId = string.IsNullOrEmpty(scanData.SCANID) ? Guid.Empty : Guid.Parse(scanData.SCANID),
                            LeftActualImage = scanData.LEFTACTUALIMAGE,
                            LeftActualImageWPC = scanData.LEFTACTUALIMAGEWPC,
                            LeftChartImage = scanData.LEFTCHARTIMAGE,
                            LeftImage = scanData.LEFTIMAGE,
                            LeftImageWGL = scanData.LEFTIMAGEWGL,
                            LeftImageWPC = scanData.LEFTIMAGEWPC,
                            LeftZoneImage = scanData.LEFTZONEIMAGE,
                            RightActualImage = scanData.RIGHTACTUALIMAGE,
                            RightActualImageWPC = scanData.RIGHTACTUALIMAGEWPC,
                            RightChartImage = scanData.RIGHTCHARTIMAGE,
                            RightImage = scanData.RIGHTIMAGE,
                            RightImageWGL = scanData.RIGHTIMAGEWGL,
                            RightZoneImage = scanData.RIGHTZONEIMAGE,
                            TDate = scanData.TDATE
                        };
                    }
                }
            }


        }

        /// <summary>
        /// Copies the GAITSCAN header into a contract, including the ids of its left, right, static
        /// and postural detail rows.
        /// </summary>
        private OrderingSystemProxy.GaitScanInfo GetGaitScanInfo(Guid scanId, OrderingSystemEntities ctx)
        {
            string scanIdd = scanId.ToString();
            // A GaitScanInfo is always returned, even when there is no gait row. In that case
            // every field is left at its default and ScanId is Guid.Empty. DoUploadGaitScanInfo
            // only skips null, so that empty object is still sent.
            var scanRecord = ctx.GAITSCANs.Where(s => s.SCANID == scanIdd).FirstOrDefault();

            OrderingSystemProxy.GaitScanInfo result = new OrderingSystemProxy.GaitScanInfo();
            if (scanRecord != null)
            {
                result.ScanId = string.IsNullOrEmpty(scanRecord.SCANID) ? Guid.Empty : Guid.Parse(scanRecord.SCANID);
                result.CreatedDate = scanRecord.CREATEDDATE;
                result.DeletionCode = scanRecord.DELETIONCODE;
                result.DoctorId = string.IsNullOrEmpty(scanRecord.DOCTORID) ? Guid.Empty : Guid.Parse(scanRecord.DOCTORID);
                result.PatientId = string.IsNullOrEmpty(scanRecord.PATIENTID) ? Guid.Empty : Guid.Parse(scanRecord.PATIENTID);
                result.Left = string.IsNullOrEmpty(scanRecord.LEFT) ? Guid.Empty : Guid.Parse(scanRecord.LEFT);
                result.Right = string.IsNullOrEmpty(scanRecord.RIGHT) ? Guid.Empty : Guid.Parse(scanRecord.RIGHT);
                result.Static = string.IsNullOrEmpty(scanRecord.STATIC) ? Guid.Empty : Guid.Parse(scanRecord.STATIC);
                result.Postural = string.IsNullOrEmpty(scanRecord.POSTURAL) ? Guid.Empty : Guid.Parse(scanRecord.POSTURAL);
                result.LeftPain = scanRecord.LEFTPAIN;
                result.RightPain = scanRecord.RIGHTPAIN;
                result.LeftCallus = scanRecord.LEFTCALLUS;
                result.RightCallus = scanRecord.RIGHTCALLUS;
            }

            return result;
        }

        /// <summary>
        /// Builds the contract for one gait detail row, or returns null when there is no row. The
        /// binary SCANNEDDATA and POSTURALCOPS columns are Base64 encoded. Convert.ToBase64String
        /// throws ArgumentNullException if either column is null.
        /// </summary>
        private OrderingSystemProxy.GaitScanDetailInfo GetGaitScanDetailInfo(GAITSCANDETAIL detail)
        {
            if (detail != null)
            {
                return new OrderingSystemProxy.GaitScanDetailInfo()
                {
                    Id = string.IsNullOrEmpty(detail.ID) ? Guid.Empty : Guid.Parse(detail.ID),
                    CreatedDate = detail.CREATEDDATE,
                    Direction = detail.DIRECTION,
                    ProtocolId = detail.PROTOCOLID,
                    ScannedData = Convert.ToBase64String(detail.SCANNEDDATA),
                    PosturalCOPs = Convert.ToBase64String(detail.POSTURALCOPS),
                    TDate = detail.TDATE
                };
            }

            return null;
        }

        public void GetUserData(Guid userId, out OrderingSystemProxy.UserInfo user, OrderingSystemEntities ctx)
        {
            string userIdd = userId.ToString();
            // user stays null when no row matches. Callers treat null as nothing to send.
            var userRecord = ctx.USERs.Where(u => u.USERID == userIdd).FirstOrDefault();

            user = null;

            if (userRecord != null)
            {
                user = new OrderingSystemProxy.UserInfo();
                // UserId is taken from the argument rather than parsed from the row, and it equals
                // the row's id because the row was looked up by it.
                user.UserId = userId;
                user.AccessType = userRecord.ACCESSTYPE;
                user.AccountNumber = userRecord.ACCOUNTNUMBER;
                user.Cell = userRecord.CELL;
                user.City = userRecord.CITY;
                user.Clinic = userRecord.CLINIC;
                user.Country = userRecord.COUNTRY;
                user.CreatedDate = userRecord.CREATEDDATE;
                user.DeletionCode = userRecord.DELETIONCODE;
                user.EmailAddress1 = userRecord.EMAILADDRESS1;
                user.EmailAddress2 = userRecord.EMAILADDRESS2;
                user.Fax = userRecord.FAX;
                user.FirstName = userRecord.FIRSTNAME;
                user.Gender = userRecord.GENDER;
                user.LastName = userRecord.LASTNAME;
                user.Line1 = userRecord.LINE1;
                user.Line2 = userRecord.LINE2;
                user.Line3 = userRecord.LINE3;
                // The stored PASSWORD value is copied into the upload contract as is.
                user.Password = userRecord.PASSWORD;
                user.Phone1 = userRecord.PHONE1;
                user.Phone2 = userRecord.PHONE2;
                user.PostalCode = userRecord.POSTALCODE;
                user.Profession = userRecord.PROFESSION;
                user.Salutation = userRecord.SALUTATION;
                user.StateOrProvince = userRecord.STATEORPROVINCE;
                user.UserName = userRecord.USERNAME;
                user.TDate = userRecord.TDATE;
            }

        }

        public void GetPatientData(Guid patientId, out OrderingSystemProxy.PatientInfo patient, OrderingSystemEntities ctx)
        {
            string patientIdd = patientId.ToString();
            var patientRecord = ctx.PATIENTs.Where(p => p.PATIENTID == patientIdd).FirstOrDefault();

            // patient is set to null before returning, because an out parameter must be assigned
            // on every path.
            if (patientRecord == null)
            {
                patient = null;
                return;
            }

            // TDate is copied so that UploadPatientData can skip a patient who was already sent.
            patient = new OrderingSystemProxy.PatientInfo()
            {
                PatientId = string.IsNullOrEmpty(patientRecord.PATIENTID) ? Guid.Empty : Guid.Parse(patientRecord.PATIENTID),
                Cell = patientRecord.CELL,
                City = patientRecord.CITY,
                Country = patientRecord.COUNTRY,
                CreatedDate = patientRecord.CREATEDDATE,
                DOB = patientRecord.DOB,
                DoctorId = string.IsNullOrEmpty(patientRecord.DOCTORID) ? Guid.Empty : Guid.Parse(patientRecord.DOCTORID),
                Email = patientRecord.EMAIL,
                Fax = patientRecord.FAX,
                FirstName = patientRecord.FIRSTNAME,
                Gender = patientRecord.GENDER,
                Insurance = patientRecord.INSURANCE,
                LastName = patientRecord.LASTNAME,
                LastScannedDate = patientRecord.LASTSCANNEDDATE,
                Line1 = patientRecord.LINE1,
                Line2 = patientRecord.LINE2,
                Line3 = patientRecord.LINE3,
                Note = patientRecord.NOTE,
                Occupation = patientRecord.OCCUPATION,
                Phone = patientRecord.PHONE,
                PostalCode = patientRecord.POSTALCODE,
                Salutation = patientRecord.SALUTATION,
                ShoeSizeId = patientRecord.SHOESIZEID,
                StateOrProvince = patientRecord.STATEORPROVINCE,
                TDate = patientRecord.TDATE,
                Weight = patientRecord.WEIGHT
            };
        }
        #endregion

        #region Function to update database

        public bool UpdateFlatbedImage(Guid id, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string idd = id.ToString();
            FLATBEDIMAGE flatbedimage = ctx.FLATBEDIMAGEs.FirstOrDefault(i => i.ID == idd);
            if (flatbedimage != null)
            {
                // SaveChanges writes every pending change in ctx, not only this TDATE. Anything
                // else modified in the shared context is saved here as well.
                flatbedimage.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                // SaveChanges returns the number of rows written. 0 counts as success too, because
                // EF writes nothing when TDATE already held the same value. 1 is the normal case.
                // Any other count is reported as failure, although the changes are already saved
                // by then.
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same stamp pattern as UpdateFlatbedImage, keyed by SCANID because a scan has one flatbed
        /// header.
        /// </summary>
        public bool UpdateFlatbed(Guid scanId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string scanIdd = scanId.ToString();
            FLATBED flatbed = ctx.FLATBEDs.FirstOrDefault(i => i.SCANID == scanIdd);
            if (flatbed != null)
            {
                flatbed.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stamps the SCAN row. UploadScanImageData calls it only after the image has been stamped.
        /// </summary>
        public bool UpdateScan(Guid scanId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string scanIdd = scanId.ToString();
            SCAN scan = ctx.SCANs.FirstOrDefault(i => i.SCANID == scanIdd);
            if (scan != null)
            {
                scan.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SCANIMAGE rows are keyed by SCANID. If one scan has several image rows, only the first
        /// one found is stamped.
        /// </summary>
        public bool UpdateScanImage(Guid scanId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string scanIdd = scanId.ToString();
            SCANIMAGE scanImage = ctx.SCANIMAGEs.FirstOrDefault(i => i.SCANID == scanIdd);
            if (scanImage != null)
            {
                scanImage.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stamps the gait header by SCANID. The gait upload helpers ignore this method's result.
        /// </summary>
        public bool UpdateGaitScan(Guid scanId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string scanIdd = scanId.ToString();
            GAITSCAN gaitScan = ctx.GAITSCANs.FirstOrDefault(i => i.SCANID == scanIdd);
            if (gaitScan != null)
            {
                gaitScan.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gait detail rows are keyed by their own ID, which the contract copied from the row.
        /// </summary>
        public bool UpdateGaitscanDetail(Guid detailId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string detailIdd = detailId.ToString();
            GAITSCANDETAIL gaitScanDetail = ctx.GAITSCANDETAILs.FirstOrDefault(i => i.ID == detailIdd);
            if (gaitScanDetail != null)
            {
                gaitScanDetail.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stamps the USER row, so later orders and comments for the same user skip the upload.
        /// </summary>
        public bool UpdateUser(Guid userId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string userIdd = userId.ToString();
            USER user = ctx.USERs.FirstOrDefault(i => i.USERID == userIdd);
            if (user != null)
            {
                user.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stamps the PATIENT row, so later orders for the same patient skip the upload.
        /// </summary>
        public bool UpdatePatient(Guid patientId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string patientIdd = patientId.ToString();
            PATIENT patient = ctx.PATIENTs.FirstOrDefault(i => i.PATIENTID == patientIdd);
            if (patient != null)
            {
                patient.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool UpdateOrder(Guid orderId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string orderIdd = orderId.ToString();
            ORDER order = ctx.ORDERs.FirstOrDefault(i => i.ORDERID == orderIdd);
            if (order != null)
            {
                order.TDATE = transmissionDate;
                // Order header stamping writes the server's transmission date to both TDATE and
                // UPDATEDON, and marks the order as sent with status 2.
                order.UPDATEDON = transmissionDate;
                order.ORDERSTATUS = 2;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stamps one ORDERDETAIL row. After an interrupted run, UploadOrderData then skips the
        /// details already sent.
        /// </summary>
        public bool UpdateOrderDetail(Guid orderDetailId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string orderDetailIdd = orderDetailId.ToString();
            ORDERDETAIL orderDetail = ctx.ORDERDETAILs.FirstOrDefault(i => i.ORDERDETAILID == orderDetailIdd);
            if (orderDetail != null)
            {
                orderDetail.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool UpdateOrderDetailAddMod(Guid orderDetailAddModId, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string orderDetailAddModIdd = orderDetailAddModId.ToString();
            ORDERDETAILADDMOD orderDetailAddMod = ctx.ORDERDETAILADDMODs.FirstOrDefault(i => i.ID == orderDetailAddModIdd);
            if (orderDetailAddMod != null)
            {
                orderDetailAddMod.TDATE = transmissionDate;
                // This is the only stamping method that catches save errors. A failed save here is
                // logged and returned as false, while the other Update methods let the exception
                // reach their caller.
                try
                {
                    int rowaffected = ctx.SaveChanges();
                    if (rowaffected == 1 || rowaffected == 0)
                    {
                        return true;
                    }
                }
                catch(Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Stamps an old-style examination header after its details were sent. The same stamp
        /// pattern is used for the other three examination tables.
        /// </summary>
        public bool UpdateExamination(Guid Id, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string Idd = Id.ToString();
            EXAMINATION exam = ctx.EXAMINATIONs.FirstOrDefault(i => i.ID == Idd);
            if (exam != null)
            {
                exam.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Extended-table counterpart of UpdateExamination.
        /// </summary>
        public bool UpdateExaminationEx(Guid Id, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string Idd = Id.ToString();
            EXAMINATIONEX exam = ctx.EXAMINATIONEXs.FirstOrDefault(i => i.ID == Idd);
            if (exam != null)
            {
                exam.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stamps one side's old-style examination detail row.
        /// </summary>
        public bool UpdateExaminationDetail(Guid Id, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string Idd = Id.ToString();
            EXAMINATIONDETAIL exam = ctx.EXAMINATIONDETAILS.FirstOrDefault(i => i.ID == Idd);
            if (exam != null)
            {
                exam.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stamps one side's extended examination detail row.
        /// </summary>
        public bool UpdateExaminationExDetail(Guid Id, DateTime transmissionDate, OrderingSystemEntities ctx)
        {
            string Idd = Id.ToString();
            EXAMINATIONEXDETAIL exam = ctx.EXAMINATIONEXDETAILS.FirstOrDefault(i => i.ID == Idd);
            if (exam != null)
            {
                exam.TDATE = transmissionDate;
                int rowaffected = ctx.SaveChanges();
                if (rowaffected == 1 || rowaffected == 0)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <inheritdoc/>
        public SvcExecutionErrorType UpdateStockStatus(string userId)
        {
            SvcExecutionErrorType serviceAvail = CommonServiceController.CheckServiceAvailable();
            if (serviceAvail != SvcExecutionErrorType.Succeeded)
                return serviceAvail;


            // The proxy is held in a local variable rather than in _service. The user comes from
            // the argument, so no logged-in user is needed.
            OrderingSystemProxy.IUploadServiceChannel stockService = null;

            try
            {
                var context = EntityContext.CreateStockStatusServiceSystemContext();
                var account = (from a in EntityContext.StockStatusServiceSystem.ACCOUNTs
                               join u in EntityContext.StockStatusServiceSystem.USERs on a.ACCOUNTNO equals u.ACCOUNTNUMBER
                               where u.USERID == userId
                               select a).FirstOrDefault();

                // A missing account is thrown, so it goes through the same catch, is logged and is
                // reported as Other.
                if (account == null)
                    throw new Exception(string.Format("There is no account assosiated with the user with id {0}. Stock Update aborted.", userId));



                XmlElement listTFwProductsElement;
                // The call fills two product lists: the return value holds the footwear list and
                // the out element holds the TF list.
                stockService = GetTCSUploadService(account.ACCOUNTNO, account.SERVICEPASSWORD);
                XmlElement listFwProductsElement = stockService.GetStockStatus(out listTFwProductsElement);

                // Namespaces are removed first so Descendants("Product") matches by local name. A
                // Product without ProductId, QtyStatus or CRSColorDesc throws a
                // NullReferenceException on .Value.
                var fwProducts = XDocument.Parse(RemoveAllXmlNamespace(listFwProductsElement.OuterXml)).Descendants("Product")
                                                        .Select(product => new XMLProduct()
                                                        {
                                                            ProductId = product.Element("ProductId").Value,
                                                            QtyStatus = product.Element("QtyStatus").Value,
                                                            CRSColorDesc = product.Element("CRSColorDesc").Value
                                                        }).AsEnumerable().ToList();



                // Left lazy. The XML is parsed only when the join below enumerates it.
                var tProducts = XDocument.Parse(RemoveAllXmlNamespace(listTFwProductsElement.OuterXml)).Descendants("Product")
                                                  .Select(product => new XMLProduct()
                                                  {
                                                      ProductId = product.Element("ProductId").Value,
                                                      QtyStatus = product.Element("QtyStatus").Value,
                                                      CRSColorDesc = product.Element("CRSColorDesc").Value
                                                  });



                // Both product tables are loaded fully into memory and joined there with the XML
                // lists by product id. Only rows present on both sides are updated, and local
                // products missing from the XML keep their old values.
                using (OrderingSystemEntities ctx = EntityContext.CreateStockStatusServiceSystemContext())
                {
                    //Update FootwearProducts
                    ctx.FOOTWEARPRODUCTs.ToList().
                        Join(fwProducts, fwProduct => fwProduct.PRODUCTID, xmlFProduct => xmlFProduct.ProductId,
                            (fwProduct, xmlFProduct) => new { fwProduct, xmlFProduct }).
                        Select(result =>
                        {
                            // The assignments run inside Select and take effect only because
                            // ToList forces the enumeration.
                            result.fwProduct.QTYSTATUS = result.xmlFProduct.QtyStatus;
                            result.fwProduct.CRSCOLORDESC = result.xmlFProduct.CRSColorDesc;

                            return result;
                        }).ToList();

                    //Update TorsaliaProducts
                    ctx.TORSALIAPRODUCTs.ToList().
                        Join(tProducts, torsaliaProduct => torsaliaProduct.PRODUCTID, xmlTProduct => xmlTProduct.ProductId,
                            (torsaliaProduct, xmlTProduct) => new { torsaliaProduct, xmlTProduct }).
                        Select(result =>
                        {
                            // Any product missing a required element fails here, when tProducts is
                            // first enumerated, and this happens before anything is saved.
                            result.torsaliaProduct.QTYSTATUS = result.xmlTProduct.QtyStatus;
                            result.torsaliaProduct.CRSCOLORDESC = result.xmlTProduct.CRSColorDesc;

                            return result;
                        }).ToList();


                    // A single save writes both product tables together.
                    ctx.SaveChanges();

                    // Reached only after a successful save.
                    LoggerAsync.Current.LogInfo("UpdateStockStatus");
                }

            }
            catch (Exception ex)
            {
                // serviceAvail also serves as the result. It stays Succeeded on success and is set
                // to Other on any failure.
                serviceAvail = SvcExecutionErrorType.Other;
                LoggerAsync.Current.LogError(ex);

            }
            finally
            {
                if (stockService != null)
                {
                    try
                    {
                        stockService.Close();
                    }
                    catch
                    {
                        if (stockService.State != System.ServiceModel.CommunicationState.Faulted)
                        {
                            stockService.Abort();
                        }
                    }
                }
            }

            return serviceAvail;
        }

        public string RemoveAllXmlNamespace(string xmlData)
        {
            // Matches xmlns or xmlns:x attributes, including the leading whitespace. (:\w) allows
            // a single-character prefix only, so a longer prefix such as xmlns:ab is left in
            // place.
            string strRegex = @"\s+xmlns\s*(:\w)?\s*=\s*\""(?<url>[^\""]*)\""";
            // All matches are collected from the unmodified string before any replacement is made.
            var mc = Regex.Matches(xmlData, strRegex);
            foreach (Match m in mc)
            {
                // Each match is replaced everywhere in the string, so repeated declarations are
                // removed in one pass.
                xmlData = xmlData.Replace(m.ToString(), "");
            }
            // The returned text still holds any prefixed element names, such as ns:Product.
            // Descendants("Product") matches only elements with no prefix.
            return xmlData;
        }
    }
}
