using System;
using System.Linq;
using System.Windows.Forms;

[assembly: System.Reflection.AssemblyVersion("1.0.0.0")]
[assembly: log4net.Config.XmlConfigurator(ConfigFile = "log4net.config", Watch = true)]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Enterprise.Tests")]

namespace BelleRo
{
    internal static class Program
    {
        /// <summary>
        /// The client starts the updater as "BelleRo.exe INSTALLTCS" to install a pending package;
        /// without it the updater checks for a newer build.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.Run(new TaskTrayApplicationContext(args.Contains("INSTALLTCS"), false));
        }
    }
}
