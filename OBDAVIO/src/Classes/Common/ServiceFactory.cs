/*
 * Keeps one shared license manager, created on first request with the given account number. Later
 * calls return that same instance whatever account they pass, unless CreateLicenceManager replaces
 * it.
 */
using LicenseManager.BLL;
using LicenseManager.Interfaces;
using Model;
using TCSServices.Infrastructure;

namespace OBDAVIO.Classes.Common
{
    public static class ServiceFactory
    {
        static ILicenseManager _licenseManager;
        public static ILicenseManager GetLicenseManager(string accountNumber)
        {
            if (_licenseManager == null) CreateLicenceManager(accountNumber);
            return _licenseManager;
        }

        public static void CreateLicenceManager(string accountNumber)
        {
            _licenseManager = new LicenseController(new NetworkChecker(), accountNumber);
        }
    }
}
