/*
 * Decides synchronously whether the machine is blocked for a SQL Server installation. Only Windows
 * 11 with a boot-disk physical sector size above 4096 bytes yields SectorSizeTooBig.
 */
namespace Windows11DriveSectorSize.Helper
{
    internal static class Decider
    {
        internal static SqlServerInstallationProblem IsComputerReadyForInstallation()
        {
            var osInfo = new OsInfo();
            var driveInfo = new DriveInfo();
            if (osInfo.GetCurrentOsVersion() == OsVersion.Windows11 && driveInfo.GetPhysicalSectorSize() > 4096)
            {
                return SqlServerInstallationProblem.SectorSizeTooBig;
            }
            return SqlServerInstallationProblem.None;
        }
    }
}
