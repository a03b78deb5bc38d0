/*
 * Starts the WPF App; a first argument of /main opens MainWindow instead of the start window App
 * sets.
 */
using System;

namespace Windows11DriveSectorSize
{
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var app = new App();
            if (args.Length > 0 && args[0] == "/main")
            {
                app.StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
            }
            app.Run();
        }
    }
}
