/*
 * Shows a window defined in markup whose only code-behind behaviour is closing itself from its OK
 * handler.
 */
using BravoLio.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BravoLio.View
{
    public partial class InvalidTestReport : Window
    {
        #region constructor

        public InvalidTestReport()
        {
            InitializeComponent();
        }

        #endregion constructor

        /// <summary>
        /// When the window was opened with ShowDialog, Close returns control to the caller.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // close it
            this.Close();
        }
    }
}
