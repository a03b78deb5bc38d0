// Stand-in for WMI's ManagementBaseObject: a WMI object's properties by name.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly IDictionary<string, object> _properties;

        internal ManagementBaseObject(IDictionary<string, object> properties)
        {
            _properties = properties;
        }

        public object this[string propertyName]
        {
            // An unknown name throws KeyNotFoundException here, not ManagementException as in WMI.
            get { return _properties[propertyName]; }
        }
    }
}
