// Stand-in for WMI's ManagementObject: the kind of object a ManagementObjectSearcher finds.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(IDictionary<string, object> properties) : base(properties)
        {
        }
    }
}
