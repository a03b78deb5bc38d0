// Stand-in for WMI's ManagementObjectSearcher: it answers only the query OsInfo asks, from the environment variable
// WINDOWS_VERSION (for example 10.0.22631), with no object when that variable is unset.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string _queryString;

        public ManagementObjectSearcher(string queryString)
        {
            _queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            if (!string.Equals(_queryString, "SELECT * FROM Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("This stand-in answers only SELECT * FROM Win32_OperatingSystem.");
            }
            var managementObjects = new List<ManagementBaseObject>();
            string version = Environment.GetEnvironmentVariable("WINDOWS_VERSION");
            if (version != null)
            {
                managementObjects.Add(new ManagementObject(new Dictionary<string, object> { { "Version", version } }));
            }
            return new ManagementObjectCollection(managementObjects);
        }

        public void Dispose()
        {
        }
    }
}
