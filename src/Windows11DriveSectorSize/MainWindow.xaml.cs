/*
 * Code-behind for the main window; it only loads the window's XAML layout.
 */
using System.Windows;

namespace Windows11DriveSectorSize
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
