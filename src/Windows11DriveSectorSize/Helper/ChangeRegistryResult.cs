/*
 * Result of a registry change, with None kept apart from success and from failure.
 */
namespace Windows11DriveSectorSize.Helper
{
    public enum ChangeRegistryResult
    {
        None,
        Ok,
        Error
    }
}
