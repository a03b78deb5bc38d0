/*
 * Problem found before a SQL Server installation: none, or a sector size too big.
 */
namespace Windows11DriveSectorSize.Helper
{
    public enum SqlServerInstallationProblem
    {
        None,
        SectorSizeTooBig
    }
}
