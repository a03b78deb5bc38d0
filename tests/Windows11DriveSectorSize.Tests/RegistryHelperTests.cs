/*
 * Exercises RegistryHelper on three places under HKLM: the stornvme device value
 * ForcedPhysicalSectorSizeInBytes, the RunOnce key, and a SQL Server service's ImagePath. The
 * static constructor builds these keys once per run. The instance constructor, which xunit calls
 * before each test, removes the sector-size value so that every test starts without it. Tests call
 * the helper and then read the keys back directly.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Threading.Tasks;
using Windows11DriveSectorSize.Helper;
using Xunit;

namespace Windows11DriveSectorSize.Tests
{
    // Runs on Mono's registry emulation in a fresh temporary folder, never in this machine's own store.
    // The tests of this class share that store, and xunit runs them one after another.
    public class RegistryHelperTests
    {
        private const string DeviceKey = @"SYSTEM\CurrentControlSet\Services\stornvme\Parameters\Device";
        private const string RunOnceKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce";
        private const string SqlKey = @"SYSTEM\CurrentControlSet\Services\MSSQL$RENRARAV19";
        private const string SectorSizeValue = "ForcedPhysicalSectorSizeInBytes";
        /// <summary>
        /// The expected result of the T1800 test is this exact string with " -T1800" appended.
        /// </summary>
        private const string ImagePath = @"""C:\Program Files\Microsoft SQL Server\MSSQL15.RENRARAV19\MSSQL\Binn\sqlservr.exe"" -sRENRARAV19";

        private readonly RegistryHelper _registryHelper = new RegistryHelper();
        /// <summary>
        /// Opened writable so that tests can set and delete the value directly.
        /// </summary>
        private readonly RegistryKey _device;

        static RegistryHelperTests()
        {
            // Outside Mono this type is null and the throw fails every test in the class, so the
            // machine's real registry is not touched.
            if (Type.GetType("Mono.Runtime") == null)
            {
                throw new PlatformNotSupportedException("These tests need Mono's registry emulation.");
            }
            string store = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(store);
            // Set before any Registry access in this class, so Mono keeps its store in the new
            // temporary folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", store);
            Registry.LocalMachine.CreateSubKey(DeviceKey).Close();
            Registry.LocalMachine.CreateSubKey(RunOnceKey).Close();
            Registry.LocalMachine.CreateSubKey(SqlKey).SetValue("ImagePath", ImagePath);
        }

        public RegistryHelperTests()
        {
            // CreateSubKey also recreates the device key after a test has deleted the whole key.
            _device = Registry.LocalMachine.CreateSubKey(DeviceKey);
            // Passing false makes deleting an absent value a no-op instead of an error.
            _device.DeleteValue(SectorSizeValue, false);
        }

        [Fact]
        public async Task SetWritesTheKeyUnlessAnotherValueIsThereAndRegistersTheRestart()
        {
            // A value that is already present, here "* 8192", must survive
            // CreatePhysicalSectorSizeKeyAsync unchanged.
            _device.SetValue(SectorSizeValue, new[] { "* 8192" });
            await _registryHelper.CreatePhysicalSectorSizeKeyAsync();
            Assert.Equal(new[] { "* 8192" }, _device.GetValue(SectorSizeValue));

            _device.DeleteValue(SectorSizeValue);
            // With the value gone, the helper writes a one-element multi-string "* 4095".
            await _registryHelper.CreatePhysicalSectorSizeKeyAsync();
            Assert.True(await _registryHelper.IsPhysicalSectorSizeKeyExistingAsync());
            Assert.Equal(new[] { "* 4095" }, _device.GetValue(SectorSizeValue));

            // The RunOnce value is named by the second argument and holds the path given first.
            await _registryHelper.RunApplicationAfterRestartAsync(@"C:\Kem\Windows11DriveSectorSize.exe", "Renrara.Kem.InstallAnalyzer");
            Assert.Equal(@"C:\Kem\Windows11DriveSectorSize.exe", Registry.LocalMachine.OpenSubKey(RunOnceKey).GetValue("Renrara.Kem.InstallAnalyzer"));
        }

        [Fact]
        public async Task ShowReturnsTheValueOrAnEmptyArray()
        {
            // A missing value gives an empty array, not null.
            Assert.Empty(await _registryHelper.GetPhysicalSectorSizeKeyValueAsync());

            _device.SetValue(SectorSizeValue, new[] { "* 4095" });
            Assert.Equal(new[] { "* 4095" }, await _registryHelper.GetPhysicalSectorSizeKeyValueAsync());
        }

        [Fact]
        public async Task DeleteRemovesTheKey()
        {
            _device.SetValue(SectorSizeValue, new[] { "* 4095" });
            await _registryHelper.DeletePhysicalSectorSizeKeyAsync();
            Assert.False(await _registryHelper.IsPhysicalSectorSizeKeyExistingAsync());
        }

        [Fact]
        public async Task WithoutTheDeviceKeyThereIsNoValueAndSetCreatesTheKey()
        {
            // With the whole device key removed, the check gives false, the read gives an empty
            // array, and the delete must not throw.
            Registry.LocalMachine.DeleteSubKeyTree(DeviceKey);
            Assert.False(await _registryHelper.IsPhysicalSectorSizeKeyExistingAsync());
            Assert.Empty(await _registryHelper.GetPhysicalSectorSizeKeyValueAsync());
            await _registryHelper.DeletePhysicalSectorSizeKeyAsync();

            await _registryHelper.CreatePhysicalSectorSizeKeyAsync();
            // A fresh OpenSubKey is used because _device still refers to the deleted key.
            Assert.Equal(new[] { "* 4095" }, Registry.LocalMachine.OpenSubKey(DeviceKey).GetValue(SectorSizeValue));
        }

        [Fact]
        public async Task AddT1800SqlFlagAppendsTheFlagOnce()
        {
            // After two calls, ImagePath ends with a single -T1800, so the helper does not append
            // the flag when it is already there.
            await _registryHelper.AddT1800SqlFlagAsync();
            await _registryHelper.AddT1800SqlFlagAsync();
            Assert.Equal(ImagePath + " -T1800", Registry.LocalMachine.OpenSubKey(SqlKey).GetValue("ImagePath"));
        }
    }
}
