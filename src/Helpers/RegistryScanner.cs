using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace ScanX.Helpers
{
    internal class ScanFinding
    {
        public string Type { get; set; }

        public string Root { get; set; }

        public string Subkey { get; set; }

        public string Value { get; set; }

        public string Details { get; set; }
    }

    internal static class RegistryScanner
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        internal static List<ScanFinding> Scan()
        {
            // Report the startup programs whose program file no longer exists..
            var Findings = new List<ScanFinding>();
            foreach (var Root in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (var Key = Root.OpenSubKey(RunKey))
                {
                    if (Key == null)
                        continue;

                    foreach (var Name in Key.GetValueNames())
                    {
                        var Text = Key.GetValue(Name) as string;
                        if (string.IsNullOrEmpty(Text))
                            continue;

                        var Program = ProgramPath(Text);
                        if (!File.Exists(Program))
                        {
                            Findings.Add(new ScanFinding
                            {
                                Type = "Startup Program",
                                Root = Root.Name,
                                Subkey = RunKey,
                                Value = Name,
                                Details = "File not found: " + Program
                            });
                        }
                    }
                }
            }

            return Findings;
        }

        private static string ProgramPath(string Command)
        {
            // The program is the quoted part, else the text up to ".exe", else all of it..
            string Text = Environment.ExpandEnvironmentVariables(Command).Trim();
            int End = Text.StartsWith("\"") ? Text.IndexOf('"', 1) : -1;
            if (End > 0)
                return Text.Substring(1, End - 1);

            int Exe = Text.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            if (Exe >= 0)
                return Text.Substring(0, Exe + 4);

            return Text;
        }
    }
}
