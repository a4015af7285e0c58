using System;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using ScanX.Helpers;
using Xunit;

namespace ScanX.Tests
{
    public class ActivationManagerTests
    {
        [Fact]
        public void GetReadableId_IsFourGroupsOfEightHexDigits_AndStable()
        {
            var Id = ActivationManager.GetReadableId();

            Assert.Matches(new Regex("^[0-9A-F]{8}(-[0-9A-F]{8}){3}$"), Id);
            Assert.Equal(Id, ActivationManager.GetReadableId());
        }

        [Fact]
        public void Verify_RefusesShortFile_WrongHash_AndOtherMachinesId()
        {
            var Short = new byte[95];

            var WrongHash = new byte[96];
            WrongHash[0] = 1;

            // A correct hash over 64 bytes of zeroes, which are not this machine's id..
            var OtherMachine = new byte[96];
            using (var sha = SHA256.Create())
                Buffer.BlockCopy(sha.ComputeHash(OtherMachine, 0, 64), 0, OtherMachine, 64, 32);

            foreach (var Data in new[] { Short, WrongHash, OtherMachine })
            {
                var FilePath = Path.GetTempFileName();
                try
                {
                    File.WriteAllBytes(FilePath, Data);
                    Assert.False(ActivationManager.Verify(FilePath));
                }
                finally
                {
                    File.Delete(FilePath);
                }
            }
        }

        [Fact]
        public void Verify_IsFalse_WithoutLicenseInStorage()
        {
            var Saved = ActivationManager.StorageDirectory;
            var Directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);
            try
            {
                ActivationManager.StorageDirectory = Directory;
                Assert.False(ActivationManager.Verify());
            }
            finally
            {
                ActivationManager.StorageDirectory = Saved;
                System.IO.Directory.Delete(Directory, true);
            }
        }
    }
}
