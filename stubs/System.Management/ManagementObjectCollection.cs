// Stand-in for WMI's ManagementObjectCollection: the objects a ManagementObjectSearcher found.
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// Unlike the WMI class, this stub implements neither IEnumerable nor IDisposable; foreach
    /// works only through GetEnumerator.
    /// </summary>
    public class ManagementObjectCollection
    {
        private readonly IList<ManagementBaseObject> _managementObjects;

        internal ManagementObjectCollection(IList<ManagementBaseObject> managementObjects)
        {
            _managementObjects = managementObjects;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(_managementObjects.GetEnumerator());
        }

        public class ManagementObjectEnumerator : IDisposable
        {
            private readonly IEnumerator<ManagementBaseObject> _enumerator;

            internal ManagementObjectEnumerator(IEnumerator<ManagementBaseObject> enumerator)
            {
                _enumerator = enumerator;
            }

            public ManagementBaseObject Current
            {
                get { return _enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Dispose()
            {
                _enumerator.Dispose();
            }
        }
    }
}
