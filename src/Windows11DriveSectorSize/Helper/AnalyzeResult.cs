/*
 * Outcome of an analysis: ready, a drive sector size too big, or Windows too old.
 */
namespace Windows11DriveSectorSize.Helper
{
    public enum AnalyzeResult
    {
        Ok,
        SectorSizeTooBig,
        WindowsTooOld
    }
}
