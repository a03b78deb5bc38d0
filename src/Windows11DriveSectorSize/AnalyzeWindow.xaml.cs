/*
 * Code-behind for the analysis window; it only loads the window's XAML layout.
 */
using System.Windows;

namespace Windows11DriveSectorSize
{
    public partial class AnalyzeWindow : Window
    {
        public AnalyzeWindow()
        {
            InitializeComponent();
        }
    }
}
