/*
 * Starts the WPF application by loading AnalyzeWindow.xaml as its first window.
 */
using System;
using System.Windows;

namespace Windows11DriveSectorSize
{
    public class App : Application
    {
        public App()
        {
            StartupUri = new Uri("AnalyzeWindow.xaml", UriKind.Relative);
        }
    }
}
