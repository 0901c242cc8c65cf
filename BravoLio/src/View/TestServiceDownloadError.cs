/*
 * A download error dialog that keeps the main window passed to it in a field; its OK button only
 * closes the dialog and leaves the application running.
 */
using System.Windows;
using System.Windows.Controls;

namespace BravoLio.View
{
    /// <summary>
    /// Interaction logic for TestServiceDownloadError.xaml
    /// </summary>
    public partial class TestServiceDownloadError : Window
    {
        private MainWindow _mainWindow;

        public TestServiceDownloadError(MainWindow mainWindow)
        {
            InitializeComponent();
            _mainWindow = mainWindow;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
