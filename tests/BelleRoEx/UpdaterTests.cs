using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelleRoEx.Classes;
using ElveVan;
using Xunit;

namespace Enterprise.Tests.BelleRoExTests
{
    /// <summary>
    /// Runs BelleRoEx.exe's Main in an AppDomain based in a copy of its folder, with a config that points
    /// it at the stand-in services on 127.0.0.1 and at the Firebird server of tests/run.sh, and plays the user.
    /// </summary>
    public class UpdaterRun : MarshalByRefObject
    {
        public override object InitializeLifetimeService() => null;

        public UpdaterRun()
        {
            TestFramework.KeepConfiguration();
            TestFramework.StopPoolCleanup();
            // A connection that the runs keep alive to Mono's HttpListener at times takes the next call and never
            // answers it (the call waits out its minute): each call of the updater gets a connection of its own.
            System.Net.ServicePointManager.MaxServicePointIdleTime = 1;
        }

        private Form Find(Func<Form, bool> match)
        {
            return Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(match);
        }

        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>Starts Main; the user closes a message box, or clicks "Login" when it shows, or
        /// "Exit" once the form says there is no update. Returns what the user saw.</summary>
        public string Run(string[] args)
        {
            var seen = "";
            // Started as Mono starts the program, with BelleRoEx.exe as the entry assembly.
            var main = new Thread(() => AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelleRoEx.exe"), args));
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            var noUpdate = TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_UpdateLabel_NoUpdate;
            for (var i = 0; i < 600 && main.IsAlive; i++)
            {
                Thread.Sleep(100);
                var box = Find(f => f.GetType().Name == "MessageBoxForm");
                var form = Find(f => f.GetType().Name == "UpdaterForm");
                if (box != null)
                {
                    seen += "message:" + box.Text + ";";
                    box.Invoke(new Action(box.Close));
                }
                else if (form != null && Field<Button>(form, "bnLogin").Visible)
                {
                    seen += "updated:" + Field<Label>(form, "lblInfo").Text + ";";
                    form.Invoke(new Action(Field<Button>(form, "bnLogin").PerformClick));
                }
                else if (form != null && Field<Label>(form, "lblInfo").Text == noUpdate)
                {
                    seen += "noupdate;";
                    form.Invoke(new Action(Field<Button>(form, "btnClose").PerformClick));
                }
            }
            main.Join(5000);
            return seen;
        }

        public void AddLocalVersion(string version)
        {
            new BelleRoEx.Classes.Version(new VersionInfo
            {
                VersionString = version, FileName = "Software_" + version + ".tcs", ActivedOn = DateTime.Now, Type = "Software",
                ComputerName = ComputerInfo.GetComputerName(out _), ComputerUser = Environment.UserName, Severity = "N"
            }).Add();
        }

        public string[] LocalVersions()
        {
            var v = new BelleRoEx.Classes.Version();
            return v.FromDataTable(v.LoadAll().Tables[0]).Select(x => x.Type + " " + x.VersionString + " " + x.ComputerName).ToArray();
        }

        public void SaveAppSettings()
        {
            TCSAppBase.AppBaseSettings.ServerName = "127.0.0.1";
            TCSAppBase.AppBaseSettings.UserName = "user";
            TCSAppBase.AppBaseSettings.Password = "pwd";
            Directory.CreateDirectory(TCSAppBase.AppBaseSettings.AppLocalTempPath);
            TCSAppBase.AppBaseSettings.SaveAppSettings();
        }
    }

    public sealed class UpdaterSandbox : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "belleroex-" + Guid.NewGuid().ToString("N"));
        public readonly string AppDir;
        public readonly string Packages;
        public readonly TCSServicesHost.ServicesHost Host;
        public readonly UpdaterRun Run;
        private readonly string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public UpdaterSandbox()
        {
            AppDir = Directory.CreateDirectory(Path.Combine(Root, "app")).FullName;
            Packages = Directory.CreateDirectory(Path.Combine(Root, "packages")).FullName;
            var bin = Path.GetDirectoryName(typeof(UpdaterRun).Assembly.Location);
            foreach (var f in Directory.GetFiles(bin, "*.dll").Concat(Directory.GetFiles(bin, "*.exe")).Where(f => Path.GetFileName(f) != "TCS.exe"))
                File.Copy(f, Path.Combine(AppDir, Path.GetFileName(f)));

            Host = new TCSServicesHost.ServicesHost(Packages, TimeSpan.Zero);
            Host.Start(Programs.FreePort());

            // The program's own settings: its endpoints, the database server (TCSAppBase's password) and the
            // user's local folder (TCS.Settings.ini) in the sandbox.
            var password = new FirebirdSql.Data.FirebirdClient.FbConnectionStringBuilder(TCSAppBase.AppBaseSettings.DbConnectionString).Password;
            var config = File.ReadAllText(Path.Combine(bin, "BelleRoEx.exe.config"))
                .Replace("http://127.0.0.1:8733/", Host.BaseAddress.AbsoluteUri)
                .Replace("key=\"TCSDatabase\" value=\"\"", "key=\"TCSDatabase\" value=\"password=" + password + "\"");
            File.WriteAllText(Path.Combine(AppDir, "BelleRoEx.exe.config"), config);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "home"));

            // One domain for all runs: WinForms under Mono does not take to a second domain in one process.
            var domain = AppDomain.CreateDomain(Root, null, new AppDomainSetup { ApplicationBase = AppDir, ConfigurationFile = Path.Combine(AppDir, "BelleRoEx.exe.config") });
            Run = (UpdaterRun)domain.CreateInstanceAndUnwrap(typeof(UpdaterRun).Assembly.FullName, typeof(UpdaterRun).FullName);
            Run.SaveAppSettings();
            Run.AddLocalVersion("1.0.0");
        }

        /// <summary>The versions the stand-in service offers; each one's TCS.exe notes in started.txt that it ran.</summary>
        public void Serve(params string[] versions)
        {
            if (Directory.Exists(Path.Combine(Packages, "Software")))
                Directory.Delete(Path.Combine(Packages, "Software"), true);
            Host.TrackingRecords.Clear();
            foreach (var version in versions)
            {
                var dir = Directory.CreateDirectory(Path.Combine(Packages, "Software", version)).FullName;
                File.WriteAllText(Path.Combine(dir, "notes.txt"), "TCS " + version);
                var result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                    new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(dir, "TCS.exe") },
                    "class P { static void Main() { System.IO.File.WriteAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, \"started.txt\"), \"\"); } }");
                Assert.False(result.Errors.HasErrors);
            }
        }

        public void Dispose()
        {
            // The updater's domain stays loaded: under Mono the Firebird client's clean-up when a domain
            // unloads can wait for pool threads for good. It goes with the process.
            Host.Stop();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            Directory.Delete(Root, true);
        }
    }

    public class UpdaterTests : IClassFixture<UpdaterSandbox>
    {
        // Newer than any version an earlier run recorded in the database.
        private static readonly string Newest = "2." + DateTime.UtcNow.ToString("yyMMdd.HHmmss");
        private readonly UpdaterSandbox s;

        public UpdaterTests(UpdaterSandbox sandbox)
        {
            s = sandbox;
        }

        [Fact]
        public void UpdaterBringsNewerVersionRecordsItAndStartsTcs()
        {
            s.Serve("1.5.0", Newest);

            var seen = s.Run.Run(new[] { "ACC-1", "PC-1" });

            Assert.StartsWith("updated:", seen);
            Assert.Equal("TCS " + Newest, File.ReadAllText(Path.Combine(s.AppDir, "notes.txt")));
            Assert.Contains(s.Run.LocalVersions(), v => v.StartsWith("Software " + Newest + " "));
            var record = Assert.Single(s.Host.TrackingRecords);
            Assert.Equal("ACC-1 PC-1 " + Newest, record.AccountNumber + " " + record.SystemId + " " + record.VersionString);
            for (var i = 0; i < 100 && !File.Exists(Path.Combine(s.AppDir, "started.txt")); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(Path.Combine(s.AppDir, "started.txt")));
        }

        [Fact]
        public void UpdaterSaysSoWhenNothingIsNewer()
        {
            s.Serve("1.0.0");
            File.Delete(Path.Combine(s.AppDir, "notes.txt"));

            Assert.Equal("noupdate;", s.Run.Run(new[] { "ACC-1", "PC-1" }));
            Assert.False(File.Exists(Path.Combine(s.AppDir, "notes.txt")));
            Assert.Empty(s.Host.TrackingRecords);
        }

        [Fact]
        public void UpdaterWithFewerThanTwoArgumentsShowsItsMessageAndEnds()
        {
            Assert.Equal("message:" + TeltaTec.Resources.Strings.BelleRoEx_UpdaterForm_MessageBox_ErrorTitle + ";", s.Run.Run(new[] { "ACC-1" }));
        }
    }
}
