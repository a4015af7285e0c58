using System.IO;
using System.Linq;
using Microsoft.Win32;
using ScanX.Helpers;
using Xunit;

namespace ScanX.Tests
{
    public class RegistryScannerTests
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        [Fact]
        public void Scan_ReportsStartupProgramsWhoseFileIsMissing()
        {
            var Missing = Path.Combine(Path.GetTempPath(), "scanx missing", "quoted.exe");
            var MissingExe = Path.Combine(Path.GetTempPath(), "scanx-missing.EXE");
            var Existing = Path.GetTempFileName();
            try
            {
                using (var Key = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    Key.SetValue("ScanXQuoted", "\"" + Missing + "\" /start");
                    Key.SetValue("ScanXUnquoted", MissingExe + " /start");
                    Key.SetValue("ScanXExisting", "\"" + Existing + "\"");
                }

                var Findings = RegistryScanner.Scan();

                var Quoted = Findings.Single(f => f.Value == "ScanXQuoted");
                Assert.Equal("HKEY_CURRENT_USER", Quoted.Root);
                Assert.Equal("File not found: " + Missing, Quoted.Details);
                var Unquoted = Findings.Single(f => f.Value == "ScanXUnquoted");
                Assert.Equal("HKEY_CURRENT_USER", Unquoted.Root);
                Assert.Equal("File not found: " + MissingExe, Unquoted.Details);
                Assert.DoesNotContain(Findings, f => f.Value == "ScanXExisting");
            }
            finally
            {
                using (var Key = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    Key.DeleteValue("ScanXQuoted", false);
                    Key.DeleteValue("ScanXUnquoted", false);
                    Key.DeleteValue("ScanXExisting", false);
                }
                File.Delete(Existing);
            }
        }
    }
}
