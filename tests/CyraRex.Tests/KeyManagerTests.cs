using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CyraRex.Initialize.Controller;
using CyraRex.Initialize.Model;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// 006's KeyManager as StartUp.CheckKey asks it: the key file, the installation key entered for a new key, the
    /// registration and the trial. No valid key is made here.
    /// </summary>
    public class KeyManagerTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("cyrarex-key-").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void NoKeyFileAndAnInstallationKeyThatDoesNotCheckOutAreRefused()
        {
            var error = "earlier error";
            Assert.False(new KeyManager(Path.Combine(_folder, "missing.xek")).KeyExistsAndIsValid(ref error));
            Assert.Equal(string.Empty, error);

            // EnterKey: an installation key ends in its four-digit checksum; one that does not check out makes no key.
            Assert.False(new KeyManager(null).CreateKey("MASTERKEY-TEST", "TEST-TEST-TEST-XXXX", ref error, _folder));
            Assert.Equal("Error: Invalid key.", error);
            Assert.Empty(Directory.GetFiles(_folder));
        }

        [Fact]
        public void AnUnregisteredKeyIsRefusedAndItsTrialIsOverAfterFiveDays()
        {
            var file = Path.Combine(_folder, "trial.xek");
            foreach (var (daysAgo, insideTestPeriod, daysLeft) in new[] { (2, true, 3), (6, false, -1) })
            {
                // A key file holding only its creation date: no keys, no registration.
                using (var stream = File.Create(file))
                {
                    new BinaryFormatter().Serialize(stream, new Key { Created = DateTime.Now.AddDays(-daysAgo) });
                }
                var keyManager = new KeyManager(file);
                var error = string.Empty;

                Assert.False(keyManager.CheckRegistration(ref error));
                Assert.Equal((insideTestPeriod, daysLeft), (keyManager.InsideTestPeriod, keyManager.DaysLeft));
            }
        }
    }
}
