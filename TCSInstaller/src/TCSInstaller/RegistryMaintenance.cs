using System;
using Microsoft.Win32;

namespace TCSInstaller
{
    public class RegistryMaintenance
    {
        public const string REGISTRY_PATH = "SOFTWARE\\TCS";

        public static string ReadCurrentUserRegistryKey(string path, string KeyName)
        {
            //Reads a CurrentUser subkey value out of the registry
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(path);
            // A missing subkey gives an empty string rather than null, but a missing value gives
            // null from GetValue, and a non-string value makes the cast throw, which is also
            // turned into an empty string.
            if (rk == null) return string.Empty;
            try
            { return (string)rk.GetValue(KeyName.ToUpper()); }
            catch
            { return string.Empty; }
        }

        public static bool WriteCurrentUserRegistryKey(string path, string KeyName, object Value)
        {
            //Saves a CurrentUser subkey value to the registry.
            try
            {
                // CreateSubKey opens or creates the whole path, so a write never fails just
                // because the subkey is new.
                Registry.CurrentUser.CreateSubKey(path).SetValue(KeyName.ToUpper(), Value);
                return true;
            }
            catch
            { return false; }
        }

        public static bool DeleteCurrentUserRegistryKey(string path, string KeyName)
        {
            //Deletes a CurrentUser subkey value from the registry.
            try
            {
                // The name is not upper-cased here, unlike on write; DeleteValue throws when the
                // value is absent, so a missing value returns false.
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(path);
                if (rk != null)
                    rk.DeleteValue(KeyName);
                return true;
            }
            catch
            { return false; }
        }

        public static object ReadLocalMachineRegistryKey(string path, string KeyName)
        {
            //Reads a LocalMachine subkey value out of the registry
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(path, false);
            if (rk == null) return null;
            try
            { return rk.GetValue(KeyName.ToUpper()); }
            catch
            { return null; }
        }

        public static bool WriteLocalMachineRegistryKey(string path, string KeyName, object Value)
        {
            //Saves a LocalMachine subkey value to the registry.
            try
            {
                // Writing under LocalMachine needs elevated rights; without them the call throws
                // and false is returned.
                Registry.LocalMachine.CreateSubKey(path).SetValue(KeyName.ToUpper(), Value);
                return true;
            }
            catch
            { return false; }
        }

        public static bool DeleteLocalMachineRegistryKey(string path, string KeyName)
        {
            //Deletes a LocalMachine subkey value from the registry.
            try
            {
                RegistryKey rk = Registry.LocalMachine.CreateSubKey(path);
                if (rk != null)
                    rk.DeleteValue(KeyName);
                return true;
            }
            catch
            { return false; }
        }
    }
}
