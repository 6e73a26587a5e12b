/*
 * Holds one account's number, name, service password, optional registration date, optional status
 * code and admin user.
 */
using System;

namespace LicenseManager.BLL
{
    public class AccountDTO
    {
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public string ServicePassword { get; set; }
        public DateTime? RegistrationDate { get; set; }
        public short? StatusCode { get; set; }
        public UserDTO AdminUser { get; set; }
    }
}
