/*
 * Checks that RestartPcAsync starts shutdown with a restart flag and the given timeout. The test
 * puts the stubs folder first on PATH and then reads the log that the stub writes.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Windows11DriveSectorSize.Helper;
using Xunit;

namespace Windows11DriveSectorSize.Tests
{
    // Runs stubs/shutdown.exe, which writes its arguments to SHUTDOWN_LOG and never restarts this machine.
    public class CommandHelperTests
    {
        [Fact]
        public async Task RestartPcRunsShutdownWithTheTimeout()
        {
            // Five parent steps lead from the test build's output folder to the top-level stubs
            // folder.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs"));
            string log = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // With stubs first on PATH, a lookup of shutdown by name finds the stub before any
            // other.
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("SHUTDOWN_LOG", log);

            await new CommandHelper().RestartPcAsync(2);
            // Waits until the log exists and is non-empty, at most 100 × 100 ms = 10 s, since the
            // started process may still be writing.
            for (int i = 0; i < 100 && (!File.Exists(log) || new FileInfo(log).Length == 0); i++)
            {
                Thread.Sleep(100);
            }
            // The 2 passed to RestartPcAsync appears after -t, following the restart flag -r.
            Assert.Equal("-r -t 2" + Environment.NewLine, File.ReadAllText(log));
        }
    }
}
