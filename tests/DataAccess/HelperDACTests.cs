using System.Data;
using System.Linq;
using DataAccess;
using Model;
using Xunit;

namespace Enterprise.Tests
{
    public class HelperDACTests
    {
        public HelperDACTests() => Database.Use();

        /// <summary>
        /// Single throws if the id is missing or appears twice.
        /// </summary>
        private static string Country(int id) => HelperDAC.Exec("spCountrySelectAll").Tables[0].Rows.Cast<DataRow>()
            .Single(r => (int)r["CountryId"] == id)["CountryName"].ToString();

        [Fact]
        public void LookupListsComeInTheActiveLanguage()
        {
            AppSettings.ActiveLanguage = "de";
            Assert.Equal("DEUTSCHLAND", Country(3));
            Assert.Equal("AUSTRALIA", Country(4));
            // ActiveLanguage is static; it is set back to English for the tests that follow.
            AppSettings.ActiveLanguage = "en";
            Assert.Equal("GERMANY", Country(3));
        }

        [Fact]
        public void BatchScriptRunsItsStatementsAndAnEmptyOneIsRefused()
        {
            // An empty script is answered with one message, not an exception.
            Assert.Equal(new[] { "Script is empty" }, HelperDAC.ExecBatchScript("", null));

            // An empty list means both statements ran; row 90 is removed below so the test can run
            // again.
            Assert.Empty(HelperDAC.ExecBatchScript("INSERT INTO RESOURCECATEGORY (ID, NAME, DISPLAYORDER) VALUES (90, 'Scripted', 90);\nUPDATE RESOURCECATEGORY SET DISPLAYORDER = 91 WHERE ID = 90;", null));
            DataRow row = HelperDAC.ExecuteQuery("SELECT * FROM RESOURCECATEGORY WHERE ID = 90").Tables[0].Rows[0];
            Assert.Equal(91, row["DisplayOrder"]);
            HelperDAC.ExecuteQuery("DELETE FROM RESOURCECATEGORY WHERE ID = 90");
        }
    }
}
