/*
 * A dialog shown after a download finishes. Its OK button closes the dialog, launches the
 * installer package at a fixed path, and then ends the whole process with exit code -1.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BravoLio.View
{
    /// <summary>
    /// Interaction logic for ServiceDownloadComplete.xaml
    /// </summary>
    public partial class ServiceDownloadComplete : Window
    {
        private MainWindow _mainWindow;

        public ServiceDownloadComplete(MainWindow mainWindow)
        {
            InitializeComponent();
            _mainWindow = mainWindow;
        }
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            System.Diagnostics.Process.Start(@"C:\ProgramData\SelriMex\Downloads\ReleaseTestService.msi");
            System.Environment.Exit(-1);
        }
    }
}
