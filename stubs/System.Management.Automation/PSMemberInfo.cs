// Stand-in for PowerShell's PSMemberInfo: a member of a PSObject and its value.
namespace System.Management.Automation
{
    public class PSMemberInfo
    {
        internal PSMemberInfo(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
