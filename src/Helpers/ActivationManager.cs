/*
 * Derives a machine identifier, checks a license file against it and counts down a ten-day trial,
 * using a per-user storage folder chosen when the class is first used. GetReadableId takes the
 * first non-empty result from the base board, processor and network adapter checks, hashes it with
 * SHA-256 and formats part of the hash as four dash-separated hex groups. Verify reads license.lic
 * from StorageDirectory and checks, in order, a hash, the identifier and an AES-decrypted marker.
 * If no storage folder can be made, an ExceptionDialog is shown and the process exits.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace ScanX.Helpers
{
    internal static class ActivationManager
    {
        /// <summary>
        /// Set by the static constructor from GetLocalStorage; Verify() looks for license.lic in
        /// this folder.
        /// </summary>
        internal static string StorageDirectory { get; set; }

        /// <summary>
        /// Starts as DateTime.MinValue, which TrialDaysRemaining treats as unset and replaces with
        /// the current time on its first call.
        /// </summary>
        internal static DateTime InstalledOn { get; set; }

        static ActivationManager()
        {
            // Runs on first use of any member, so that first use can create directories, or show
            // the failure dialog and end the process.
            StorageDirectory = GetLocalStorage();
        }

        public static string GetReadableId()
        {
            // return a encoded string identifier for the principal machine board
            //  capable of running Fix PC Plus
            string Id = BoardId();
            if (string.IsNullOrEmpty(Id))
            {
                Id = CpuId();
                if (string.IsNullOrEmpty(Id))
                {
                    Id = MacAddress();
                    if (string.IsNullOrEmpty(Id))
                    {
                        // Fixed fallback so the hash below always gets a non-empty input.
                        Id = "01CXE32345346YT5";
                    }
                }
            }

            // Hashes the identifier's UTF-16 bytes; the loop below reads only the first 16 of the
            // 32 SHA-256 bytes.
            var Buffer = Hash(GetBytes(Id));
            var Numeric = string.Empty;
            string Zeroes = "00000000";
            for (int ctr = 0; ctr < 16; ctr += 4)
            {
                // Each pass reads 4 hash bytes as an Int32 and formats it as uppercase hex without
                // leading zeros, so a positive value can give 1 to 8 characters.
                int number = BitConverter.ToInt32(Buffer, ctr);
                string hexUInt32 = number.ToString("X");
                // Short groups get zeros on the right: for "1A2B3" (length 5) the code appends
                // Zeroes.Substring(4, 3), giving "1A2B3000", so every group is 8 characters.
                if (hexUInt32.Length > 8)
                    hexUInt32 = hexUInt32.Substring(0, 8);
                else if (hexUInt32.Length < 8)
                    hexUInt32 += Zeroes.Substring((hexUInt32.Length - 1), 8 - hexUInt32.Length);
                Numeric += hexUInt32 + '-';
            }
            // Drops the trailing dash, which leaves 35 characters: four 8-character groups and
            // three dashes.
            return Numeric.Substring(0, (Numeric.Length - 1));
        }

        public static string GetLocalStorage()
        {
            // returns an on disk storage location from where the product can read and write as 
            // required during execution. This is good for storing settings, license
            // information, etc. The Application Folder
            var Directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fix PC Plus", Environment.UserName);
            // The first choice is a per-user folder under local application data; creation errors
            // are swallowed and only the folder's existence decides.
            if (System.IO.Directory.Exists(Directory))
            {
                return Directory;
            }
            else
            {
                try
                {
                    System.IO.Directory.CreateDirectory(Directory);
                }
                catch { }
                if (System.IO.Directory.Exists(Directory))
                    return Directory;
            }
            // The second choice is a per-user folder beside the executable.
            Directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.UserName);
            if (System.IO.Directory.Exists(Directory))
            {
                return Directory;
            }
            else
            {
                try
                {
                    System.IO.Directory.CreateDirectory(Directory);
                }
                catch { }
                if (System.IO.Directory.Exists(Directory))
                    return Directory;
                else
                {
                    // FailApp shows a modal dialog and ends the process, so the null return below
                    // is reached only if that exit does not happen.
                    FailApp(Globals.ERROR_PATH_LOADING_DETAILS + Directory);
                }
            }

            return null;
        }

        internal static int TrialDaysRemaining()
        {
            DateTime DateTimeNow = DateTime.Now;
            // Trial length in days, which is also the value returned when anything below throws.
            int InstalledDays = 10; // 10 Days
            int MinutesRemaining = 0;
            try
            {
                // Check whether install date has previously been set..
                if (InstalledOn == DateTime.MaxValue || InstalledOn == DateTime.MinValue)
                    InstalledOn = DateTimeNow;
                var timeSpan = DateTimeNow.Subtract(InstalledOn);
                // Minutes left of a 14,400-minute (10-day) window; for example, an install 3.5
                // days ago gives 14,400 - 5,040 = 9,360. A span too large for Int32 throws here
                // and falls to the catch.
                MinutesRemaining = ((10 * (24 * 60)) - Convert.ToInt32(timeSpan.TotalMinutes));
                // Any remainder under a full day still counts as one day.
                if (MinutesRemaining <= 0)
                    return 0;
                else if (MinutesRemaining < (24 * 60))
                    return 1;
                else
                {
                    // Integer division rounds down: 9,360 / 1,440 = 6 days.
                    var DaysRemaining = (MinutesRemaining / (24 * 60));
                    // An install date in the future gives more than 10 days, so the result is
                    // capped.
                    if (DaysRemaining > InstalledDays)
                        return InstalledDays;
                    return DaysRemaining;
                }
            }
            catch
            {
            }
            return InstalledDays;
        }

        public static bool Verify()
        {
            // A missing license file means the check fails, and Verify(KeyPath) is called only
            // once the file exists.
            var KeyPath = Path.Combine(StorageDirectory, "license.lic");
            if (File.Exists(KeyPath))
                return Verify(KeyPath);
            return false;
        }

        public static bool Verify(string KeyPath)
        {
            var data = Read(KeyPath);
            // The file needs at least 96 bytes: a 32-byte identifier block, a 32-byte encrypted
            // block and a 32-byte SHA-256 of the first 64 bytes. Any bytes after those are
            // ignored.
            if (data == null || data.Length < 96)
                return false;

            // Decrypt and verify the license components..
            var Test = GetBytes("UNLOCKED 0123456");

            // The marker string has 16 characters, so its UTF-16 form is 32 bytes, the size the
            // decrypted block must match.
            var entropy = new byte[32];
            var KeyVerification = new byte[32];
            Buffer.BlockCopy(data, 64, entropy, 0, 32);
            // Integrity check: bytes 64–95 must equal the SHA-256 of bytes 0–63.
            if (!Enumerable.SequenceEqual(entropy, Hash(data, 0, 64)))
                return false;

            Buffer.BlockCopy(data, 0, entropy, 0, 32);
            // CleanId strips the dashes, which leaves 32 hex characters (64 UTF-16 bytes); only
            // the first 32 bytes, the first 16 characters, are compared with bytes 0–31 of the
            // file.
            var Id = CleanId(GetReadableId());
            Buffer.BlockCopy(GetBytes(Id), 0, KeyVerification, 0, 32);
            if (!Enumerable.SequenceEqual(entropy, KeyVerification))
                return false;

            // Bytes 0–31, now held in entropy, serve as a 32-byte AES-256 key to decrypt bytes
            // 32–63, and the result must equal the marker bytes.
            Buffer.BlockCopy(data, 32, KeyVerification, 0, 32);
            entropy = Decrypt(KeyVerification, entropy);
            if (!Enumerable.SequenceEqual(entropy, Test))
                return false;
            return true;
        }

        /// <summary>
        /// AES-CBC with a fixed IV and no padding, so Data must be a whole number of 16-byte
        /// blocks, and the key length sets the key size. FlushFinalBlock completes the output
        /// before the MemoryStream is read.
        /// </summary>
        private static byte[] Encrypt(byte[] Data, byte[] Key)
        {
            using (var ms = new MemoryStream())
            {
                using (var aes = new AesManaged())
                {
                    byte[] IV = Encoding.ASCII.GetBytes("1234567891011121");

                    aes.Mode = CipherMode.CBC;
                    aes.KeySize = Key.Length * 8;
                    aes.Padding = PaddingMode.None;
                    using (var crypto = aes.CreateEncryptor(Key, IV))
                    {
                        using (var cs = new CryptoStream(ms, crypto, CryptoStreamMode.Write))
                        {
                            cs.Write(Data, 0, Data.Length);
                            cs.FlushFinalBlock();

                            return ms.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of Encrypt: with no padding the plaintext is as long as the input, so the
        /// output buffer is sized from the input and filled by a single Read.
        /// </summary>
        private static byte[] Decrypt(byte[] Data, byte[] Key)
        {
            byte[] destinationArray;
            int bytesRead = 0;

            using (var ms = new MemoryStream(Data))
            {
                using (var aes = new AesManaged())
                {
                    byte[] IV = Encoding.ASCII.GetBytes("1234567891011121");

                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.None;
                    using (var crypto = aes.CreateDecryptor(Key, IV))
                    {
                        using (var cs = new CryptoStream(ms, crypto, CryptoStreamMode.Read))
                        {
                            destinationArray = new byte[ms.Length];
                            bytesRead = cs.Read(destinationArray, 0, destinationArray.Length);
                        }
                    }
                    aes.Clear();
                }
            }

            return destinationArray;
        }

        private static byte[] Hash(byte[] Data)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Data);
            }
        }

        private static byte[] Hash(byte[] Data, int Offset, int Length)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Data, Offset, Length);
            }
        }

        /// <summary>
        /// Returns a constant when WMI lists at least one Win32_BaseBoard instance, and an empty
        /// string when it lists none or the query throws.
        /// </summary>
        private static string BoardId()
        {
            // Return a fixed id when a base board is present..
            try
            {
                string Id = "12345678";
                using (var mclass = new ManagementClass("Win32_BaseBoard"))
                {
                    using (var instances = mclass.GetInstances())
                    {
                        foreach (var item in instances)
                            // Return the Id..
                            return Id;
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Works like BoardId, with a different constant and the processor class.
        /// </summary>
        private static string CpuId()
        {
            // Return a fixed id when a processor is present..
            try
            {
                string Id = "87654321";
                using (var mclass = new ManagementClass("win32_processor"))
                {
                    using (var instances = mclass.GetInstances())
                    {
                        foreach (var item in instances)
                            // Return the Id..
                            return Id;
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the address of the first adapter that is up and has one of the three Ethernet
        /// types, as hex digits without separators. Returns empty when no adapter qualifies or
        /// enumeration throws.
        /// </summary>
        private static string MacAddress()
        {
            try
            {
                // Search for a suitable network adapter..
                NetworkInterface[] Adapters = NetworkInterface.GetAllNetworkInterfaces();
                for (int Ctr = 0; Ctr < Adapters.Length; Ctr++)
                {
                    NetworkInterface Nic = Adapters[Ctr];

                    // Suitable network cards must have specific status, types and speed..
                    if (Nic.OperationalStatus == OperationalStatus.Up)
                        if (Nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                            if (Nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                                Nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT ||
                                    Nic.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet)
                            {
                                return Nic.GetPhysicalAddress().ToString();
                            }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Trims the string and removes every dash, which turns a GetReadableId result into 32 hex
        /// characters; null or empty input gives an empty string.
        /// </summary>
        private static string CleanId(string Id)
        {
            if (string.IsNullOrEmpty(Id))
                return string.Empty;

            string IdString = Id.Trim();
            if (IdString.Contains('-'))
                return string.Join("", IdString.Split('-'));

            return IdString; ;
        }

        /// <summary>
        /// Shows the error modally, then ends the process through FastExit.
        /// </summary>
        private static void FailApp(string Message)
        {
            var dialog = new ExceptionDialog(Globals.ERROR_PATH_LOADING_TITLE, Globals.ERROR_PATH_LOADING_FAILURE, Message);
            dialog.ShowDialog();

            FastExit(Globals.ERROR_FATAL_EXCEPTION);
        }

        /// <summary>
        /// With no Error passed, as when called from FailApp, the exit code is
        /// Globals.EXIT_CONDITIONAL.
        /// </summary>
        private static void FastExit(string Message, Exception Error = null)
        {
            try
            {
                // Terminate the App..
                if (Error != null)
                {
                    Environment.Exit(Globals.EXIT_EXCEPTION);
                }
                else
                {
                    Environment.Exit(Globals.EXIT_CONDITIONAL);
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies the string's UTF-16 code units straight into bytes, two per character, with no
        /// Encoding object; a 16-character string gives 32 bytes.
        /// </summary>
        private static byte[] GetBytes(string Data)
        {
            byte[] buffer = new byte[Data.Length * 2];
            Buffer.BlockCopy(Data.ToCharArray(), 0, buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// The reverse of GetBytes, and it expects an even byte count.
        /// </summary>
        private static string GetString(byte[] Data)
        {
            char[] buffer = new char[Data.Length / 2];
            Buffer.BlockCopy(Data, 0, buffer, 0, Data.Length);
            return new string(buffer);
        }

        /// <summary>
        /// Reads the whole file in one call, with its length cast to int; the file is opened with
        /// read sharing so other readers can still open it.
        /// </summary>
        private static byte[] Read(string FilePath)
        {
            using (var stream = new BinaryReader(new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                return stream.ReadBytes((int)stream.BaseStream.Length);
            }
        }
    }
}
