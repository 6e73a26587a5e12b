/*
 * Encrypts text into files and reads it back with DES, using one encryptor and one decryptor that
 * Init builds once and every later call shares. Init must run before either file method, and
 * DecryptFileData only reverses files written with the same key.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace welvario.de
{
    public static class Dencriptor
    {
        private static ICryptoTransform _encryptor;
        private static ICryptoTransform _decryptor;
        private const string KEY = "KEY8CHRS";

        public static void Init(string key)
        {
            // Only the first call builds the transforms, so a later call with another key changes
            // nothing.
            if (_encryptor == null && _decryptor == null)
            {
                var des = new DESCryptoServiceProvider();
                // The same bytes serve as key and IV, and DES needs 8 of them; a null or empty key
                // falls back to KEY.
                des.Key = Encoding.ASCII.GetBytes(string.IsNullOrEmpty(key) ? KEY : key);
                des.IV = Encoding.ASCII.GetBytes(string.IsNullOrEmpty(key) ? KEY : key);
                _encryptor = des.CreateEncryptor();
                _decryptor = des.CreateDecryptor();
            }
        }

        public static string DecryptFileData(string fileName)
        {
            if (File.Exists(fileName))
            {
                using (FileStream fs_out = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    using (var cs_encrypt = new CryptoStream(fs_out, _decryptor, CryptoStreamMode.Read))
                    {
                        using (var sr = new StreamReader(cs_encrypt))
                        {
                            var output = sr.ReadToEnd();

                            sr.Close();
                            fs_out.Close();

                            return output;
                        }
                    }
                }
            }
            // A missing file gives an empty string instead of an exception.
            return string.Empty;
        }

        public static void EncryptFileData(string fileName, string input)
        {
            // FileMode.Create replaces any existing file.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (var cs_encrypt = new CryptoStream(fs, _encryptor, CryptoStreamMode.Write))
                {
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(input);
                    cs_encrypt.Write(data, 0, data.Length);
                    // Closing the CryptoStream writes the final padded block before the file
                    // closes.
                    cs_encrypt.Close();
                    fs.Close();
                }
            }
        }
    }
}
