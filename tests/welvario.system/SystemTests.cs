using System;
using welvario.system;
using Xunit;

namespace Enterprise.Tests
{
    public class SystemTests
    {
        [Fact]
        public void RegistryValueIsWrittenReadAndDeleted()
        {
            const string path = @"SOFTWARE\TCS\Tests\Preferences";
            Assert.True(RegistryMaintenance.WriteRegistryKey(path, "Scanner", "Plate 1"));
            // Value names match without regard to case, as Windows registry names do.
            Assert.Equal("Plate 1", RegistryMaintenance.ReadRegistryKey(path, "scanner"));
            Assert.True(RegistryMaintenance.DeleteKey(path, "Scanner"));
            // A deleted value reads as null, but a value under a missing key reads as an empty
            // string.
            Assert.Null(RegistryMaintenance.ReadRegistryKey(path, "Scanner"));
            Assert.Equal(string.Empty, RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Tests\None", "Scanner"));
        }

        [Fact]
        public void ComputerInfoReportsThisMachine()
        {
            string message;
            Assert.Equal(Environment.MachineName, ComputerInfo.GetComputerName(out message));
            Assert.Equal("", message);
            // The two readings are taken at different moments, so only a loose bound between them
            // is checked.
            Assert.True(ComputerInfo.GetTotalPhysicalMemory(out message) > ComputerInfo.GetAvailablePhysicalMemory(out message) / 2);
        }
    }
}
