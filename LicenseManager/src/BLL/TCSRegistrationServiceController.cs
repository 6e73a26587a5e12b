/*
 * Calls a secured WCF registration service and mirrors some of its answers into the local
 * database. Each instance method opens a channel through GetTCSRegistrationService and makes one
 * or two remote calls. It then closes the channel in a finally block, or aborts it if closing
 * throws. RegisterAccount and UpdateRegistrationInfo then feed the returned account through the
 * shared LicenseController in a fixed order: account, device wipe, device re-add, admin user. The
 * first false in that chain stops it. Connection problems come back through the out error type,
 * other failures as null, false or Guid.Empty, and exceptions from the remote calls are logged and
 * swallowed. UserDTO is a plain property bag, and IsPointingToTest only inspects the client
 * endpoint configuration.
 */
using System;
using System.Linq;
using welvario.logger;
using TCSServices.Controllers;
using TCSServices.DataContracts;
using ElveVan;
using LicenseManager.DAL;
using Data;
using LicenseManager.Interfaces;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Configuration;

namespace LicenseManager.BLL
{
    public class TCSRegistrationServiceController : TCSServiceSecureController<IRegistrationService>
    {
        /// <summary>
        /// One data-access instance per controller, shared by RegisterAccount and
        /// UpdateRegistrationInfo for all their local database writes.
        /// </summary>
        private readonly DAL.LicenseController _dataaccess = new DAL.LicenseController();
        /// <summary>
        /// Hands the base the service file name and the logged-in user's account number, or an
        /// empty string when no user is set, so the controller can be built before anyone logs in.
        /// </summary>
        public TCSRegistrationServiceController()
            : base("RegistrationService.svc", Globals.User == null ? string.Empty : Globals.User.AccountNumber)
        {
            // Runs once per controller instance, after the base constructor, using the
            // AccountNumber the base exposes.
            CommonServiceController.RegisterRPC(AccountNumber);
        }

        /// <summary>
        /// Registers the account remotely, then rewrites the local account, devices and admin user
        /// from the server's reply. Returns the admin UserId from that reply only when every step
        /// succeeds, otherwise Guid.Empty; errorType reports only how the channel setup went.
        /// </summary>
        public Guid RegisterAccount(AccountDTO accountInfo, String activeLanguage, out SvcExecutionErrorType errorType)
        {
            // The mapping runs outside the try block, so accountInfo and accountInfo.AdminUser
            // must be non-null; a NullReferenceException here reaches the caller instead of being
            // logged.
            var customerAccountInfo = new CustomerAccountInfo();
            // Account number, service password and admin credentials are set both as flat fields
            // here and again inside the nested AdminUser below; both copies come from the same DTO
            // values.
            customerAccountInfo.AccountNumber = accountInfo.AccountNo;
            customerAccountInfo.ServicePassword = accountInfo.ServicePassword;
            customerAccountInfo.AdminUserName = accountInfo.AdminUser.UserName;
            customerAccountInfo.AdminUserPassword = accountInfo.AdminUser.Password;
            customerAccountInfo.AdminUserEmail = accountInfo.AdminUser.EmailAddress1;
            customerAccountInfo.AccessType = accountInfo.AdminUser.AccessType;
            customerAccountInfo.AdminUser = new UserInfo();
            // A fresh id is generated on the client, but the value finally returned is read from
            // the object the server sends back, not from this one.
            customerAccountInfo.AdminUser.UserId = Guid.NewGuid();
            customerAccountInfo.AdminUser.AccessType = accountInfo.AdminUser.AccessType;
            customerAccountInfo.AdminUser.AccountNumber = accountInfo.AccountNo;
            customerAccountInfo.AdminUser.Cell = accountInfo.AdminUser.Cell;
            customerAccountInfo.AdminUser.City = accountInfo.AdminUser.City;
            customerAccountInfo.AdminUser.Clinic = accountInfo.AdminUser.Clinic;
            customerAccountInfo.AdminUser.Country = accountInfo.AdminUser.Country;
            customerAccountInfo.AdminUser.CreatedDate = accountInfo.AdminUser.CreatedDate;
            customerAccountInfo.AdminUser.DeletionCode = accountInfo.AdminUser.DeletionCode;
            customerAccountInfo.AdminUser.EmailAddress1 = accountInfo.AdminUser.EmailAddress1;
            customerAccountInfo.AdminUser.EmailAddress2 = accountInfo.AdminUser.EmailAddress2;
            customerAccountInfo.AdminUser.Fax = accountInfo.AdminUser.Fax;
            customerAccountInfo.AdminUser.FirstName = accountInfo.AdminUser.FirstName;
            customerAccountInfo.AdminUser.Gender = accountInfo.AdminUser.Gender;
            customerAccountInfo.AdminUser.LastName = accountInfo.AdminUser.LastName;
            customerAccountInfo.AdminUser.Line1 = accountInfo.AdminUser.Line1;
            customerAccountInfo.AdminUser.Line2 = accountInfo.AdminUser.Line2;
            customerAccountInfo.AdminUser.Line3 = accountInfo.AdminUser.Line3;
            customerAccountInfo.AdminUser.Password = accountInfo.AdminUser.Password;
            customerAccountInfo.AdminUser.Phone1 = accountInfo.AdminUser.Phone1;
            customerAccountInfo.AdminUser.Phone2 = accountInfo.AdminUser.Phone2;
            customerAccountInfo.AdminUser.PostalCode = accountInfo.AdminUser.PostalCode;
            customerAccountInfo.AdminUser.Profession = accountInfo.AdminUser.Profession;
            customerAccountInfo.AdminUser.Salutation = accountInfo.AdminUser.Salutation;
            customerAccountInfo.AdminUser.StateOrProvince = accountInfo.AdminUser.StateOrProvince;
            customerAccountInfo.AdminUser.UserName = accountInfo.AdminUser.UserName;

            IRegistrationService registrationService = null;
            // Keeps the out parameter definitely assigned; the call below overwrites it with the
            // real connection result.
            errorType = SvcExecutionErrorType.Succeeded;
            bool addSuccess = true;

            // The service is authenticated with the account number and the service password taken
            // from the DTO.
            registrationService = GetTCSRegistrationService(customerAccountInfo.AccountNumber, customerAccountInfo.ServicePassword, out errorType);
            // Returning before the try block means the finally cleanup never runs against a null
            // channel on this path.
            if (registrationService == null)
            {
                return Guid.Empty;
            }

            try
            {
                // The server's reply replaces the local object, so every database step below works
                // on server data, including its device list and admin user.
                customerAccountInfo = registrationService.Register(customerAccountInfo);
                if (customerAccountInfo == null)
                {
                    addSuccess = false;
                }


                if (addSuccess)
                {
                    // Each step runs only while the previous one returned true. For example, if
                    // UpdateAccount returns false, no device or admin-user writes happen and the
                    // method returns Guid.Empty.
                    addSuccess = _dataaccess.UpdateAccount(customerAccountInfo);
                }

                if (addSuccess)
                {
                    // Devices are deleted before they are re-added, so the local list ends up
                    // matching the server's list rather than being merged with it.
                    addSuccess = _dataaccess.DeleteAllDevices(customerAccountInfo.AccountNumber);
                }

                if (addSuccess)
                {
                    addSuccess = _dataaccess.AddDevices(customerAccountInfo.Devices, customerAccountInfo.AccountNumber);
                }

                if (addSuccess)
                {
                    addSuccess = _dataaccess.UpdateAdminUser(customerAccountInfo, activeLanguage);
                }

                if (addSuccess)
                {
                    return customerAccountInfo.AdminUser.UserId;
                }
                else
                {
                    return Guid.Empty;
                }
            }
            catch (Exception ex)
            {
                // The exception is written to both loggers and then converted into Guid.Empty, so
                // callers see no exception from the remote call or the database steps.
                LoggerAsync.Current.LogError(ex);
                Log.WriteLog(ex.Message);
                return Guid.Empty;
            }
            finally
            {
                // Close can throw, for instance on a faulted channel; the catch below decides
                // whether to call Abort instead.
                try
                {
                    ((ICommunicationObject)registrationService).Close();
                }
                catch
                {
                    // Abort is called only when the channel's state is anything other than
                    // Faulted.
                    if (((ICommunicationObject)registrationService).State != System.ServiceModel.CommunicationState.Faulted)
                    {
                        ((ICommunicationObject)registrationService).Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Re-fetches an existing account with admin credentials and rewrites the local copy the
        /// same way RegisterAccount does. Returns a partial UserDTO on success, or null on any
        /// failure.
        /// </summary>
        public UserDTO UpdateRegistrationInfo(string accountNumber, string adminUserName, string adminUserPassword, String activeLanguage, out SvcExecutionErrorType connectionResult)
        {
            var customerAccountInfo = new CustomerAccountInfo();
            customerAccountInfo.AccountNumber = accountNumber;
            customerAccountInfo.AdminUserName = adminUserName;
            customerAccountInfo.AdminUserPassword = adminUserPassword;

            IRegistrationService registrationService = null;
            connectionResult = SvcExecutionErrorType.Succeeded;
            bool addSuccess = true;

            // The login name joins account number and admin user name with a newline. For example,
            // account "A100" and user "admin" become "A100\nadmin", with the admin password as the
            // password.
            registrationService = GetTCSRegistrationService(accountNumber + "\n" + adminUserName, adminUserPassword, out connectionResult);
            if (registrationService == null)
            {
                return null;
            }

            try
            {
                // Only account number and admin name and password are filled in the request; the
                // server returns the full account including devices and admin user.
                customerAccountInfo = registrationService.GetAccountInfo(customerAccountInfo);
                if (customerAccountInfo == null)
                {
                    addSuccess = false;
                }


                if (addSuccess)
                {
                    addSuccess = _dataaccess.UpdateAccount(customerAccountInfo);
                }

                if (addSuccess)
                {
                    addSuccess = _dataaccess.DeleteAllDevices(customerAccountInfo.AccountNumber);
                }

                if (addSuccess)
                {
                    addSuccess = _dataaccess.AddDevices(customerAccountInfo.Devices, customerAccountInfo.AccountNumber);
                }

                if (addSuccess)
                {
                    addSuccess = _dataaccess.UpdateAdminUser(customerAccountInfo, activeLanguage);
                }

                if (addSuccess)
                {
                    // Only UserId, FirstName, LastName and EmailAddress1 are filled; every other
                    // UserDTO property keeps its default value.
                    return new UserDTO
                    {
                        UserId = customerAccountInfo.AdminUser.UserId,
                        FirstName = customerAccountInfo.AdminUser.FirstName,
                        LastName = customerAccountInfo.AdminUser.LastName,
                        EmailAddress1 = customerAccountInfo.AdminUser.EmailAddress1
                    };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                // Unlike RegisterAccount, the text log entry is prefixed so it can be told apart
                // from registration failures.
                Log.WriteLog("Update Registration Info " + ex.Message);
                return null;
            }
            finally
            {
                try
                {
                    ((ICommunicationObject)registrationService).Close();
                }
                catch
                {
                    if (((ICommunicationObject)registrationService).State != System.ServiceModel.CommunicationState.Faulted)
                    {
                        ((ICommunicationObject)registrationService).Abort();
                    }
                }
            }

        }

        /// <summary>
        /// Read-only lookup authenticated with the account number and service password; the
        /// server's object is returned as-is with no local database writes.
        /// </summary>
        public CustomerAccountInfo GetAccountInfo(String accountNumber, String password, out SvcExecutionErrorType connectionResult)
        {
            IRegistrationService registrationService = null;
            connectionResult = SvcExecutionErrorType.Succeeded;

            registrationService = GetTCSRegistrationService(accountNumber, password, out connectionResult);
            // This method and the ones after it decide on the returned error type rather than on a
            // null channel as the two methods above do.
            if (connectionResult != SvcExecutionErrorType.Succeeded)
            {
                return null;
            }

            try
            {
                var customerAccountInfo = new CustomerAccountInfo();
                customerAccountInfo.AccountNumber = accountNumber;
                customerAccountInfo.ServicePassword = password;
                return registrationService.GetAccountInfo(customerAccountInfo);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
            finally
            {
                try
                {
                    ((ICommunicationObject)registrationService).Close();
                }
                catch
                {
                    if (((ICommunicationObject)registrationService).State != System.ServiceModel.CommunicationState.Faulted)
                    {
                        ((ICommunicationObject)registrationService).Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Sends the new admin name and password together with the old ones, authenticating with
        /// the service password. Returns the server's bool, but false also covers connection
        /// failure and exceptions, which only connectionResult and the log can tell apart.
        /// </summary>
        public bool ChangeUserNamePassword(String accountNumber, String adminUserName, String adminUserPassword, String oldUserName, String oldPassword, String servicePassword, out SvcExecutionErrorType connectionResult)
        {
            IRegistrationService registrationService = null;
            connectionResult = SvcExecutionErrorType.Succeeded;

            registrationService = GetTCSRegistrationService(accountNumber, servicePassword, out connectionResult);
            if (connectionResult != SvcExecutionErrorType.Succeeded)
            {
                return false;
            }

            try
            {
                var result = registrationService.ChangeAdminUserPassword(accountNumber, adminUserName, adminUserPassword, oldUserName, oldPassword);
                return result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
            finally
            {
                try
                {
                    ((ICommunicationObject)registrationService).Close();
                }
                catch
                {
                    if (((ICommunicationObject)registrationService).State != System.ServiceModel.CommunicationState.Faulted)
                    {
                        ((ICommunicationObject)registrationService).Abort();
                    }
                }
            }
        }

        /// <summary>
        /// No initial assignment of connectionResult is needed because GetTCSRegistrationService
        /// always assigns its out parameter before this method reads it.
        /// </summary>
        public bool ChangeUserCredential(string accountNumber, string servicePassword, string userName, string password, string emailAddress, out SvcExecutionErrorType connectionResult)
        {
            IRegistrationService registrationService = null;

            registrationService = GetTCSRegistrationService(accountNumber, servicePassword, out connectionResult);
            if (connectionResult != SvcExecutionErrorType.Succeeded)
            {
                return false;
            }

            try
            {
                // The user name, password and email passed in are sent as the changed values for
                // the account.
                var result = registrationService.UpdateTCSServerAccountUserCredential(accountNumber, userName, password, emailAddress);
                return result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
            finally
            {
                try
                {
                    ((ICommunicationObject)registrationService).Close();
                }
                catch
                {
                    if (((ICommunicationObject)registrationService).State != System.ServiceModel.CommunicationState.Faulted)
                    {
                        ((ICommunicationObject)registrationService).Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Get Account Info and Update Orders
        /// </summary>
        public CustomerAccountInfo GetAccountInfoAndUpdateOrders(String accountNumber, String password, OrderInfo[] checkingOrders, out OrderInfo[] updatedOrders, out SvcExecutionErrorType connectionResult)
        {
            IRegistrationService registrationService = null;
            connectionResult = SvcExecutionErrorType.Succeeded;
            // Set first so the out parameter holds null on the early return when the connection
            // fails.
            updatedOrders = null;

            registrationService = GetTCSRegistrationService(accountNumber, password, out connectionResult);
            if (connectionResult != SvcExecutionErrorType.Succeeded)
            {
                return null;
            }

            try
            {
                var customerAccountInfo = new CustomerAccountInfo();
                customerAccountInfo.AccountNumber = accountNumber;
                customerAccountInfo.ServicePassword = password;
                // Both calls share one channel. Orders are fetched first, so if GetAccountInfo
                // then throws, updatedOrders keeps the server's order array while the method
                // returns null.
                updatedOrders = registrationService.GetUpdatedOrders(checkingOrders);
                return registrationService.GetAccountInfo(customerAccountInfo);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
            finally
            {
                try
                {
                    ((ICommunicationObject)registrationService).Close();
                }
                catch
                {
                    if (((ICommunicationObject)registrationService).State != System.ServiceModel.CommunicationState.Faulted)
                    {
                        ((ICommunicationObject)registrationService).Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Get Updated Orders
        /// </summary>
        public OrderInfo[] GetUpdatedOrders(String accountNumber, string servicePassword, OrderInfo[] checkingOrders, out SvcExecutionErrorType connectionResult)
        {
            // Sends the caller's orders and returns the server's updated array unchanged, or null
            // on connection failure or exception.
            connectionResult = SvcExecutionErrorType.Succeeded;
            IRegistrationService registrationService = GetTCSRegistrationService(accountNumber, servicePassword, out connectionResult);
            if (connectionResult != SvcExecutionErrorType.Succeeded)
            {
                return null;
            }

            try
            {
                return registrationService.GetUpdatedOrders(checkingOrders);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
            finally
            {
                try
                {
                    ((ICommunicationObject)registrationService).Close();
                }
                catch
                {
                    if (((ICommunicationObject)registrationService).State != System.ServiceModel.CommunicationState.Faulted)
                    {
                        ((ICommunicationObject)registrationService).Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Fetches scan review comments for the account, optionally limited by the last date the
        /// caller already has. Null means connection failure or an exception.
        /// </summary>
        public ScanReviewCommentInfo[] GetScanReviewComments(string accountNumber, string servicePassword, DateTime? theLastDate, out SvcExecutionErrorType connectionResult)
        {
            connectionResult = SvcExecutionErrorType.Succeeded;
            IRegistrationService registrationService = GetTCSRegistrationService(accountNumber, servicePassword, out connectionResult);
            if (connectionResult != SvcExecutionErrorType.Succeeded)
            {
                return null;
            }

            try
            {
                // A null date is sent unchanged, leaving the range to the server.
                if (theLastDate != null)
                {
                    // ConvertTimeToUtc treats Local and Unspecified kinds as local time and leaves
                    // Utc values unchanged. For example, 14:00 local at UTC+2 is sent as 12:00
                    // UTC.
                    theLastDate = TimeZoneInfo.ConvertTimeToUtc(theLastDate.Value);
                }
                return registrationService.GetScanReviewComments(accountNumber, theLastDate);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
            finally
            {
                try
                {
                    ((ICommunicationObject)registrationService).Close();
                }
                catch
                {
                    if (((ICommunicationObject)registrationService).State != System.ServiceModel.CommunicationState.Faulted)
                    {
                        ((ICommunicationObject)registrationService).Abort();
                    }
                }
            }
        }
        /// <summary>
        /// Forwards the email request object to the service and returns its bool; false also covers
        /// connection failure and exceptions.
        /// </summary>
        public bool SubmitEmailRequest(string accountNumber, string password, EmailRequestInfo emailRequestInfo, out SvcExecutionErrorType connectionResult)
        {
            IRegistrationService registrationService = null;
            connectionResult = SvcExecutionErrorType.Succeeded;

            registrationService = GetTCSRegistrationService(accountNumber, password, out connectionResult);
            if (connectionResult != SvcExecutionErrorType.Succeeded)
            {
                return false;
            }

            try
            {
                return registrationService.SubmitEmailRequest(emailRequestInfo);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
            finally
            {
                try
                {
                    ((ICommunicationObject)registrationService).Close();
                }
                catch
                {
                    if (((ICommunicationObject)registrationService).State != System.ServiceModel.CommunicationState.Faulted)
                    {
                        ((ICommunicationObject)registrationService).Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it needs no channel or instance. Returns true as soon as any configured
        /// client endpoint URI contains "test" or "stage" in any letter case.
        /// </summary>
        public static bool IsPointingToTest()
        {
            // The system.serviceModel/client section must exist in the application configuration;
            // GetSection returns null when it is absent.
            ClientSection clientSection = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            bool result = false;
            foreach (ChannelEndpointElement endpoint in clientSection.Endpoints)
            {
                // The match is a plain substring check over the whole URI, including host and
                // path. A path containing "latest" matches "test", while "staging" does not
                // contain "stage" and does not match.
                if (endpoint.Address.AbsoluteUri.ToLower().Contains("test") || endpoint.Address.AbsoluteUri.ToLower().Contains("stage"))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
        /// <summary>
        /// Every instance method above goes through this single point to obtain its channel from
        /// the base class's GetService, passing the name and password straight through.
        /// </summary>
        private IRegistrationService GetTCSRegistrationService(string userName, string password, out SvcExecutionErrorType connectionResult)
        {
            return GetService(userName, password, out connectionResult);
        }
    }
    /// <summary>
    /// Plain data holder; within this file only UpdateRegistrationInfo creates one, and it fills
    /// just four of these properties.
    /// </summary>
    public class UserDTO
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string Profession { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string Country { get; set; }
        public string StateOrProvince { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Cell { get; set; }
        public string Fax { get; set; }
        public string EmailAddress1 { get; set; }
        public string EmailAddress2 { get; set; }
        public string AccountNumber { get; set; }
        public string AccessType { get; set; }
        public short? DeletionCode { get; set; }
        public string Clinic { get; set; }
        public DateTime? TDate { get; set; }
    }
}
