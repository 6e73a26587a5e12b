/*
 * RunInstaller(true) makes this installer discoverable by the Configuration.Install tooling.
 * Install registers the assembly for COM with its code base, then records the install directory
 * and a flag under SOFTWARE\TCS. Uninstall unregisters the assembly and deletes that key tree.
 * Rollback and Commit only defer to the base class.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Runtime.InteropServices;
using Path = System.IO.Path;

namespace OBDAVIO
{
    [RunInstaller(true)]
    public partial class Installer : System.Configuration.Install.Installer
    {
        public Installer()
        {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            RegistrationServices regAsm = new RegistrationServices();
            // SetCodeBase records the assembly's file location in the registration, so COM can
            // load it from the install directory.
            regAsm.RegisterAssembly(GetType().Assembly, AssemblyRegistrationFlags.SetCodeBase);
            // AssemblyPath is the context parameter holding the installed assembly's full path.
            // Only its directory is stored as PATH.
            welvario.system.RegistryMaintenance.WriteRegistryKey("SOFTWARE\\TCS", "PATH", Path.GetDirectoryName(Context.Parameters["AssemblyPath"]));
            // The flag is written as the string "1".
            welvario.system.RegistryMaintenance.WriteRegistryKey("SOFTWARE\\TCS", "DbCheckRequired", "1");
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            RegistrationServices regAsm = new RegistrationServices();
            regAsm.UnregisterAssembly(GetType().Assembly);
            // Deletes the whole TCS subkey along with everything beneath it, not just the two
            // values written at install.
            welvario.system.RegistryMaintenance.DeleteSubKeyTree("SOFTWARE", "TCS");
        }

        public override void Rollback(IDictionary stateSaver)
        {
            base.Rollback(stateSaver);
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }
    }
}
