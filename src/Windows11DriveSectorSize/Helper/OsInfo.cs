/*
 * Classifies the running Windows version from the build number that WMI's Win32_OperatingSystem
 * class reports. An async wrapper runs the query on the thread pool for UI callers.
 */
using System.Management;
using System.Threading.Tasks;

namespace Windows11DriveSectorSize.Helper
{
    public class OsInfo
    {
        internal async Task<OsVersion> GetCurrentOsVersionAsync()
        {
            return await Task.Run(() => GetCurrentOsVersion());
        }

        internal OsVersion GetCurrentOsVersion()
        {
            // Builds below 10000, or from 30000 up, leave this Unknown, which the view models
            // report as a Windows version that is too old.
            var osVersion = OsVersion.Unknown;
            using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
            {
                ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
                if (managementObjectCollection != null)
                {
                    // If several instances come back, the last one's build decides the result.
                    foreach (ManagementObject managementObject in managementObjectCollection)
                    {
                        // Version has the form major.minor.build, so element 2 is the build; for
                        // example "10.0.19045" gives 19045, which maps to Windows10.
                        int buildNumber = int.Parse(managementObject["Version"].ToString().Split('.')[2]);
                        if (buildNumber >= 10000 && buildNumber < 20000)
                        {
                            osVersion = OsVersion.Windows10;
                        }
                        if (buildNumber >= 20000 && buildNumber < 30000)
                        {
                            osVersion = OsVersion.Windows11;
                        }
                    }
                }
            }

            return osVersion;
        }
    }
}
