/*
 * Main WPF window whose constructor only builds the markup-defined content.
 */
using System.Windows;

namespace Outlook_2010_Task_Button
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Loads the XAML and binds named elements before the window is used.
            InitializeComponent();
        }
    }
}
