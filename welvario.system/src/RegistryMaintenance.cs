using Microsoft.VisualBasic.Devices;
using System;
using Microsoft.Win32;

namespace welvario.system
{
    /// <summary>
    /// Every method here swallows exceptions and reports failure as an empty string, null or false,
    /// so the caller never sees the cause.
    /// </summary>
    public class RegistryMaintenance
    {
        /// <summary>Chemin du registre principal.</summary>
        public const string REGISTRY_PATH = @"SOFTWARE\TCS";
        /// <summary>Database check Registre Key.</summary>
        public const string REGISTRY_KEY_DB = "DbCheckRequired";
        /// <summary>Path Registry Key.</summary>
        public const string REGISTRY_KEY_PATH = "PATH";

        /// <summary>Déterminez la valeur d'une clé de registre.</summary>
        /// <param name="path">Chemin d'accès du registre.</param>
        /// <param name="KeyName">Nom de la clé.</param>
        /// <returns>Valeur de la clé si elle existe. Sinon, rien.</returns>
        public static string ReadRegistryKey(string path, string KeyName)
        {
            // Opened read-only under HKEY_CURRENT_USER; a missing path returns an empty string
            // rather than null.
            RegistryKey oKey = Registry.CurrentUser.OpenSubKey(path);

            if (oKey == null)
                return string.Empty;
            else
            {
                try
                {
                    // The value name is upper-cased to match how WriteRegistryKey stores it; a
                    // missing value returns null, and a non-string value throws on the cast and
                    // yields an empty string.
                    return (string)oKey.GetValue(KeyName.ToUpper());
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>Ecrire  une clef dans le registre.</summary>
        /// <param name="path">Chemin d'accès du registre.</param>
        /// <param name="KeyName">Nom de la clé.</param>
        /// <param name="Value">Valeur de la clé à créer.</param>
        /// <returns>Vrai si la valeur est correctement créée, sinon faux.</returns>
        public static bool WriteRegistryKey(string path, string KeyName, object Value)
        {
            try
            {
                // CreateSubKey opens the path writable and creates it when it is missing.
                RegistryKey oKey = Registry.CurrentUser.CreateSubKey(path);
                // Upper-casing keeps names consistent with ReadRegistryKey.
                oKey.SetValue(KeyName.ToUpper(), Value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Supprimer la clé de registre.</summary>
        /// <param name="path">Chemin d'accès du registre.</param>
        /// <param name="KeyName">Nom de la clé.</param>
        /// <returns>Vrai si la valeur est correctement effacée. Sinon, faux.</returns>
        public static bool DeleteKey(string path, string KeyName)
        {
            try
            {
                // CreateSubKey is used to open the key writable, so deleting under a path that
                // does not exist creates that empty path first.
                RegistryKey oKey = Registry.CurrentUser.CreateSubKey(path);

                if (oKey != null)
                    oKey.DeleteValue(KeyName.ToUpper());

                // A missing value makes DeleteValue throw, so a missing value returns false.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Supprimer le répertoire racine de la clé.</summary>
        /// <param name="path">Chemin d'accès du registre.</param>
        /// <param name="KeyName">Nom de la clé.</param>
        /// <returns>Vrai si la valeur est correctement effacée. Sinon, faux.</returns>
        public static bool DeleteSubKeyTree(string path, string KeyName)
        {
            try
            {
                RegistryKey oKey = Registry.CurrentUser.CreateSubKey(path);

                if (oKey != null)
                    oKey.DeleteSubKeyTree(KeyName);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Déterminez la valeur d'une clé de registre.</summary>
        /// <param name="path">Chemin d'accès du registre.</param>
        /// <param name="KeyName">Nom de la clé.</param>
        /// <returns>Valeur de la clé si elle existe. Sinon, rien.</returns>
        public static object ReadLocalMachineRegistryKey(string path, string KeyName)
        {
            // Read-only access to HKEY_LOCAL_MACHINE; the raw object is returned so callers can
            // handle any value kind.
            RegistryKey oKey = Registry.LocalMachine.OpenSubKey(path, false);

            if (oKey == null)
                return null;
            else
            {
                try
                {
                    return oKey.GetValue(KeyName.ToUpper());
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>Ecrire une clef dans le registre.</summary>
        /// <param name="path">Chemin d'accès du registre.</param>
        /// <param name="KeyName">Nom de la clé.</param>
        /// <param name="Value">Valeur de la clé à créer.</param>
        /// <returns>Vrai si la valeur est correctement créée, sinon faux.</returns>
        public static bool WriteLocalMachineRegistryKey(string path, string KeyName, object Value)
        {
            try
            {
                // Writing under HKEY_LOCAL_MACHINE normally needs administrator rights; a denial
                // is caught and returns false.
                RegistryKey oKey = Registry.LocalMachine.CreateSubKey(path);
                oKey.SetValue(KeyName.ToUpper(), Value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>Supprimer la clé de registre.</summary>
        /// <param name="path">Chemin d'accès du registre.</param>
        /// <param name="KeyName">Nom de la clé.</param>
        /// <returns>Vrai si la valeur est correctement effacée. Sinon, faux.</returns>
        public static bool DeleteLocalMachineRegistryKey(string path, string KeyName)
        {
            try
            {
                // Creates path if it does not exist, so it needs the same write rights as writing
                // a value.
                RegistryKey oKey = Registry.LocalMachine.CreateSubKey(path);

                if (oKey != null)
                    oKey.DeleteValue(KeyName.ToUpper());

                return true;
            }
            catch
            {
                return false;
            }
        }
    }

}
