/*
 * An error dialog that keeps the main window passed to it in a field; its OK button only closes
 * the dialog and leaves the rest of the application running.
 */
using System.Windows;
using System.Windows.Controls;

namespace BravoLio.View
{
    /// <summary>
    /// Interaction logic for TestServiceCommonError.xaml
    /// </summary>
    public partial class TestServiceCommonError : Window
    {
        private MainWindow _mainWindow;

        public TestServiceCommonError(MainWindow mainWindow)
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
