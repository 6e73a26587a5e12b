// Stand-in for WUApiLib (the Windows Update Agent COM library, not served here): RebootRequired
// reads the pending-reboot mark that Windows Update leaves in the machine's registry.
using Microsoft.Win32;

namespace WUApiLib
{
    public interface ISystemInformation
    {
        bool RebootRequired { get; }
    }

    public class SystemInformation : ISystemInformation
    {
        public bool RebootRequired
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired"))
                {
                    return key != null;
                }
            }
        }
    }
}
