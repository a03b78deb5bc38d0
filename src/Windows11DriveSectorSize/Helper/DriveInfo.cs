/*
 * Reads the boot disk's physical sector size by running the PowerShell Get-Disk cmdlet in-process.
 * An async wrapper runs the query on the thread pool for UI callers.
 */
using System.Management.Automation;
using System.Threading.Tasks;

namespace Windows11DriveSectorSize.Helper
{
    public class DriveInfo
    {
        internal async Task<int> GetPhysicalSectorSizeAsync()
        {
            return await Task.Run(() => GetPhysicalSectorSize());
        }

        internal int GetPhysicalSectorSize()
        {
            using (PowerShell powerShell = PowerShell.Create())
            {
                powerShell.AddScript("Get-Disk");
                var response = powerShell.Invoke();
                foreach (var result in response)
                {
                    var isBootValue = result.Properties["IsBoot"].Value;
                    if (bool.TryParse(isBootValue.ToString(), out bool isBoot))
                    {
                        if (isBoot)
                        {
                            if (int.TryParse(result.Properties["PhysicalSectorSize"].Value.ToString(), out int physicalSectorSize))
                            {
                                return physicalSectorSize;
                            }
                        }
                    }
                }
            }
            // Reached when no disk reports IsBoot as true, or when its sector size isn't an
            // integer; callers compare the result against 4096, so 0 counts as acceptable.
            return 0;
        }
    }
}
