// Stand-in for PowerShell's PSObject: one object of a command's output, with its properties.
namespace System.Management.Automation
{
    public class PSObject
    {
        internal PSObject(PSMemberInfoCollection<PSPropertyInfo> properties)
        {
            Properties = properties;
        }

        public PSMemberInfoCollection<PSPropertyInfo> Properties { get; }
    }
}
