using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Microsoft.Reporting.WinForms;
using Mivoza.Pdf;
using Mivoza.Pdf.Core.Exceptions;
using PririNex;
using PririNex.Helper;
using PririNex.Workers;
using Xunit;

namespace Enterprise.Tests.PririNexTests
{
    /// <summary>Shows FrmMain in a domain whose config points the TCS connection at a closed port on 127.0.0.1.</summary>
    public class FrmMainRun : MarshalByRefObject
    {
        /// <summary>
        /// Runs on an STA thread in the child domain and returns the summary label's text.
        /// </summary>
        public string Run()
        {
            string summary = null;
            var form = new FrmMain();
            var label = (Label)typeof(FrmMain).GetField("lblSummary", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            var ticks = 0;
            timer.Tick += (s, e) =>
            {
                // Checked every 100 ms. After 300 ticks (about 30 s) the current text is taken
                // anyway. Once summary is set, later ticks only retry closing.
                if (summary == null && !label.Text.StartsWith("Didn't find") && ++ticks < 300) return;
                summary = summary ?? label.Text;
                // As FrmMain_FormClosing does: stop, and close once the GUI thread has left its loop.
                typeof(FrmMain).GetField("_isStopping", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
                // While the flag is set, closing waits for a later tick. The summary is already
                // kept.
                if ((bool)typeof(FrmMain).GetField("_isInvokeInProgress", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)) return;
                timer.Stop();
                form.Close();
            };
            // The timer starts once the form is shown, so its first tick runs inside the message
            // loop.
            form.Shown += (s, e) => timer.Start();
            Application.Run(form);
            return summary;
        }
    }

    public class ReportGeneratorTests
    {
        /// <summary>
        /// Port 1 with a 3-second timeout, so connecting fails quickly instead of holding the test
        /// up.
        /// </summary>
        private const string NoServer = "Data Source=127.0.0.1,1;Initial Catalog=TCS;User ID=tcs;Connect Timeout=3";

        [Fact]
        public void StartsAndReportsThatNoTCSDatabaseIsFound()
        {
            var config = Path.Combine(Programs.TempFolder(), "PririNex.exe.config");
            // Automatic worker calculation is off, so the fixed count of 2 applies.
            File.WriteAllText(config, "<configuration><connectionStrings><add name=\"TCS\" connectionString=\"" + NoServer + "\"/></connectionStrings>"
                + "<appSettings><add key=\"SpaceLeft\" value=\"1000\"/><add key=\"AveragePDFFileSize\" value=\"650\"/>"
                + "<add key=\"AutoCalculateNumberOfWorker\" value=\"false\"/><add key=\"NumberOfWorker\" value=\"2\"/></appSettings></configuration>");
            var domain = AppDomain.CreateDomain("PririNex", null, new AppDomainSetup { ApplicationBase = Programs.Folder, ConfigurationFile = config });
            string summary = null;
            // Application.Run needs an STA thread. The form is created in the child domain, so it
            // reads the config above.
            var ui = new Thread(() => summary = ((FrmMainRun)domain.CreateInstanceAndUnwrap(typeof(FrmMainRun).Assembly.FullName, typeof(FrmMainRun).FullName)).Run());
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // 60 s covers the 30 s wait for the label plus start-up and closing.
            Assert.True(ui.Join(60000));
            Assert.StartsWith("Didn't find TCS DB 2.0", summary);
        }

        [Fact]
        public void ExportPDFSavesTheReportEncryptedWithThePassword()
        {
            var generator = new ScanReportGenerator(LogManager.GetLogger("test"), null, TCSDBVersionEnum.V20, null);
            var details = new DataTable();
            details.Columns.Add("PatientFullName");
            details.Rows.Add("Zebulon Quill");
            var report = new LocalReport { ReportEmbeddedResource = "PririNex.RDLCs.Architech.Architech Report.rdlc" };
            report.DataSources.Add(new ReportDataSource("ScanDetails", details));
            report.SetParameters(new[] { new ReportParameter("ScanId", "scan-1") });
            // The private report is replaced, so ExportPDF renders this report without a database.
            typeof(ScanReportGenerator).GetField("_localReport", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(generator, report);
            var folder = Programs.TempFolder();

            generator.ExportPDF("scan-1", folder, "Zebulon Quill", new DateTime(2019, 5, 6, 7, 8, 9), "s3cret");

            Assert.True(generator.IsPDFGeneratedSuccessfully);
            // The name is Report_<name>_<yyyy_MM_dd_HH_mm_ss>.pdf, taken from the date passed in;
            // 7:08:09 becomes 07_08_09.
            var file = Path.Combine(folder, "Report_Zebulon Quill_2019_05_06_07_08_09.pdf");
            // Code page 28591 maps each byte to one char, so byte patterns can be searched as
            // text.
            var raw = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(file));
            // Exactly one "%PDF-" header, so the file holds a single document.
            Assert.Equal(1, raw.Split(new[] { "%PDF-" }, StringSplitOptions.None).Length - 1);
            // The name from the data must not appear as plain text in the encrypted file.
            Assert.DoesNotContain("Zebulon", raw);
            // /AESV3 is the PDF name for AES-256 encryption.
            Assert.Contains("/AESV3", raw);
            using (var s = File.OpenRead(file))
                Assert.Throws<PdfInvalidPasswordException>(() => new PdfFixedDocument(s, "wrong"));
            using (var s = File.OpenRead(file))
                Assert.Single(new PdfFixedDocument(s, "s3cret").Pages);
        }

        [Fact]
        public void WorkersReportEveryScanAsFailedWhenTheDatabaseCannotBeRead()
        {
            var helper = new TCSSQLHelper(LogManager.GetLogger("test"), NoServer, 650);
            var scans = new List<ScanInfo>
            {
                new ScanInfo { ScanId = "g1", Path = Programs.TempFolder(), IsGaitScan = true, Lang = "en-US" },
                new ScanInfo { ScanId = "f1", Path = Programs.TempFolder(), IsGaitScan = false, Lang = "en-US" },
            };
            var updates = new List<string>();
            // 3 is the id that starts every update, as in "3:1:g1:False".
            var worker = new ReportGenerateWorker(LogManager.GetLogger("test"), helper, 3, scans, TCSDBVersionEnum.V20, null);
            var done = new ManualResetEventSlim();
            worker.UpdateCount += (id, count, scanId, status, reason) =>
            {
                lock (updates) updates.Add($"{id}:{count}:{scanId}:{status}");
                // Count is the running total, so the update for the last scan releases the wait.
                if (count == scans.Count) done.Set();
            };

            worker.Start();

            Assert.True(done.Wait(60000));
            // One gait and one foot scan, reported in order, both failed.
            Assert.Equal(new[] { "3:1:g1:False", "3:2:f1:False" }, updates);
            // A failed scan leaves no files in its folder.
            Assert.Empty(scans.SelectMany(s => Directory.GetFiles(s.Path)));
        }
    }
}
