using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using FirebirdSql.Data.FirebirdClient;
using log4net.Repository.Hierarchy;
using OBDAVIO;
using OBDAVIO.Functions;
using welvario.logger;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The main program's resources, reports, settings and log viewer, below their WPF windows.</summary>
    public class ShellJobsTests
    {
        [Fact]
        public void ResourceSearchFindsPartOfTheNameWhateverItsCase()
        {
            var heel = new ListViewResourceData("1", "Heel Spur Brochure", "Brochures", "GaitScan", "P", "heel.pdf", null, null, null);
            var knee = new ListViewResourceData("2", "Knee pain", "Videos", "Architech", "V", "knee.mp4", null, null, null);

            // As ResourceSearchControl filters the main window's resource list.
            string typed = "SPUR";
            // The pattern is lowered, so it matches "Spur" only because case is ignored.
            Assert.Equal(new[] { heel }, new[] { heel, knee }.Where(p => p.Like(typed.ToLower(), RegexOptions.IgnoreCase)));
        }

        [Fact]
        public void TheReportsAndTheReportMailFindTheirDefinitionsInTheProgram()
        {
            var program = typeof(SystemFunctions).Assembly;
            // The names the viewers load (and their subreports) and the parameters each sets (ReportViewer refuses a parameter the definition lacks).
            var reports = new Dictionary<string, string[]>
            {
                ["TCS.RDLCs.GaitScan.Dynamic.dynamic scan report.rdlc"] = new[] { "ScanId", "TotalCount", "ShoeSizeMetricSystem", "PatientWeight", "ActiveLanguage", "ActiveTCSFont" },
                ["TCS.RDLCs.Architech.Architech Report.rdlc"] = new[] { "ScanId", "TotalCount", "ShoeSizeMetricSystem", "ActiveLanguage", "ActiveTCSFont" },
                ["TCS.RDLCs.Common.Shoe Size Conversion Report.rdlc"] = new[] { "ActiveTCSFont" },
                ["TCS.RDLCs.GaitScan.Dynamic.dynamic scan compare report.rdlc"] = new[] { "ScanId", "TotalCount", "ShoeSizeMetricSystem", "PatientWeight", "ActiveLanguage", "ActiveOBDAVIOFont", "ImagePath", "ReportTitle" },
                ["TCS.RDLCs.Common.MailingLabels.rdlc"] = new[] { "OrderID", "ActiveOBDAVIOFont" },
                ["TCS.RDLCs.GaitScan.Dynamic.GaitScanDetails.rdlc"] = new string[0],
                ["TCS.RDLCs.Architech.FlatbedDetails.rdlc"] = new string[0],
            };
            // The data sources each viewer adds, and those its SubreportProcessing handler adds to the subreport (ReportViewer wants one per data set).
            string[] gait = { "GaitScanDetails", "ScanImages", "Examination_DS", "LeftExplanation_DS", "RightExplanation_DS", "Note_DataSet", "StringsOnReport" };
            var dataSets = new Dictionary<string, string[]>
            {
                ["TCS.RDLCs.GaitScan.Dynamic.dynamic scan report.rdlc"] = gait,
                ["TCS.RDLCs.Architech.Architech Report.rdlc"] = new[] { "Examination", "ScanImages", "StringsOnReport" },
                ["TCS.RDLCs.Common.Shoe Size Conversion Report.rdlc"] = new[] { "ShoeSize_DataSet", "StringsOnReport" },
                ["TCS.RDLCs.GaitScan.Dynamic.dynamic scan compare report.rdlc"] = gait,
                ["TCS.RDLCs.Common.MailingLabels.rdlc"] = new[] { "DataSet_MailingLabels", "StringsOnReport" },
                ["TCS.RDLCs.GaitScan.Dynamic.GaitScanDetails.rdlc"] = new[] { "ScanImages", "LeftGaitReport", "RightGaitReport", "ScanDetails", "LeftExplanation", "RightExplanation", "StringsOnReport" },
                ["TCS.RDLCs.Architech.FlatbedDetails.rdlc"] = new[] { "ScanImages", "ScanDetails", "StringsOnReport" },
            };
            foreach (var report in reports)
                using (var definition = program.GetManifestResourceStream(report.Key))
                {
                    Assert.NotNull(definition);
                    var document = XDocument.Load(definition);
                    var declared = document.Descendants().Where(e => e.Name.LocalName == "ReportParameter").Select(e => (string)e.Attribute("Name"));
                    // Compared both ways, so a missing parameter fails and so does an extra one.
                    Assert.Equal(report.Value.OrderBy(n => n), declared.OrderBy(n => n));
                    // Below, searching back from Length - 6 skips ".rdlc". For
                    // "TCS.RDLCs.GaitScan.Dynamic.dynamic scan report.rdlc" this gives the prefix
                    // "TCS.RDLCs.GaitScan.Dynamic.".
                    Assert.Equal(dataSets[report.Key].OrderBy(n => n), document.Descendants().Where(e => e.Name.LocalName == "DataSet").Select(e => (string)e.Attribute("Name")).OrderBy(n => n));
                    // A subreport is looked up beside its report, under the name the report gives it.
                    foreach (var subreport in document.Descendants().Where(e => e.Name.LocalName == "ReportName"))
                        Assert.Contains(report.Key.Substring(0, report.Key.LastIndexOf('.', report.Key.Length - 6) + 1) + subreport.Value + ".rdlc", program.GetManifestResourceNames());
                }

            // The mail fills this placeholder, so the template must keep it.
            using (var template = program.GetManifestResourceStream("TCS.EmailTemplates.default.html"))
                Assert.Contains("##Doctor Name##", new StreamReader(template).ReadToEnd());
        }

        [Fact]
        public void SettingsAreSavedAgainAndWithoutASavedResourceOrderTheCategoriesOrderIsUsed()
        {
            TcsDatabase.Use();
            // Random names keep these rows apart from rows that earlier runs left in the shared
            // database.
            string first = "cat-" + Guid.NewGuid().ToString("N").Substring(0, 8), second = "cat-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var connection = new FbConnection(DataAccess.HelperDAC.GetConnectionString()))
            {
                connection.Open();
                // Next's upper bound is exclusive, so id + 1 stays at most int.MaxValue - 2.
                int id = new Random().Next(1000000, int.MaxValue - 2);
                // The second name is inserted first, so the order read back must come from
                // DISPLAYORDER, not from insertion.
                foreach (var category in new[] { (id, second, 2), (id + 1, first, 1) })
                    using (var insert = new FbCommand("INSERT INTO RESOURCECATEGORY (ID, NAME, DISPLAYORDER) VALUES (@id, @name, @order)", connection))
                    {
                        insert.Parameters.AddWithValue("@id", category.Item1);
                        insert.Parameters.AddWithValue("@name", category.Item2);
                        insert.Parameters.AddWithValue("@order", category.Item3);
                        insert.ExecuteNonQuery();
                    }
            }

            var user = new Facade.User { UserId = Guid.NewGuid().ToString(), AccessType = "U" };
            Data.Globals.User = user;
            Model.AppSettings.RTSpeed = 2;
            Assert.True(SystemFunctions.SaveSettings());
            Model.AppSettings.RTSpeed = 7;
            // The second save must replace the user's stored settings rather than fail on the
            // first.
            Assert.True(SystemFunctions.SaveSettings());

            // Reset before loading, so the values asserted can only come from storage.
            Model.AppSettings.RTSpeed = 1;
            Model.AppSettings.ResourceDisplayOrders = null;
            SystemFunctions.LoadSettings(user);

            Assert.Equal(7, Model.AppSettings.RTSpeed);
            // The new user has no saved resource order, so the categories come by DISPLAYORDER:
            // first (1) before second (2).
            Assert.Equal(new[] { first, second }, Model.AppSettings.ResourceDisplayOrders.Where(c => c == first || c == second));
        }

        [Fact]
        public void TheProgramAndItsInstallerCarryTheSuitesVersion()
        {
            // GetCurrentExecutableVersion (About box, update check) reads the running TCS.exe's file version; its
            // Main needs WPF, which Mono lacks, so the built file is read the same way.
            Assert.StartsWith("3.0.", FileVersionInfo.GetVersionInfo(Path.Combine(Programs.Folder, "TCS.exe")).FileVersion);
            // Setup records its own assembly version as BelleRo's installed build, and its major.minor as the minimum.
            Assert.Equal(new Version(3, 0, 0, 0), AssemblyName.GetAssemblyName(Path.Combine(Programs.Folder, "Setup.exe")).Version);
        }

        [Fact]
        public void ErrorsTheProgramLogsAreInTheTableTheLogViewerLists()
        {
            TcsDatabase.Use();
            var hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
            try
            {
                // As MyApp starts the log: the program's log4net.config, then the database once the settings are loaded.
                log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(Programs.Folder, "../../../../OBDAVIO/log4net.config")));
                LoggerAsync.Init(new LoggerSettings { ActiveAppenderType = AppenderType.AdoNet, ConnectionString = TCSAppBase.AppBaseSettings.DbConnectionString });
                // A GUID makes the message findable among rows of earlier runs.
                string message = "report mail failed " + Guid.NewGuid();
                LoggerAsync.Current.LogError(message, new InvalidOperationException("no mail server"));

                DataRow row = null;
                // The logger writes asynchronously, so the table is polled up to 50 times at 100
                // ms, about 5 s.
                for (int i = 0; i < 50 && row == null; i++, Thread.Sleep(100))
                    row = new Facade.SystemLogs().SelectSystemLogs().Tables[0].Rows.Cast<DataRow>().FirstOrDefault(r => r["MESSAGE"].ToString() == message);
                Assert.NotNull(row);
                Assert.Equal("ERROR", row["LEVEL"]);
                Assert.Contains("no mail server", row["EXCEPTION"].ToString());
            }
            finally
            {
                // Reset so later tests don't keep writing to the database appender.
                hierarchy.ResetConfiguration();
                hierarchy.Configured = false;
                LoggerAsync.Init();
            }
        }
    }
}
