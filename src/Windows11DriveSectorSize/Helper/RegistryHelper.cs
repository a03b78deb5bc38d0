/*
 * Reads and changes the registry values this tool depends on: ForcedPhysicalSectorSizeInBytes
 * under the stornvme device parameters key, a RunOnce entry that relaunches an application, and a
 * startup flag in a SQL Server service's ImagePath. Each async method runs its synchronous
 * counterpart on the thread pool so the WPF caller stays responsive. Every key is under
 * HKEY_LOCAL_MACHINE and is opened for writing, even where the method only reads.
 */
using Microsoft.Win32;
using System.Linq;
using System.Threading.Tasks;

namespace Windows11DriveSectorSize.Helper
{
    public class RegistryHelper
    {
        internal async Task<bool> IsPhysicalSectorSizeKeyExistingAsync()
        {
            return await Task.Run(() => IsPhysicalSectorSizeKeyExisting());
        }

        internal async Task<string[]> GetPhysicalSectorSizeKeyValueAsync()
        {
            return await Task.Run(() => GetPhysicalSectorSizeKeyValue());
        }

        internal async Task CreatePhysicalSectorSizeKeyAsync()
        {
            await Task.Run(() => CreatePhysicalSectorSizeKey());
        }

        internal async Task DeletePhysicalSectorSizeKeyAsync()
        {
            await Task.Run(() => DeletePhysicalSectorSizeKey());
        }

        internal async Task RunApplicationAfterRestartAsync(string applicationPath, string keyName)
        {
            await Task.Run(() => RunApplicationAfterRestart(applicationPath, keyName));
        }

        internal async Task AddT1800SqlFlagAsync()
        {
            await Task.Run(() => AddT1800SqlFlag());
        }

        /// <summary>
        /// True only when the key exists and contains the value, whatever the value holds; a
        /// missing key gives false rather than an exception.
        /// </summary>
        bool IsPhysicalSectorSizeKeyExisting()
        {
            string physicalSectorSizeKey = @"SYSTEM\CurrentControlSet\Services\stornvme\Parameters\Device";
            var stornvmeParametersDevice = Registry.LocalMachine.OpenSubKey(physicalSectorSizeKey, true);
            if (stornvmeParametersDevice != null && stornvmeParametersDevice.GetValueNames().Contains("ForcedPhysicalSectorSizeInBytes"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        string[] GetPhysicalSectorSizeKeyValue()
        {
            string physicalSectorSizeKey = @"SYSTEM\CurrentControlSet\Services\stornvme\Parameters\Device";
            var stornvmeParametersDevice = Registry.LocalMachine.OpenSubKey(physicalSectorSizeKey, true);
            if (stornvmeParametersDevice != null && stornvmeParametersDevice.GetValueNames().Contains("ForcedPhysicalSectorSizeInBytes"))
            {
                // The value is expected to be a multi-string; any other registry type makes the
                // as-cast return null, which callers must handle.
                return stornvmeParametersDevice.GetValue("ForcedPhysicalSectorSizeInBytes") as string[];
            }
            // A missing key or value yields an empty array, not null.
            return new string[0];
        }
        void CreatePhysicalSectorSizeKey()
        {
            string physicalSectorSizeKey = @"SYSTEM\CurrentControlSet\Services\stornvme\Parameters\Device";
            var stornvmeParametersDevice = Registry.LocalMachine.CreateSubKey(physicalSectorSizeKey);
            // An existing value is left untouched whatever it holds, so repeated calls never
            // overwrite it; the analyzers check its contents separately.
            if (!stornvmeParametersDevice.GetValueNames().Contains("ForcedPhysicalSectorSizeInBytes"))
            {
                stornvmeParametersDevice.SetValue("ForcedPhysicalSectorSizeInBytes", new string[] { "* 4095" });
            }
        }

        void DeletePhysicalSectorSizeKey()
        {
            string physicalSectorSizeKey = @"SYSTEM\CurrentControlSet\Services\stornvme\Parameters\Device";
            var stornvmeParametersDevice = Registry.LocalMachine.OpenSubKey(physicalSectorSizeKey, true);
            if (stornvmeParametersDevice != null && stornvmeParametersDevice.GetValueNames().Contains("ForcedPhysicalSectorSizeInBytes"))
            {
                stornvmeParametersDevice.DeleteValue("ForcedPhysicalSectorSizeInBytes");
            }
        }

        void RunApplicationAfterRestart(string applicationPath, string keyName)
        {
            string subKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce";
            var key = Registry.LocalMachine.OpenSubKey(subKey, true);
            // An existing entry with the same name is kept, so a second call does not replace its
            // path.
            if (!key.GetValueNames().Contains(keyName))
            {
                key.SetValue(keyName, applicationPath, RegistryValueKind.String);
            }
        }

        void AddT1800SqlFlag()
        {
            string sqlPath = @"SYSTEM\CurrentControlSet\Services\MSSQL$RENRARAV19";
            var sqlParameter = Registry.LocalMachine.OpenSubKey(sqlPath, true);
            // Nothing changes when the service key has no ImagePath value.
            if (sqlParameter.GetValueNames().Contains("ImagePath"))
            {
                string value = sqlParameter.GetValue("ImagePath").ToString();
                // The substring test keeps the append idempotent: "...\sqlservr.exe" becomes
                // "...\sqlservr.exe -T1800" on the first call and stays that way on later calls.
                if (!value.Contains("-T1800"))
                {
                    value = value + " -T1800";
                    sqlParameter.SetValue("ImagePath", value);
                }
            }
        }
    }
}
