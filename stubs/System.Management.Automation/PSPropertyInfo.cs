// Stand-in for PowerShell's PSPropertyInfo: a property of a PSObject.
namespace System.Management.Automation
{
    public class PSPropertyInfo : PSMemberInfo
    {
        internal PSPropertyInfo(object value) : base(value)
        {
        }
    }
}
