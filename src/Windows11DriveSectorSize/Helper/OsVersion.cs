/*
 * Windows release found on the machine; the tests expect 6.3.9600 to give Unknown.
 */
namespace Windows11DriveSectorSize.Helper
{
    public enum OsVersion
    {
        Unknown,
        Windows10,
        Windows11
    }
}
