using System;
using System.IO;
using TCSAppBase;
using Xunit;

namespace Enterprise.Tests
{
    public class AppBaseSettingsTests
    {
        [Fact]
        public void SavedSettingsAreReadBackFromTheEncryptedIniOnAMachineWithoutTcsTemp()
        {
            // The path is static, so it is restored in finally for other tests.
            string kept = AppBaseSettings.AppLocalTempPath;
            // A new parent folder, so TcsTemp does not exist yet and saving has to create it.
            AppBaseSettings.AppLocalTempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), AppBaseSettings.TcsTemp);
            try
            {
                AppBaseSettings.ServerName = "dbhost";
                AppBaseSettings.UserName = "admin";
                // XML-special characters and both quote kinds must survive the round trip.
                AppBaseSettings.Password = "a<b&'c\"";
                // An empty result means the save reported no error.
                Assert.Equal("", AppBaseSettings.SaveAppSettings());

                AppBaseSettings.ServerName = AppBaseSettings.UserName = AppBaseSettings.Password = null;
                AppBaseSettings.LoadAppSettings();

                Assert.Equal("dbhost", AppBaseSettings.ServerName);
                Assert.Equal("admin", AppBaseSettings.UserName);
                Assert.Equal("a<b&'c\"", AppBaseSettings.Password);
                // The user name must not appear as plain text in the ini file.
                Assert.DoesNotContain("admin", File.ReadAllText(Path.Combine(AppBaseSettings.AppLocalTempPath, AppBaseSettings.TCS_APP_SETTING_INI)));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(AppBaseSettings.AppLocalTempPath), true);
                AppBaseSettings.AppLocalTempPath = kept;
            }
        }
    }
}
