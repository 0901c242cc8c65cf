/*
 * A tray (notification area) icon view model exposes commands that show, hide and describe the
 * main window, and that end the application. Show and About build a minimized MainWindow when none
 * is set, publish a navigation message through the default messenger, and then call Show on
 * Application.Current.MainWindow. Hide clears that property, so the next Show or About builds a
 * fresh window. Before navigating home, Show checks whether a named Windows service is installed
 * and stopped, and starts it if so. About reads the license object that the constructor caches.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;
using Common.Messaging;
using BravoLio.Bridge.Model;
using BravoLio.ViewModel.Content.Shared;
using Common;
using Common.Workflow;

namespace BravoLio.ViewModel
{
    public sealed class NotifyIconViewModel : ConsumerToolViewModel
    {
        /// <summary>
        /// Win32 show command value that restores a minimized window to its normal size and
        /// position.
        /// </summary>
        const uint SW_RESTORE = 0x09;

        #region Private Constants & Member Vars

        /// <summary>
        /// Win32 ShowWindow; despite its name, the second argument is a show command such as
        /// SW_RESTORE.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr hWnd, uint Msg);

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Set once in the constructor and read by AboutCommand to prefix both version lines.
        /// </summary>
        private License buildLicense;

        #endregion Private Constants & Member Vars

        #region Public Constructors

        public NotifyIconViewModel()
        {
            // Always create license reference when constructed
            BravoLio.Model.BuildLicenseMap.InitLicense();
            // InitLicense runs first so the map's License is initialized before it is cached here.
            buildLicense = BravoLio.Model.BuildLicenseMap.License;

        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// ShowWindowCommand creation
        /// </summary>
        public ICommand ShowWindowCommand
        {
            get
            {
                // Each read of the property returns a new command instance; none is stored.
                return new DelegateCommandNotifyIcon
                {
                    CommandAction = () =>
                    {
                        if (Application.Current.MainWindow != null)
                        {
                            Application.Current.MainWindow.WindowState = WindowState.Normal;

                        }
                        else
                        {
                            // The instance is not kept in a variable. The Show calls below reach
                            // it only through Application.Current.MainWindow.
                            new MainWindow {IsMinimized = true};
                        }

                        // Scans every installed service for an exact, case-sensitive name match;
                        // null means the service is not installed.
                        var service =
                            ServiceController.GetServices().FirstOrDefault(sc => sc.ServiceName == "SelriMexProductionToolTestDataService");

                        // With no service installed, the window is still shown on the home view.
                        if (service == null)
                        {
                            Messenger.DefaultMessenger.Publish(MessageKeys.NAV_CHANGE_CONTENT,
                                      new NavigationMessage(ContentViews.HomeView, null));
                            Application.Current.MainWindow.Show();
                            return;
                        }
                        // Only the Stopped state triggers a start; Running, Paused and pending
                        // states fall through to the final navigation below.
                        if (service.Status == ServiceControllerStatus.Stopped)
                        {
                            try
                            {
                                service.Start();
                                // WaitForStatus blocks the UI thread until the service reports
                                // Running or the timeout passes; TimeSpan.FromSeconds(180000)
                                // is 50 hours.
                                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(180000));

                            }
                            catch (Exception)
                            {
                                // The rethrow keeps the original stack trace, so a failed start or
                                // wait leaves the command before any navigation or Show.
                                throw;
                            }
                            Messenger.DefaultMessenger.Publish(MessageKeys.NAV_CHANGE_CONTENT,
                                        new NavigationMessage(ContentViews.HomeView, null));
                            Application.Current.MainWindow.Show();

                            return;
                        }
                        // Reached when the service exists but is not stopped; all three exits
                        // publish the same HomeView message before showing.
                        Messenger.DefaultMessenger.Publish(MessageKeys.NAV_CHANGE_CONTENT,
                                     new NavigationMessage(ContentViews.HomeView, null));
                        Application.Current.MainWindow.Show();
                    }
                };
            }

            set
            {

            }
        }

        /// <summary>
        /// HideWindowCommand command
        /// </summary>
        public ICommand HideWindowCommand
        {
            get
            {
                return new DelegateCommandNotifyIcon
                {
                    CommandAction = () =>
                    {
                        // The window is only hidden, not closed. Clearing MainWindow makes
                        // CanExecute false until Show or About builds a new window.
                        Application.Current.MainWindow.Visibility = Visibility.Hidden;
                        Application.Current.MainWindow = null;
                    },
                    CanExecuteFunc = () => Application.Current.MainWindow != null
                };
            }

        }

        /// <summary>
        /// AboutCommand creation
        /// </summary>
        public ICommand AboutCommand
        {
            get
            {
                return new DelegateCommandNotifyIcon
                {
                    CommandAction = () =>
                    {

                        var version = Assembly.GetExecutingAssembly().GetName().Version;
                        // When the user confirms the dialog, ReturnMessage navigates back to
                        // GetMappedContentView, which is HomeView, with the default workflow under
                        // the APP_USER_CONFIRMED key.
                        DialogMessageInfo dialog = new DialogMessageInfo()
                        {
                            Message =
                                    "Application Version: " + buildLicense.LicenseKey + @" v" + Convert.ToString(version) + "\n" +
                                    "Test Service Version: " + buildLicense.LicenseKey + @" Tsvc v1.0.0.0",
                            Title = "About Application & Test Service Version",
                            ReturnMessage =
                                new NavigationMessage(this.GetMappedContentView(), null)
                                {Workflow = WorkflowTypes.Default},
                            ReturnMessageKey = MessageKeys.APP_USER_CONFIRMED
                        };

                        if (Application.Current.MainWindow == null)
                        {
                            // As in ShowWindowCommand, WPF sets Application.Current.MainWindow
                            // to the first window constructed while it is null.
                            new MainWindow {IsMinimized = true};
                        }

                        // The dialog is published through the messenger as the information view,
                        // carrying the DialogMessageInfo built above.
                        Messenger.DefaultMessenger.Publish(MessageKeys.NAV_CHANGE_DIALOG,
                            new NavigationMessage(DialogViews.Information, dialog));
                        // MainWindow is null after HideWindowCommand runs, so a new one is
                        // built above before this line.
                        Application.Current.MainWindow.Show();
                    }
                };
            }
        }

        /// <summary>
        /// ExitApplicationCommand command creation
        /// </summary>
        public ICommand ExitApplicationCommand
        {
            get
            {
                return new DelegateCommandNotifyIcon
                {
                    CommandAction = () =>
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo();

                        startInfo.CreateNoWindow = true;
                        // CreateNoWindow only takes effect when UseShellExecute is false, so no
                        // console window appears for TASKKILL.
                        startInfo.UseShellExecute = false;

                        startInfo.FileName = "TASKKILL";
                        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        // /F forces termination, /IM selects every process with the image name
                        // BravoLio.exe, and /T also ends their child processes.
                        startInfo.Arguments = @"/F /IM BravoLio.exe /T";


                        // The returned Process is not waited on; the command returns as soon as
                        // TASKKILL is launched.
                        Process.Start(startInfo);

                    }
                };
            }
        }

        #endregion Public Properties

        /// <summary>
        /// View Mapping implementation.
        /// </summary>
        /// <returns><see cref='ContentViews'/>.</returns>
        public override BravoLio.Bridge.Model.ContentViews GetMappedContentView()
        {
            // Gives the HomeView as the view that AboutCommand's dialog returns to.
            return BravoLio.Bridge.Model.ContentViews.HomeView;
        }
    }

    /// <summary>
    /// Specifies something which a command to do when it is executed.
    /// </summary>
    public class DelegateCommandNotifyIcon : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>The action.</value>
        public Action CommandAction { get; set; }

        /// <summary>
        /// Gets or sets the function that determines whether
        /// this command can execute in its current state.
        /// </summary>
        /// <value>The function.</value>
        public Func<bool> CanExecuteFunc { get; set; }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">Unused.</param>
        public void Execute(Object parameter)
        {
            // Throws NullReferenceException if CommandAction was never set; the parameter is
            // ignored.
            CommandAction();
        }

        /// <summary>
        /// Determines if the command can be executed.
        /// </summary>
        /// <param name="parameter">Unused.</param>
        public Boolean CanExecute(Object parameter)
        {
            // With no CanExecuteFunc the command is always enabled. HideWindowCommand sets one so
            // that it is disabled while MainWindow is null.
            return CanExecuteFunc == null ? true : CanExecuteFunc();
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // The command never raises this event itself. Handlers go to
            // CommandManager.RequerySuggested, so WPF re-evaluates CanExecute when it suggests a
            // requery, for example after input or focus changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion
    }
}
