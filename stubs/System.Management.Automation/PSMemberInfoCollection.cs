// Stand-in for PowerShell's PSMemberInfoCollection: an object's members by name, null for a name it lacks.
using System.Collections.Generic;

namespace System.Management.Automation
{
    public class PSMemberInfoCollection<T> where T : PSMemberInfo
    {
        private readonly Dictionary<string, T> _members = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string name, T member)
        {
            _members[name] = member;
        }

        public T this[string name]
        {
            get
            {
                _members.TryGetValue(name, out T member);
                return member;
            }
        }
    }
}
