/*
 * Restarts the computer by launching shutdown.exe with a restart delay in seconds. The async
 * wrapper runs the launch on the thread pool via Task.Run.
 */
using System.Diagnostics;
using System.Threading.Tasks;

namespace Windows11DriveSectorSize.Helper
{
    public class CommandHelper
    {
        internal async Task RestartPcAsync(int timeoutBeforShutdown)
        {
            await Task.Run(() => RestartPc(timeoutBeforShutdown));
        }

        private void RestartPc(int timeoutBeforShutdown)
        {
            Process.Start("shutdown.exe", "-r -t " + timeoutBeforShutdown.ToString());
        }
    }
}
