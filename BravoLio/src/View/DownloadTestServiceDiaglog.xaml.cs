using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Timers;
using System.Windows.Threading;

namespace BravoLio.View
{
    /// <summary>
    /// Dialog shown while the test service is downloaded.
    /// </summary>
    public partial class DownloadTestServiceDialog : Window
    {
       /// <summary>
       /// This holds the main window handed in by the caller for the life of the dialog.
       /// </summary>
       private MainWindow _mainWindow = null;
         #region constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mainWindow"></param>
        public DownloadTestServiceDialog(MainWindow mainWindow)
        {
            InitializeComponent();
            _mainWindow = mainWindow;
        }

        #endregion constructor

        /// <summary>
        /// Once the MainWindow is finished loading...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
