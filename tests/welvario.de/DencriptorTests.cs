using System;
using System.IO;
using welvario.de;
using Xunit;

namespace Enterprise.Tests
{
    public class DencriptorTests
    {
        [Fact]
        public void EncryptedFileComesBackOnlyWithTheSameKey()
        {
            string file = Path.Combine(Programs.TempFolder(), "TCS.Settings.ini");
            Dencriptor.Init(string.Empty);
            Dencriptor.EncryptFileData(file, "<TCS><UserName>admin</UserName></TCS>");
            // The file must not hold the input as plain text.
            Assert.DoesNotContain("admin", File.ReadAllText(file));
            Assert.Equal("<TCS><UserName>admin</UserName></TCS>", Dencriptor.DecryptFileData(file));

            // The key is fixed once per process, so the wrong key is tried in a domain of its own.
            AppDomain other = AppDomain.CreateDomain("wrong key", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The callback is static and takes no arguments, so the path and the result cross
                // domains through SetData and GetData.
                other.SetData("file", file);
                other.DoCallBack(DecryptWithWrongKey);
                // A wrong key may give other text or throw. On a throw the exception's type name
                // is stored instead, so both outcomes fail the equality.
                Assert.NotEqual("<TCS><UserName>admin</UserName></TCS>", other.GetData("text"));
            }
            finally { AppDomain.Unload(other); }
        }

        [Fact]
        public void MissingFileGivesEmptyText()
        {
            Dencriptor.Init(string.Empty);
            // A missing file reads as empty text, not as an exception.
            Assert.Equal("", Dencriptor.DecryptFileData(Path.Combine(Programs.TempFolder(), "none.ini")));
        }

        private static void DecryptWithWrongKey()
        {
            Dencriptor.Init("WRONGKEY");
            string text;
            try { text = Dencriptor.DecryptFileData((string)AppDomain.CurrentDomain.GetData("file")); }
            catch (Exception ex) { text = ex.GetType().Name; }
            AppDomain.CurrentDomain.SetData("text", text);
        }
    }
}
