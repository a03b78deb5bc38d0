// Stand-in for Windows PowerShell: it runs only Get-Disk, with one PSObject per disk listed in the environment
// variable GET_DISK, disks separated by ';', each a space-separated list of Name=Value
// (for example "IsBoot=False PhysicalSectorSize=512;IsBoot=True PhysicalSectorSize=16384"), and no disks when it is unset.
using System.Collections.ObjectModel;

namespace System.Management.Automation
{
    public class PowerShell : IDisposable
    {
        private string _script;

        private PowerShell()
        {
        }

        public static PowerShell Create()
        {
            return new PowerShell();
        }

        public PowerShell AddScript(string script)
        {
            _script = script;
            return this;
        }

        public Collection<PSObject> Invoke()
        {
            if (!string.Equals(_script, "Get-Disk", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("This stand-in runs only Get-Disk.");
            }
            var disks = new Collection<PSObject>();
            string getDisk = Environment.GetEnvironmentVariable("GET_DISK");
            if (getDisk != null)
            {
                foreach (string disk in getDisk.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var properties = new PSMemberInfoCollection<PSPropertyInfo>();
                    foreach (string property in disk.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] nameAndValue = property.Split(new[] { '=' }, 2);
                        // Values stay strings here, whereas the real Get-Disk gives
                        // PhysicalSectorSize as a number and IsBoot as a Boolean.
                        properties.Add(nameAndValue[0], new PSPropertyInfo(nameAndValue[1]));
                    }
                    disks.Add(new PSObject(properties));
                }
            }
            return disks;
        }

        public void Dispose()
        {
        }
    }
}
