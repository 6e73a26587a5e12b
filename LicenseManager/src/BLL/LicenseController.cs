/*
 * Keeps the local license, account, device and order tables in step with the remote registration
 * service, and checks the signed licenses stored on each device record. Account and credential
 * calls go straight to the registration service, filled in with the account number and service
 * password read from the local data layer. A timer, started once and then paused or resumed by
 * network-status messages, runs a background refresh of account status, unshipped orders and
 * scan-review comments every five minutes. License checks split each stored license into a DSA
 * signature and a Base64 payload, verify the signature, then read the expiry, account and serial
 * from the payload XML. A small static helper appends timestamped lines to a text log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using welvario.logger;
using welvario.network;
using Facade;
using LicenseManager.Interfaces;
using TCSAppBase;
using TCSServices;
using TCSServices.Infrastructure;
using TeltaTec.Resources;
using Data;
using Data.Enum;
using TCSServices.Controllers;
using TCSServices.DataContracts;
using ElveVan;
using obdavio.entity.products;

namespace LicenseManager.BLL
{
    /// <summary>
    /// Holds no user state of its own: every public call reads the account or user from the local
    /// database again, so results reflect whatever the data layer holds at that moment.
    /// </summary>
    public class LicenseController : ILicenseManager
    {
        /// <summary>
        /// Created lazily by StartOrderStatusCheck and never replaced, so the pause and resume
        /// helpers do nothing until that method has run once.
        /// </summary>
        private Timer _orderUpdateTimer;

        private readonly INetworkChecker _networkChecker;
        private readonly string _accountNumber;
        private const int UPDATE_INTERVAL_MINUTES = 5;
        /// <summary>
        /// Local data layer used for every read and write; all server results pass through it
        /// before other code sees them.
        /// </summary>
        private readonly DAL.LicenseController _dataaccess = new DAL.LicenseController();

        public LicenseController(INetworkChecker networkChecker, string accountNumber)
        {
            _networkChecker = networkChecker;
            _accountNumber = accountNumber;
            // From here on, every network-status message pauses or resumes the refresh timer;
            // until the timer exists these messages have no effect.
            MessengerWrapper.Register<NetworkStateEnum>(MessageTokens.MSG_NETWORK_STATUS_CHANGED, UpdateOrderStatusCheckState);

        }

        private bool IsOnline
        {
            // A null checker counts as offline, so every online-guarded method backs out when the
            // controller was built without one.
            get { return _networkChecker != null && _networkChecker.IsOnline; }
        }
        #region verify license
        /// <summary>
        /// When user login, update its license
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool UpdateLicense(string userId, out SvcExecutionErrorType connectionResult)
        {
            // Each step runs only if the one before it succeeded, and the result reports the first
            // failure.
            bool isSucceed = true;
            ACCOUNT account = _dataaccess.GetUserAccount(userId);
            TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
            CustomerAccountInfo serverAccountInfo = registerService.GetAccountInfo(account.ACCOUNTNO, account.SERVICEPASSWORD, out connectionResult);

            //update license table
            if (serverAccountInfo == null || connectionResult != SvcExecutionErrorType.Succeeded)
                isSucceed = false;
            // Devices are deleted before the server list is added, so if AddDevices fails after a
            // successful delete, the local table is left without devices for the account until the
            // next successful run.
            if (isSucceed)
                isSucceed = _dataaccess.DeleteAllDevices(serverAccountInfo.AccountNumber);
            if (isSucceed)
                isSucceed = _dataaccess.AddDevices(serverAccountInfo.Devices, serverAccountInfo.AccountNumber);

            return isSucceed;
        }

        #endregion

        #region accounts
        /// <summary>
        /// Check account information
        /// </summary>
        /// <returns>AccountNumber in Guid, NULL: Network Error, Guid.Empty: Register Failed</returns>
        public Guid RegisterAccount(AccountDTO accountInfo, string activeLanguage, out SvcExecutionErrorType connectionResult)
        {
            TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
            // This preset is always overwritten by the out argument of the service call; it only
            // satisfies the compiler's definite-assignment rule.
            connectionResult = SvcExecutionErrorType.Succeeded;
            return registerService.RegisterAccount(accountInfo, activeLanguage, out connectionResult);
        }
        public UserDTO UpdateRegistrationInfo(string accountNumber, string adminUserName, string adminUserPassword, string activeLanguage, out SvcExecutionErrorType connectionResult)
        {
            TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
            connectionResult = SvcExecutionErrorType.Succeeded;
            return registerService.UpdateRegistrationInfo(accountNumber, adminUserName, adminUserPassword, activeLanguage, out connectionResult);
        }
        public bool ChangeUserName(string userId, string newUserName, out SvcExecutionErrorType executionError)
        {
            ACCOUNT account = _dataaccess.GetUserAccount(userId);
            USER user = _dataaccess.GetUser(userId);
            TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
            // The service takes the new name and password first, then the current pair for
            // authentication; here the new name is sent with the unchanged current password.
            return registerService.ChangeUserNamePassword(account.ACCOUNTNO, newUserName, user.PASSWORD, user.USERNAME, user.PASSWORD, account.SERVICEPASSWORD, out executionError);
        }

        public bool ChangePassword(string userId, string newPassword, out SvcExecutionErrorType executionError)
        {
            ACCOUNT account = _dataaccess.GetUserAccount(userId);
            USER user = _dataaccess.GetUser(userId);
            TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
            // Same call as ChangeUserName, but it keeps the current user name and sends the new
            // password in its place.
            return registerService.ChangeUserNamePassword(account.ACCOUNTNO, user.USERNAME, newPassword, user.USERNAME, user.PASSWORD, account.SERVICEPASSWORD, out executionError);
        }
        public bool ChangeUserEmail(string userId, string newEmail, out SvcExecutionErrorType executionError)
        {
            ACCOUNT account = _dataaccess.GetUserAccount(userId);
            USER user = _dataaccess.GetUser(userId);
            TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
            // Unlike ChangeUserEmail's siblings, this uses the credential endpoint, which takes
            // the current user name and password along with the new email address.
            return registerService.ChangeUserCredential(account.ACCOUNTNO, account.SERVICEPASSWORD, user.USERNAME, user.PASSWORD, newEmail, out executionError);
        }
        /// <summary>
        /// Passes all six values through to the service without reading anything from the local
        /// database.
        /// </summary>
        private bool ChangeUserNamePassword(string accountNumber, string adminUserName, string adminUserPassword, string oldUserName, string oldPassword, string servicePassword, out SvcExecutionErrorType executionError)
        {
            TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
            return registerService.ChangeUserNamePassword(accountNumber, adminUserName, adminUserPassword, oldUserName, oldPassword, servicePassword, out executionError);
        }
        public bool ChangeUserCredential(string accountNumber, string userName, string password, string emailAddress, out SvcExecutionErrorType executionError)
        {
            // Looks the account up by number rather than by user, so a caller can change
            // credentials without a logged-in user id.
            ACCOUNT account = _dataaccess.GetAccount(accountNumber);
            TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
            return registerService.ChangeUserCredential(account.ACCOUNTNO, account.SERVICEPASSWORD, userName, password, emailAddress, out executionError);
        }
        public bool SubmitPasswordForgotEmailRequest(string verbstring, bool isEmail, int reasonId, out string message, out string userName, out SvcExecutionErrorType errorType)
        {
            userName = null;
            // Stays Succeeded when the user is not found, so callers must check the return value
            // and message, not just errorType.
            errorType = SvcExecutionErrorType.Succeeded;
            // isEmail tells the data layer whether verbstring is a user name or an email address.
            USER user = _dataaccess.GetUserByUserNameOrEmailAddress(verbstring, isEmail);
            if (user != null)
            {
                userName = user.USERNAME;
                ACCOUNT account = _dataaccess.GetAccount(user.ACCOUNTNUMBER);
                EmailRequestInfo emailRequestInfo = new EmailRequestInfo();
                emailRequestInfo.AccountNumber = user.ACCOUNTNUMBER;
                emailRequestInfo.EmailAddress = user.EMAILADDRESS1;
                // Guid.Parse throws FormatException if the stored USERID is not a valid GUID, and
                // nothing here catches it.
                emailRequestInfo.UserId = Guid.Parse(user.USERID);
                emailRequestInfo.UserName = user.USERNAME;
                emailRequestInfo.UserPassword = user.PASSWORD;
                emailRequestInfo.FirstName = user.FIRSTNAME;
                emailRequestInfo.LastName = user.LASTNAME;
                emailRequestInfo.RequestComputerName = System.Environment.MachineName;
                emailRequestInfo.ReasonId = reasonId;
                IPAddress[] ips = Dns.GetHostAddresses(System.Environment.MachineName);
                // With exactly one host address it is used whatever its family; with several, the
                // first IPv4 one is chosen.
                if (ips.Length == 1)
                {
                    emailRequestInfo.RequestComuterIpAddress = Dns.GetHostAddresses(System.Environment.MachineName)[0].ToString();
                }
                else
                {
                    foreach (var ip in ips)
                    {
                        // InterNetwork is the name of AddressFamily.InterNetwork, i.e. IPv4; if no
                        // IPv4 address is present, the IP field is left unset.
                        if (ip.AddressFamily.ToString() == "InterNetwork")
                        {
                            emailRequestInfo.RequestComuterIpAddress = ip.ToString();
                            break;
                        }
                    }
                }
                    
                emailRequestInfo.EmailSubject = Strings.LicenseManager_LicenseController_MessageBox_MELRORELClientLoginInfo;  
                TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
                var result = registerService.SubmitEmailRequest(account.ACCOUNTNO, account.SERVICEPASSWORD, emailRequestInfo, out errorType);
                // Both branches return the service result unchanged; only the resource message
                // shown to the user differs.
                if (result)
                {
                    message = Strings.LicenseManager_LicenseController_MessageBox_ReceiveAnEmail;
                    return result;
                }
                else
                {
                    message = Strings.LicenseManager_LicenseController_MessageBox_ConnectingMELRORELServerFailed;
                    return result;
                }
            }
            else
            {
                message = Strings.LicenseManager_LicenseController_MessageBox_UserIsNotFound;
                return false;
            }
        }

        #endregion

        #region order check timer

        #region Update OrderStatus

        private void UpdateOrderStatusCheckState(NetworkStateEnum state)
        {
            // Any state other than NetworkIsActive pauses the timer; it is not disposed, so it can
            // be resumed later.
            if (state != NetworkStateEnum.NetworkIsActive)
                StopOrderStatusCheckTimer();
            else
            {
                StartOrderStatusCheckTimer();
            }
        }
        /// <summary>
        /// Launch order update timer
        /// </summary>
        public void StartOrderStatusCheck()
        {
            // Offline or unknown-account calls return without creating the timer, so a later
            // network-active message cannot resume anything until this is called again while
            // online.
            if (!IsOnline)
            {
                return;
            }
            var account = _dataaccess.GetAccount(_accountNumber);
            if (account == null)
            {
                return;
            }
            
            if (_orderUpdateTimer == null)
            {
                // Due time 0 fires the first refresh at once; the period is 5 minutes, which is
                // 300000 ms. The account read now is passed as the timer state and reused on every
                // tick.
                _orderUpdateTimer = new Timer(OrderCheckTimerCallback, account, 0, (int)TimeSpan.FromMinutes(UPDATE_INTERVAL_MINUTES).TotalMilliseconds);
            }
        }

        private void StopOrderStatusCheckTimer()
        {
            if (_orderUpdateTimer != null)
            {
                // -1 for both due time and period is Timeout.Infinite, which stops the timer from
                // firing without releasing it.
                _orderUpdateTimer.Change(-1, -1);
            }
        }

        private void StartOrderStatusCheckTimer()
        {
            if (_orderUpdateTimer != null)
            {
                // Resuming fires immediately and then repeats every 5 minutes, the same schedule
                // the timer was created with.
                _orderUpdateTimer.Change(0, (int)TimeSpan.FromMinutes(UPDATE_INTERVAL_MINUTES).TotalMilliseconds);
            }
        }
        private void OrderCheckTimerCallback(object account)
        {
            try
            {
                // Each tick hands the work to a new lowest-priority thread, so the timer callback
                // returns at once and a slow refresh does not hold up the next tick.
                Thread t = new Thread(UpdateAccountInfoAndOrderStatus) { Priority = ThreadPriority.Lowest };
                t.Start(account);
            }
            catch (Exception ex)
            {
                // Only failures to create or start the thread are caught here; exceptions thrown
                // inside the refresh itself happen on the new thread.
                LoggerAsync.Current.LogError(ex);
            }
        }

        private void UpdateAccountInfoAndOrderStatus(object data)
        {

            var account = data as ACCOUNT;
            if (account == null || !IsOnline)
            {
                // Either missing account state or lost connectivity pauses the whole schedule, not
                // just this run; it resumes on the next network-active message.
                StopOrderStatusCheckTimer();
                LoggerAsync.Current.LogError(string.Format("Cannot update orders: {0}",
                    account == null ? "Account info is missing" : "Internet connection unavailable"));
                return;
            }

            // A failed availability check skips this run but leaves the timer going, so the next
            // tick tries again.
            var serviceExecution = CommonServiceController.CheckServiceAvailable();
            if (serviceExecution != SvcExecutionErrorType.Succeeded)
            {
                return;
            }

            // Account status is refreshed first, then orders, then scan-review comments; each step
            // makes its own service call and none depends on another's result.
            UpdateAccountInfo(account);
            UpdateOrders(account);
            UpdateScanReviewData(account);
        }

        private void UpdateAccountInfo(ACCOUNT account)
        {
            TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
            SvcExecutionErrorType errorType;
            var serverAccountInfo = registerService.GetAccountInfo(account.ACCOUNTNO, account.SERVICEPASSWORD, out errorType);
            if (errorType == SvcExecutionErrorType.Succeeded)
            {
                // The local status is written before any notification, so listeners reacting to
                // the message see the updated account row.
                if (serverAccountInfo != null && _dataaccess.UpdateAccountStatus(serverAccountInfo))
                {
                    // A server status code of 0 raises the InactiveWithLock notification; other
                    // codes are stored silently.
                    if (serverAccountInfo.StatusCode == 0)
                    {
                        MessengerWrapper.NotifyColleagues(MessageTokens.MSG_ACCOUNT_STATUS_CHANGED, AccountStatus.InactiveWithLock);
                    }

                }
            }
        }

        private void UpdateOrders(ACCOUNT account)
        {
            var unShippedOrders = _dataaccess.GetUnShippedOrders();
            // With no unshipped orders the service is not called at all.
            if (!unShippedOrders.Any())
            {
                return;
            }
                
            // Only each order's id and last update time are sent, so the server can return just
            // the orders that changed since then.
            var orderInfoArray = unShippedOrders.Select(order => new OrderInfo
            {
                OrderId = Guid.Parse(order.ORDERID),
                UpdatedOn = order.UPDATEDON
            }).ToArray();

            var registerService = new TCSRegistrationServiceController();
            SvcExecutionErrorType errorType;
            OrderInfo[] updatedOrders = registerService.GetUpdatedOrders(account.ACCOUNTNO, account.SERVICEPASSWORD, orderInfoArray, out errorType);
            if (errorType == SvcExecutionErrorType.Succeeded && updatedOrders != null)
            {
                foreach (var updatedOrder in updatedOrders)
                {
                    // Flag U with a status value also updates the status lookup, through
                    // UpdateOrderStatus, before the order row itself is written.
                    if (updatedOrder.OrderStatusFlag == "U")
                    {
                        if (updatedOrder.OrderStatus != null)
                        {
                            _dataaccess.UpdateOrderStatus(updatedOrder.OrderStatus.Value,
                            updatedOrder.OrderStatusName, updatedOrder.OrderStatusDisplay);
                        }
                    }
                    // Every returned order is written back locally whatever its flag.
                    _dataaccess.UpdateOrder(updatedOrder);
                }
            }

        }

        /// <summary>
        /// Result codes: -1 offline or order refresh failed while comments succeeded, -100 service
        /// unavailable, -3 both refreshes failed, -2 only the comment refresh failed, 0 both
        /// succeeded.
        /// </summary>
        public int UpdateServerData()
        {
            if (!IsOnline)
            {
                return -1;
            }
            ACCOUNT account = _dataaccess.GetAccount(_accountNumber);
            var serviceExecution = CommonServiceController.CheckServiceAvailable();
            if (serviceExecution != SvcExecutionErrorType.Succeeded)
            {
                return -100;
            }
            // A successful order refresh returns a count of 0 or more; only -1 marks failure, so
            // the count itself does not affect the result.
            int orderCount = UpdateStatusChangedOrders(account);
            bool reviewCount = UpdateScanReviewData(account);
            // The non-short-circuit & evaluates both sides, but both are plain locals here, so it
            // gives the same result as &&.
            if (orderCount == -1 & reviewCount)
            {
                return -1;
            }
            else if (orderCount == -1 & !reviewCount)
            {
                return -3;
            }
            else if (!reviewCount)
            {
                return -2;
            }
            return 0;
        }

        /// <summary>
        /// Returns -1 when offline or when the service call fails, 0 when there are no unshipped
        /// orders, and otherwise the number of orders the server reported changed.
        /// </summary>
        private int UpdateStatusChangedOrders(ACCOUNT account)
        {
            if (!IsOnline)
            {
                return -1;
            }
            // The InputParamsInvalid preset is replaced by the service call's out value before it
            // is read; it matters only when the method returns early.
            SvcExecutionErrorType executeError = SvcExecutionErrorType.InputParamsInvalid;
            var unShippedOrders = _dataaccess.GetUnShippedOrders();
            if (!unShippedOrders.Any())
                return 0;
            var orderInfoArray = unShippedOrders.Select(order => new OrderInfo
            {
                OrderId = Guid.Parse(order.ORDERID),
                UpdatedOn = order.UPDATEDON
            }).ToArray();
            var registerService = new TCSRegistrationServiceController();
            OrderInfo[] updatedOrders = registerService.GetUpdatedOrders(account.ACCOUNTNO, account.SERVICEPASSWORD, orderInfoArray, out executeError);
            if (executeError == SvcExecutionErrorType.Succeeded && updatedOrders != null)
            {
                foreach (var updatedOrder in updatedOrders)
                {
                    if (updatedOrder.OrderStatusFlag == "U")
                    {
                        if (updatedOrder.OrderStatus != null)
                        {
                            _dataaccess.UpdateOrderStatus(updatedOrder.OrderStatus.Value,
                            updatedOrder.OrderStatusName, updatedOrder.OrderStatusDisplay);
                        }
                        
                    }
                    _dataaccess.UpdateOrder(updatedOrder);
                }
            }
            else
            {
                return -1;
            }
            // Counts what the server returned, not how many local writes succeeded.
            return updatedOrders.Count();
        }

        private bool UpdateScanReviewData(ACCOUNT account)
        {
            if (!IsOnline)
            {
                return false;
            }
            // Only comments newer than the latest one already stored are requested, so each run
            // fetches an increment.
            var lastCommentDate = _dataaccess.GetScanReviewCommentLastDate(account.ACCOUNTNO);
            var registerService = new TCSRegistrationServiceController();
            SvcExecutionErrorType executeError;
            ScanReviewCommentInfo[] updatedComments = registerService.GetScanReviewComments(account.ACCOUNTNO, account.SERVICEPASSWORD, lastCommentDate, out executeError);
            // The && keeps the local update from running when the service call failed; both the
            // call and the write must succeed for true.
            return executeError == SvcExecutionErrorType.Succeeded && _dataaccess.UpdateScanReviewComments(updatedComments);
        }
        #endregion

        #endregion

        #region Verify License
        /// <summary>
        /// verify all licensed device
        /// </summary>
        public bool VerifyLicense(string userId, out DateTime? EXPIREDATE)
        {
            // Device type 0 selects the scanners this check covers; devices with an empty license
            // are skipped.
            List<DEVICE> devices = _dataaccess.GetDevices(userId, 0);
            EXPIREDATE = null;
            foreach (DEVICE device in devices)
            {
                if (string.IsNullOrEmpty(device.LICENSE))
                    continue;
                // A stored license is a Base64 signature, a carriage return, then the Base64
                // payload. Without a carriage return, IndexOf gives -1 and Substring throws.
                int pos = device.LICENSE.IndexOf("\r", StringComparison.OrdinalIgnoreCase);
                byte[] sign = Convert.FromBase64String(device.LICENSE.Substring(0, pos));
                string licenseText = device.LICENSE.Substring(pos + 1);
                // The signature covers the Base64 payload text itself, so it is checked before the
                // payload is decoded.
                if (VerifySignature(licenseText, sign))
                {
                    //signed
                    string xml = Encoding.Unicode.GetString(Convert.FromBase64String(licenseText));
                    string tempAccountNumber, tempSerialNo;
                    DateTime tempExpireDate = GetExpireDate(xml, out tempAccountNumber, out tempSerialNo);

                    // Device types above 2 are accepted without matching the license's account and
                    // serial to the device row; others must match both.
                    if (device.DEVICETYPE > 2 || (tempAccountNumber == device.ACCOUNTNO && tempSerialNo == device.SERIALNUMBER))
                    {
                        // Keeps the latest expiry over all valid devices; e.g. if two devices pass
                        // and one expires a month after the other, the later expiry is returned.
                        if (!EXPIREDATE.HasValue)
                        {
                            EXPIREDATE = tempExpireDate;
                        }
                        else if (EXPIREDATE.HasValue && EXPIREDATE.Value < tempExpireDate)
                        {
                            EXPIREDATE = tempExpireDate;
                        }
                    }
                }
            }
            // The latest expiry must be strictly after today; a license expiring today counts as
            // expired, though EXPIREDATE still reports that date.
            if (EXPIREDATE != null && EXPIREDATE.Value > DateTime.Today)
                return true;
            else
                return false;
        }

        public bool VerifyGaitscanLicense(string userId, string SERIALNUMBER, out DateTime? EXPIREDATE)
        {
            DEVICE device = _dataaccess.GetDevice(SERIALNUMBER, userId);
            EXPIREDATE = null;
            if (device != null)
            {
                // Unlike the two list-based checks, this reads LICENSE without first checking it
                // for null or empty.
                int pos = device.LICENSE.IndexOf("\r", StringComparison.OrdinalIgnoreCase);
                byte[] sign = Convert.FromBase64String(device.LICENSE.Substring(0, pos));
                string licensedText = device.LICENSE.Substring(pos + 1);
                if (VerifySignature(licensedText, sign))
                {
                    string xml = Encoding.Unicode.GetString(Convert.FromBase64String(licensedText));
                    string accountNumber, serialNo;
                    // EXPIREDATE is set as soon as the signature is valid, so a false return
                    // caused by an account or serial mismatch can still carry a date.
                    EXPIREDATE = GetExpireDate(xml, out accountNumber, out serialNo);
                    if (accountNumber == device.ACCOUNTNO && serialNo == device.SERIALNUMBER)
                    {
                        if (EXPIREDATE != null && EXPIREDATE.Value > DateTime.Today)
                            return true;
                        else
                            return false;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// verify all licensed device
        /// </summary>
        public bool VerifyFlatbedLicense(string userId, out DateTime? EXPIREDATE)
        {
            // Same check as VerifyLicense for device type 1, except that every device must match
            // the license's account and serial; there is no type-based exemption.
            List<DEVICE> devices = _dataaccess.GetDevices(userId, 1);
            EXPIREDATE = null;
            foreach (DEVICE device in devices)
            {
                if (string.IsNullOrEmpty(device.LICENSE))
                    continue;
                int pos = device.LICENSE.IndexOf("\r", StringComparison.OrdinalIgnoreCase);
                byte[] sign = Convert.FromBase64String(device.LICENSE.Substring(0, pos));
                string licenseText = device.LICENSE.Substring(pos + 1);
                if (VerifySignature(licenseText, sign))
                {
                    //signed
                    string xml = Encoding.Unicode.GetString(Convert.FromBase64String(licenseText));
                    string tempAccountNumber, tempSerialNo;
                    DateTime tempExpireDate = GetExpireDate(xml, out tempAccountNumber, out tempSerialNo);

                    if (tempAccountNumber == device.ACCOUNTNO && tempSerialNo == device.SERIALNUMBER)
                    {
                        if (!EXPIREDATE.HasValue)
                        {
                            EXPIREDATE = tempExpireDate;
                        }
                        else if (EXPIREDATE.HasValue && EXPIREDATE.Value < tempExpireDate)
                        {
                            EXPIREDATE = tempExpireDate;
                        }
                    }
                }
            }
            if (EXPIREDATE != null && EXPIREDATE.Value > DateTime.Today)
                return true;
            else
                return false;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Produces 32 lowercase hex characters: each of the 16 MD5 bytes, hashed from the UTF-8
        /// text, is formatted as two digits.
        /// </summary>
        static string GetMd5Hash(MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        /// <summary>
        /// Check whether the current XML configuration file is in device.xml
        /// If not, Update device.xml and get the corresponding SeriaNo.
        /// </summary>
        /// <param name="serialNo">SerialNo of current connected plate</param>
        public bool CheckDeviceXml(string userId, out string serialNo)
        {
            //prepare the data path(local application data /TCS/)
            string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppBaseSettings.TcsTemp);
            // Returned empty on every failure path, so callers can rely on it being non-null.
            serialNo = string.Empty;
            if (!Directory.Exists(dataPath))
            {
                try
                {
                    Directory.CreateDirectory(dataPath);
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                    return false;
                }
            }

            //find the configuration file.
            string deviceXMLPath = dataPath + "\\device.xml";
            string deviceXmLContent = string.Empty;
            string clientSideHash = string.Empty;
            if (File.Exists(deviceXMLPath))            
            {
                // The plate's serial is read only when a device.xml already exists, since the
                // connection relies on that configuration file.
                if (PlateHandler.Connect())
                {
                    serialNo = PlateHandler.GetSerialNumber();
                }

                using (StreamReader steamReader = new StreamReader(deviceXMLPath))
                {
                    deviceXmLContent = steamReader.ReadToEnd();
                    steamReader.Close();
                    steamReader.Dispose();
                }

                // The hash is used only to see whether the local file matches one of the server
                // copies.
                using (MD5 md5Hash = MD5.Create())
                {
                    clientSideHash = GetMd5Hash(md5Hash, Convert.ToString(deviceXmLContent));
                }
            }

            //get the host-stored XMLs.
            var hostStoredXmls = _dataaccess.GetDeviceXMLs(userId);
            // One hash per stored XML, in the same order as hostStoredXmls.
            var hostMd5Hashs = new List<string>();

            foreach (var hostStoredXml in hostStoredXmls)
            {
                using (MD5 md5Hash = MD5.Create())
                {
                    hostMd5Hashs.Add(GetMd5Hash(md5Hash, Convert.ToString(hostStoredXml)));
                }
            }

            //1. if name can not be found in database, find its match in device.xml
            //2. if name is found in database but no file in the computer, try to create file with that name
            if (string.IsNullOrEmpty(serialNo) || hostMd5Hashs.Count(h => h == clientSideHash) == 0)
            {
                //-------------case 2-------------------
                serialNo = string.Empty;
                // Each stored XML is written over device.xml in turn and the plate is tried again;
                // the first one that yields a serial wins. If none does, the file is left holding
                // the last XML tried.
                foreach (string xml in hostStoredXmls)
                {
                    using (StreamWriter sw = new StreamWriter(deviceXMLPath))
                    {
                        sw.Write(xml);
                        sw.Flush();
                        sw.Close();
                        sw.Dispose();
                    }
                    if (PlateHandler.Connect())
                    {
                        serialNo = PlateHandler.GetSerialNumber();
                    }
                    if (!string.IsNullOrEmpty(serialNo)) //if the current device match the specific device.xml, break.
                        break;
                }
                //--------------------------------------
            }
            // True only when a serial was read, either from the existing file or after one of the
            // rewrites; an empty host list with no usable local file returns false.
            return !string.IsNullOrEmpty(serialNo);
        }

        /// <summary>
        /// Returns the data layer's array unchanged; callers get the same XMLs that CheckDeviceXml
        /// writes to disk.
        /// </summary>
        public string[] GetDeviceXMLs(string userId)
        {
            return _dataaccess.GetDeviceXMLs(userId);
        }

        /// <summary>
        /// Get unexpired scanners of the user
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns></returns>
        public List<DeviceDisplayInfo> GetDevices(string userId)
        {
            // Device type 0, the same selection VerifyLicense uses; which devices the data layer
            // returns beyond that is decided there.
            var values = _dataaccess.GetDevices(userId, 0);
            var devices = new List<DeviceDisplayInfo>();
            foreach (var value in values)
            {
                DeviceDisplayInfo device = new DeviceDisplayInfo();
                // DEVICETYPE is nullable; .Value throws InvalidOperationException for a row
                // without a type.
                device.DeviceTypeId = value.DEVICETYPE.Value;
                device.SerialNumber = value.SERIALNUMBER;
                device.ExpireDate = value.EXPIREDATE;
                device.AccountNumber = value.ACCOUNTNO;
                devices.Add(device);
            }
            return devices;
        }

        /// <summary>
        /// Get the device based on SERIALNUMBER and the login user
        /// </summary>
        /// <param name="SERIALNUMBER">SERIALNUMBER</param>
        /// <param name="userId">user id</param>
        /// <returns></returns>
        private DeviceDisplayInfo GetDevice(string SERIALNUMBER, string userId)
        {
            var value = _dataaccess.GetDevice(SERIALNUMBER, userId);
            DeviceDisplayInfo device = null;
            if (value != null)
            {
                device = new DeviceDisplayInfo();
                device.DeviceTypeId = value.DEVICETYPE.Value;
                device.SerialNumber = value.SERIALNUMBER;
                device.ExpireDate = value.EXPIREDATE;
                device.AccountNumber = value.ACCOUNTNO;
                device.DeviceXML = value.DEVICEXML;
            }
            return device;
        }

        /// <summary>
        /// Check account available
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns></returns>
        public bool CheckAccountAvailable(string userId)
        {
            // Only a locally Disabled account is rechecked with the server, and only with internet
            // access; any other status is taken from the local row as it is.
            ACCOUNT account = _dataaccess.GetUserAccount(userId);
            if (account != null)
            {
                // Checks connectivity through NetworkingHelper rather than the injected network
                // checker used by the timer methods.
                if (account.STATUSCODE == (int)AccountStatus.Disabled && NetworkingHelper.IsInternetConnected)
                {
                    TCSRegistrationServiceController registerService = new TCSRegistrationServiceController();
                    SvcExecutionErrorType connectionResult;
                    var result = registerService.GetAccountInfo(account.ACCOUNTNO, account.SERVICEPASSWORD, out connectionResult);
                    if (connectionResult == SvcExecutionErrorType.Succeeded && result != null)
                    {
                        // The in-memory status changes only if the database write succeeded, so
                        // the return value always matches the stored status.
                        if (_dataaccess.UpdateAccountStatus(result))
                            account.STATUSCODE = result.StatusCode;
                    }
                }
                //check account again.
                return account.STATUSCODE == (int)AccountStatus.Enabled;
            }

            return false;
        }

        /// <summary>
        /// Looks only at the local database; no server call is made.
        /// </summary>
        public bool CheckAccountExist(string accountNumber)
        {
            ACCOUNT account = _dataaccess.GetAccount(accountNumber);            
            return account != null;
        }

        private DateTime GetExpireDate(string xml, out string accountNumber, out string SERIALNUMBER)
        {
            // The payload root must have ExpireDate, AccountNumber and SerialNumber children; a
            // missing one gives a null element and .Value then throws NullReferenceException.
            XDocument xDoc = XDocument.Parse(xml);
            string expireDate = xDoc.Root.Element("ExpireDate").Value;
            accountNumber = xDoc.Root.Element("AccountNumber").Value;
            SERIALNUMBER = xDoc.Root.Element("SerialNumber").Value;
            // DateTime.Parse uses the current culture, so the date text must be in a form that
            // culture accepts.
            return DateTime.Parse(expireDate);
        }

        private bool VerifySignature(string base64Text, byte[] SignedHashValue)
        {
            // Loads only the public parameters, which is enough to verify signatures but not to
            // create them.
            DSACryptoServiceProvider dsa = new DSACryptoServiceProvider();
            dsa.FromXmlString(@"<DSAKeyValue><P>vcJfUGxw7wnZtm449oZn5Pa+4oYnQDnpj2T+o8zHVEnON5WOVNdRLpGatqP2wbycs4QxwDjrzUU3ki37MERUcb0P1nHxao7+kwxxLdGGyZq85WhAxpL35B4kvz/hAIee5k7H9XcaJ/D0fnkTkkfbhZo9mnG/5Y74bFFkPb3238c=</P><Q>3itAD0wYTFzrBmOlfAyejV/fjxk=</Q><G>Wg+e45W5RKiwaCskAhUwZ2V9aF36TKc4NXcVaY197ZTaf3HcTBwwF9eFqZaBX3c/7bXV5Nb6KcqCXiUHurEfrEuN1eMRJbtCkdrbchBS0zlffyCwFWwf4VpPG3o77mZ2gOjcbVawQ3SUuMDFN27rvPucZ5QMR+WH00H/avxfpB8=</G><Y>KHsNC06/snf12W8TzGw30zOE3Mo8/CA1wNOzZSHcNNgnN5+qrs+1/RWPSoz4FQXCMLNf5wH1lr6p7AvixbruSA/fUPnWalLlfFnuMN/WnCfYNYjdRHnYfQp6ODc6ocTCAOrZht8HcaFqc92wjRdu5VMUjGYnz5FoP8p7IroXLeU=</Y><J>2qe0Y1LXuozkrDVx7mrXxvph+Tcka34+5NmJWp9u/YTpWq+QsOJ1Hpi3JEHnMTTBhYd8H5xuBW4zx6EZ+dgQ+xpIIKVOXONx/W/k9gowYtOyaqfz2NvYU+LAiGFvOfIopLFC4naT5l/OOMS2</J><Seed>6pm88rIvovHm7/P4Vhn7APr1MdQ=</Seed><PgenCounter>BVI=</PgenCounter></DSAKeyValue>");
            byte[] text = Encoding.Unicode.GetBytes(base64Text);
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            // The SHA-1 hash is taken over the UTF-16 bytes of the Base64 text, not over the
            // decoded payload; the signer must hash the same bytes.
            byte[] hashResult = sha1.ComputeHash(text);

            DSASignatureFormatter dsaFormatter = new DSASignatureFormatter(dsa);
            dsaFormatter.SetHashAlgorithm("SHA1");

            //Verify SignedHash
            DSASignatureDeformatter deformatter = new DSASignatureDeformatter(dsa);
            // Returns false rather than throwing when the signature does not match the hash.
            var result = deformatter.VerifySignature(hashResult, SignedHashValue);
            return result;
        }

        public void GetAdminUserNamePassword(string accountNumber, out string userName, out string password)
        {
            USER adminUser = _dataaccess.GetAdminUser(accountNumber);
            // Both outputs are null when the account has no admin user, which callers can test
            // for.
            userName = null;
            password = null;
            if (adminUser != null)
            {
                userName = adminUser.USERNAME;
                password = adminUser.PASSWORD;
            }
        }

        public bool IsPointingToTest()
        {
            // Passes through the registration controller's answer about which service endpoint it
            // uses.
            return TCSRegistrationServiceController.IsPointingToTest();
        }
        #endregion

    }

    /// <summary>
    /// Appends plain-text lines to a file in the local application data folder, separate from the
    /// async logger used elsewhere.
    /// </summary>
    public static class Log
    {
        const string logFilePath = "TCSLog";
        /// <summary>
        /// Write message into the log file
        /// </summary>
        /// <param name="msg"></param>
        public static void WriteLog(string msg)
        {
            string logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), logFilePath);
            // Directory creation sits outside the try, so a failure here reaches the caller
            // without first being logged.
            if (!Directory.Exists(logFile))
            {
                Directory.CreateDirectory(logFile);
            }
            logFile += "\\MELRORELClientLog.txt";
            try
            {
                using (StreamWriter sw = new StreamWriter(logFile, true))
                {
                    // Each line starts with a sortable 24-hour timestamp, then three spaces and
                    // the message; the true flag appends instead of overwriting.
                    sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "   " + msg);
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                // The error is logged and then thrown again, so callers still see write failures.
                throw ex;
            }
        }
    }
}
