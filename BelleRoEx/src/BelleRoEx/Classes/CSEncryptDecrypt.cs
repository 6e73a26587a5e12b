/*
 * Decrypts DES-encrypted data into a string, either from a caller's stream with progress reports
 * or from a file path using the built-in key constant. Both paths use the ASCII bytes of one key
 * string as both the DES key and the IV, so the key must be exactly eight ASCII characters for the
 * provider to accept it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BelleRoEx.Classes
{
    public class CSEncryptDecrypt
    {
        /// <summary>
        /// Used only by the file-path overload; its eight ASCII characters give the eight bytes DES
        /// needs for both key and IV.
        /// </summary>
        public const string SECRET_KEY
            = "KEY8CHRS";

        public static string DecryptData(Stream stream,string sKey, Action<long , long> onProgress)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // Rewinds so the whole stream is decrypted even if the caller has already read or
                // written it; a stream that cannot seek throws here.
                stream.Position = 0;
                DESCryptoServiceProvider des
                   = new DESCryptoServiceProvider();
                des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
                des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
                System.Security.Cryptography.ICryptoTransform ct = des.CreateDecryptor();
                CryptoStream cs
                   = new CryptoStream(stream, ct, CryptoStreamMode.Read);
                byte[] outBytes = new byte[40960];
                long downloaded = 0;
                // The total is the encrypted length, but downloaded counts decrypted bytes, so the
                // last report can fall short of the total by the padding; for example, 16
                // encrypted bytes holding 10 plaintext bytes end with (16, 10).
                long total = stream.Length;
                while (true)
                {
                    int b = cs.Read(outBytes, 0, 40960);
                    downloaded += b;
                    // Runs once per read, including the final zero-length read, so the last
                    // callback repeats the previous count.
                    onProgress?.Invoke(total, downloaded);
                    if (b == 0)
                        break;

                    // Each chunk is decoded on its own with the system's default code page.
                    string read = Encoding.Default.GetString(outBytes, 0, b);
                    sb.Append(read);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return sb.ToString();
        }

        public static string DecryptData(string sInputFilename)
        {

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = ASCIIEncoding.ASCII.GetBytes(CSEncryptDecrypt.SECRET_KEY);
            des.IV = ASCIIEncoding.ASCII.GetBytes(CSEncryptDecrypt.SECRET_KEY);

            FileStream fsInput = new FileStream(sInputFilename,
            FileMode.Open, FileAccess.Read);

            ICryptoTransform ct = des.CreateDecryptor();

            CryptoStream cs = new CryptoStream(fsInput, ct, CryptoStreamMode.Read);

            // ReadToEnd decodes with StreamReader's default handling (UTF-8 unless a byte order
            // mark says otherwise), not with the default code page the stream overload uses.
            var decr = new StreamReader(cs);
            string output = decr.ReadToEnd();

            decr.Close();
            cs.Close();
            return output;
        }
    }
}
