/*
 * Tests OsInfo, DriveInfo and Decider by setting environment variables and then comparing the
 * version, sector size or problem each one returns. Each test sets its variables just before the
 * call it checks. The first two tests await async helpers, and Decider is called synchronously.
 */
using System;
using System.Threading.Tasks;
using Windows11DriveSectorSize.Helper;
using Xunit;

namespace Windows11DriveSectorSize.Tests
{
    // Runs on the stand-ins in stubs/: WINDOWS_VERSION is what WMI answers, GET_DISK the disks Get-Disk lists.
    // The tests of this class share those variables, and xunit runs them one after another.
    public class AnalysisTests
    {
        /// <summary>
        /// The cases cover a Windows 10 build, a Windows 11 build, and an older version that should
        /// map to neither.
        /// </summary>
        [Theory]
        [InlineData("10.0.19045", OsVersion.Windows10)]
        [InlineData("10.0.22631", OsVersion.Windows11)]
        [InlineData("6.3.9600", OsVersion.Unknown)]
        public async Task OsInfoTellsTheWindowsVersionByItsBuildNumber(string version, OsVersion osVersion)
        {
            Environment.SetEnvironmentVariable("WINDOWS_VERSION", version);
            Assert.Equal(osVersion, await new OsInfo().GetCurrentOsVersionAsync());
        }

        /// <summary>
        /// A 512-byte non-boot disk comes before the boot disk, so 16384 proves that only the boot
        /// disk counts. With no boot disk listed, the expected answer is 0.
        /// </summary>
        [Theory]
        [InlineData("IsBoot=False PhysicalSectorSize=512;IsBoot=True PhysicalSectorSize=16384", 16384)]
        [InlineData("IsBoot=False PhysicalSectorSize=512", 0)]
        public async Task DriveInfoGivesTheBootDisksSectorSizeOrZero(string disks, int physicalSectorSize)
        {
            Environment.SetEnvironmentVariable("GET_DISK", disks);
            Assert.Equal(physicalSectorSize, await new DriveInfo().GetPhysicalSectorSizeAsync());
        }

        /// <summary>
        /// Both cases use the same 16384-byte boot disk, so the Windows version alone decides
        /// whether SectorSizeTooBig is reported.
        /// </summary>
        [Theory]
        [InlineData("10.0.22631", SqlServerInstallationProblem.SectorSizeTooBig)]
        [InlineData("10.0.19045", SqlServerInstallationProblem.None)]
        public void DeciderFindsTheSectorSizeTooBigOnWindows11Only(string version, SqlServerInstallationProblem problem)
        {
            Environment.SetEnvironmentVariable("WINDOWS_VERSION", version);
            Environment.SetEnvironmentVariable("GET_DISK", "IsBoot=True PhysicalSectorSize=16384");
            Assert.Equal(problem, Decider.IsComputerReadyForInstallation());
        }
    }
}
