/*
 * Runs a WPF application that refuses to start a second copy, sets up licensing, networking and
 * device services before the main window appears, and turns any unhandled UI-thread exception into
 * a crash report and an immediate exit. On startup, a background thread prepares a folder queue on
 * disk while the UI thread checks the single-instance mutex and then starts the services. The
 * mutex is a static field, so it is created and claimed as soon as the class is first used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using BravoLio.Bridge.Model;
using BravoLio.Model;
using Common;
using Common.Net;

namespace BravoLio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Created with initial ownership; if another process already holds this name, this process
        /// does not get ownership, which VerifyOnlyInstance then detects.
        /// </summary>
        private static Mutex Mutex = new Mutex(true, "{5D6A78AA-EB6F-4CF7-A14E-83DCCF99D93F}");  //A unique id for mutex

        private static void VerifyOnlyInstance()
        {
            // A zero timeout makes this return at once: true when this process owns the mutex,
            // false when another instance holds it.
            if (!Mutex.WaitOne(TimeSpan.Zero, true))
            {
                MessageBox.Show("Another instance of this application is already running.", "Ear Force Audio Hub");
                Environment.Exit(-1);
            }
        }

        private void App_Startup(object sender, StartupEventArgs args)
        {
            // Marked as background so this thread cannot keep the process alive after the
            // application shuts down.
            new System.Threading.Thread(new System.Threading.ThreadStart(generateFileQueue)) { IsBackground = true }.Start();

            VerifyOnlyInstance();

            StartServices();
        }

        /// <summary>
        /// The licence and its settings, the security provider, the network, the CNX communicator
        /// and the devices. Runs before WPF builds MainWindow, whose RootViewModel then receives
        /// the messages and the devices.
        /// </summary>
        private void StartServices()
        {
            BuildLicenseMap.InitLicense();
            // Each allowed device id becomes an adapter, ids with no adapter are dropped, and the
            // set keeps each application id once; an empty allowed list gives an empty set.
            var licensedApplicationIds = new HashSet<int>(BuildLicenseMap.License.AllowedDevices
                .Select(id => CommonDeviceAdapterFactory.CreateAdapter(id, false))
                .Where(adapter => adapter != null)
                .Select(adapter => adapter.ApplicationId));
            BuildLicenseMap.ApplySettingsToBuild(licensedApplicationIds, true);
            WorkflowFactory.SecurityProvider = BuildLicenseMap.ToSecurityProvider();

            // The server address of this installation replaces the entry's fixed one when it is set.
            ApplicationSettings.NetworkInfo network = ApplicationSettings.Current.NetworkSettings;
            string serverUri = BravoLio.Properties.Settings.Default.ServerUri;
            // MaxConcurrentRequests is narrowed to short, so a setting above 32767 does not keep
            // its value.
            NetworkCommunicator.InitializeDefaultCommunicator(new NetworkCommunicationSettings(BuildConfig.GetNetworkPassword(network.Identifier))
            {
                Protocol = network.Protocol,
                BaseUri = string.IsNullOrEmpty(serverUri) ? network.Uri : serverUri,
                UserName = network.UserName,
                MaxConcurrentRequests = (short)network.MaxConcurrentRequests
            });
            CNXHelper.InitializeDefaultCommunicator();
            CommonDeviceManager.InitDefaultManager();
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            var defaultNetworkCommunicator = Common.Net.NetworkCommunicator.DefaultCommunicator;

            // A report is sent only when a default communicator exists, which is not the case if
            // the failure happens before StartServices creates one.
            if (defaultNetworkCommunicator != null)
            {
                var appVersionInfo = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                //\/\/ Report crash to the Common.DTO.Crash
                defaultNetworkCommunicator.UploadObjectAsync(new Common.DTO.Crash(new Common.DTO.VersionInfo()
                {
                    MajorVersion = appVersionInfo.Major,
                    MinorVersion = appVersionInfo.Minor,
                    ReleaseVersion = appVersionInfo.Build
                }, e.Exception, ViewModel.RootViewModel.GetConnectedDeviceApplicationIds(), "N/A"));
            }

            MessageBox.Show("An unexpected application error occurred.  App will close upon confirmation.", "Ear Force Audio Hub");
            Environment.Exit(-1);
            e.Handled = true;
        }

        /// <summary>
        /// Builds the queue only when the data queue folder is missing: it creates the folder, an
        /// XML file holding QueueTest with one empty Product element and an empty SystemLogs.txt,
        /// then removes the service queue folder with all its contents. An existing folder is left
        /// untouched.
        /// </summary>
        protected void generateFileQueue()
        {
            string production_service_filequeue = "C:\\ProgramData\\SelriMex\\Shared\\ProductionTestServiceDataQueue\\";
            string production_filequeue = "C:\\ProgramData\\SelriMex\\Shared\\ProductionTestDataQueue\\";

            try
            {
                //Check the filequeue is exists.
                if (Directory.Exists(production_filequeue) == false)
                {
                    //create File queue
                    Directory.CreateDirectory(production_filequeue);

                    //create Queue xml file
                    System.Xml.Linq.XDocument doc = new System.Xml.Linq.XDocument(
                      new System.Xml.Linq.XElement("QueueTest", new System.Xml.Linq.XElement("Product")
                      ));

                    doc.Save(production_filequeue + "ProductionTestServiceQueue.xml");

                    //create System queue
                    File.Create(production_filequeue + "SystemLogs.txt").Dispose();

                    //Delete service file queue
                    if (Directory.Exists(production_service_filequeue))
                    {
                        Directory.Delete(production_service_filequeue, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the background thread just ends.
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Starts the helper executable only when no process with that name is running and the file
        /// exists at the fixed path; GetProcessesByName takes the name without the .exe extension.
        /// </summary>
        protected void CheckProdTestServiceIsInstalled()
        {
            //Check the production test service is running
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName("PTTestServiceUIHidden");

            if (processes.Length == 0)
            {
                string path = @"C:\Program Files (x86)\SelriMex\Production Tools Test Service\PTTestServiceUIHidden.exe";

                if (File.Exists(path))
                {
                    System.Diagnostics.Process.Start(@"C:\Program Files (x86)\SelriMex\Production Tools Test Service\PTTestServiceUIHidden.exe");
                }
            }
        }

    }
}
