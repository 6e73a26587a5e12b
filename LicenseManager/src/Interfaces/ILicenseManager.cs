using System;
using System.Collections.Generic;
using System.Linq;
using LicenseManager.BLL;
using Model;
using TCSServices.DataContracts;
using ElveVan;

namespace LicenseManager.Interfaces
{
    /// <summary>
    /// Interface of TCS LicenseManager
    /// </summary>
    public interface ILicenseManager
    {
        /// <summary>
        /// Visit license server to see whether the license is expired.
        /// </summary>
        /// <param name="userId">user id in TCS database.</param>
        /// <param name="EXPIREDATE">the license expire date.</param>
        /// <returns>whether license file is expired.</returns>
        bool VerifyLicense(string userId, out DateTime? EXPIREDATE);

        /// <summary>
        /// Visit license server to see whether the Gaitscan license is expired
        /// </summary>
        bool VerifyGaitscanLicense(string userId, string SERIALNUMBER, out DateTime? EXPIREDATE);


        /// <summary>
        /// Checks the flatbed license for the user and returns its expiry date through the out
        /// parameter, the same way as the other Verify methods.
        /// </summary>
        bool VerifyFlatbedLicense(string userId, out DateTime? EXPIREDATE);


        /// <summary>
        /// Find out the authorized device names. (including default system device names and user specified new device names)
        /// Only Master account can execute this method.
        /// </summary>
        /// <param name="userId">the user name of the current master account.</param>
        /// <returns>the array of device xml files include whose information about thermal cameras.</returns>
        string[] GetDeviceXMLs(string userId);

        /// <summary>
        /// Get Device information from the server
        /// </summary>
        /// <param name="userId">Operator in the station</param>
        /// <returns>Device info list</returns>
        List<DeviceDisplayInfo> GetDevices(string userId);

        /// <summary>
        /// Check whether the device is legal based on locked serial no.
        /// </summary>
        /// <param name="userId">the user name of the current operator.</param>
        /// <param name="serialNo">the serial no of the device.</param>
        bool CheckDeviceXml(string userId, out string serialNo);

        /// <summary>
        /// Update license from the TCCC server, this only available for master account
        /// </summary>
        /// <param name="userId">Operator in the station.</param>
        /// <returns>Update license successfully.</returns>
        bool UpdateLicense(string userId, out SvcExecutionErrorType connectionResult);

        /// <summary>
        /// Register a new account in the server
        /// </summary>
        /// <param name="accountInfo">Account information including the admin user</param>
        /// <param name="activeLanguage">current Language in the station</param>
        /// <param name="connectionResult">connectionResult return by this method</param>
        Guid RegisterAccount(AccountDTO accountInfo, string activeLanguage, out SvcExecutionErrorType connectionResult);


        /// <summary>
        /// Update registration info in case a user forget name/password
        /// </summary>
        /// <param name="accountNumber">Account number</param>
        /// <param name="adminUserName">Admin user name</param>
        /// <param name="adminUserPassword">Admin password</param>
        /// <param name="activeLanguage">current Language in the station</param>
        /// <param name="connectionResult">connectionResult return by this method</param>
        UserDTO UpdateRegistrationInfo(string accountNumber, string adminUserName, string adminUserPassword, string activeLanguage, out SvcExecutionErrorType connectionResult);

        /// <summary>
        /// Check whether the account exist or not
        /// we should not do license update before we know we can login the server.
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>whether the account exist</returns>
        bool CheckAccountAvailable(string userId);

        /// <summary>
        /// Check whether the account exist or not.
        /// </summary>
        /// <param name="accountNumber">account number</param>
        /// <returns>True when account exist</returns>
        bool CheckAccountExist(string accountNumber);

        /// <summary>
        /// Change user name in case a user forget name.
        /// </summary>
        /// <param name="connectionResult">connectionResult return by this method</param>
        bool ChangeUserName(string userId, string newUserName, out SvcExecutionErrorType connectionResult);

        /// <summary>
        /// Change password in case a user forget name.
        /// </summary>
        /// <param name="connectionResult">connectionResult return by this method</param>
        bool ChangePassword(string userId, string newPassword, out SvcExecutionErrorType connectionResult);

        /// <summary>
        /// Changes the server account user's name, password and email for an account. errorType
        /// reports the connection outcome separately from the returned success flag.
        /// </summary>
        bool ChangeUserCredential(string accountNumber, string userName, string password, string emailAddress, out SvcExecutionErrorType errorType);

        /// <summary>
        /// Returns the admin credentials stored for the account through the two out parameters.
        /// </summary>
        void GetAdminUserNamePassword(string accountNumber, out string userName, out string password);
        /// <summary>
        /// Submit password forgot email request
        /// </summary>
        bool SubmitPasswordForgotEmailRequest(string verbstring, bool isEmail, int reasonId, out string message, out string userName, out SvcExecutionErrorType errorType);

        /// <summary>
        /// True when a configured service endpoint points at a test or staging server rather than
        /// production.
        /// </summary>
        bool IsPointingToTest();

        /// <summary>
        /// Start Order Status Check
        /// </summary>
        void StartOrderStatusCheck();

        /// <summary>
        /// Refreshes locally held data from the server. The meaning of the returned count is set by
        /// the implementation.
        /// </summary>
        int UpdateServerData();
    }
}
