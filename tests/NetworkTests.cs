/*
 * Runs the network workflow nodes against a local AssetServer that serves a temporary folder on a
 * free loopback port. Each test instance builds its own folder and server, then points the static
 * default NetworkCommunicator at it as user "tester". Dispose tears down the communicator, the
 * server and the folder, in that order. Put writes files where the server serves them and Stored
 * reads what the server saved, so tests arrange and check server state through the file system.
 * Run wraps the given nodes in one Workflow and waits up to 20 seconds for it on a pool thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.DTO;
using Common.Net;
using Common.Workflow;
using Common.Workflow.Messages;
using Common.Workflow.Nodes;
using EliteUSB;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The network jobs against the stand-in server on 127.0.0.1. One class, so its tests run one
    /// at a time: they share NetworkCommunicator.DefaultCommunicator.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, named by a fresh GUID, so tests do not see each
        /// other's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
        private readonly int port;
        private AssetServer server;

        public NetworkTests()
        {
            // Binding to port 0 lets the OS pick a free port, and the listener is stopped at once
            // so AssetServer can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // users.txt is written before the server starts, and its credentials match the user
            // name and password that Connect passes.
            Put("users.txt", "tester:secret");
            server = new AssetServer(folder, port);
            // Connect only configures the communicator; no login happens here.
            Connect("secret");
        }

        public void Dispose()
        {
            // The static communicator goes first so the next test can install a fresh one; the
            // folder is deleted only after the server is gone.
            NetworkCommunicator.DisposeDefaultCommunicator();
            server.Dispose();
            Directory.Delete(folder, true);
        }

        private void Connect(string password)
        {
            // The default communicator is static and shared, so the old one is disposed before a
            // new one with the given password is installed.
            NetworkCommunicator.DisposeDefaultCommunicator();
            NetworkCommunicator.InitializeDefaultCommunicator(new NetworkCommunicationSettings(password)
            {
                BaseUri = "http://127.0.0.1:" + port + "/",
                UserName = "tester"
            });
        }

        private void Put(string path, string text)
        {
            // Creates any missing parent folders, so nested paths such as files/Data/a.bin can be
            // written in one call.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, path)));
            File.WriteAllText(Path.Combine(folder, path), text);
        }

        private string Stored(string path)
        {
            return File.ReadAllText(Path.Combine(folder, path));
        }

        /// <summary>
        /// Runs the nodes as one workflow and returns its events; the last is Finished or Errored.
        /// </summary>
        private static List<WorkFlowEventArgs> Run(WorkflowContext context, params WorkflowNode[] nodes)
        {
            var events = new List<WorkFlowEventArgs>();
            var workflow = new Workflow(new LinkedList<WorkflowNode>(nodes), context);
            workflow.WorkflowChanged += (s, e) => { lock (events) events.Add(e); };
            // The workflow runs on a pool thread, and if it has not returned within 20 seconds the
            // assertion fails rather than blocking the test.
            Assert.True(Task.Run(() => workflow.Run()).Wait(20000));
            // Copies the list under the lock so callers can enumerate it while late events are
            // still being added.
            lock (events) return events.ToList();
        }

        private static List<WorkFlowEventArgs> Run(params WorkflowNode[] nodes)
        {
            // Nodes that need no device get a context with a null device.
            return Run(new WorkflowContext(null), nodes);
        }

        private static CommonDevice PlugDevice(out SimulatedDevice simulated)
        {
            ICommonDeviceAdapter adapter = CommonDeviceAdapterFactory.CreateAdapter(CommonDeviceAdapterIds.Elite820_Rx, false);
            simulated = SimulatedDevice.Plug(adapter.VendorId, adapter.ApplicationId);
            return new CommonDevice(adapter);
        }

        /// <summary>
        /// The four flags are ORed and cast to short because AssetDownloader takes its asset
        /// selection as a short.
        /// </summary>
        private const short DeviceAssets = (short)(AssetDownloader.ProductAssetMask.Firmware | AssetDownloader.ProductAssetMask.EEProm
            | AssetDownloader.ProductAssetMask.VoicePrompt | AssetDownloader.ProductAssetMask.Image);

        [Fact]
        public void AssetDownloaderHandsTheDeviceAssetsOnAsTheMainSource()
        {
            CommonDevice device = PlugDevice(out SimulatedDevice simulated);
            try
            {
                int id = device.PropertyContainer.ApplicationId;
                // Server layout used here: files/<kind>/<application id>.<extension> for plain
                // assets and products/<application id>/<name>.json for product metadata.
                Put("files/Firmware/" + id + ".vtbhex", "firmware");
                Put("files/EEProm/" + id + ".binary", "eeprom");
                // The VoicePrompt metadata names the file to fetch under files/VoicePrompt, so the
                // prompt bytes come from prompts-2.bin rather than from a file named after the id.
                Put("products/" + id + "/VoicePrompt.json", "{\"StoragePath\":\"prompts-2.bin\"}");
                Put("files/VoicePrompt/prompts-2.bin", "prompts");
                Put("files/Icon/" + id + ".png", "image");
                // Removes any local copy of the icon left in the shared data folder, so the result
                // does not depend on earlier runs.
                File.Delete(Path.Combine(FileLocations.SharedDataPath, id + ".png"));
                var downloader = new AssetDownloader(device, DeviceAssets, WorkflowTolerance.None);
                // The downloader is also the context's asset source, which is how its results
                // become reachable through GetAssetSourceByKey.
                var context = new WorkflowContext(device, downloader);

                Assert.Equal(WorkflowEventType.Finished, Run(context, downloader).Last().EventType);

                // "MAIN" is the key under which the downloader's assets are found in the context.
                IWorkflowAssetSource main = context.GetAssetSourceByKey("MAIN");
                Assert.Equal(new[] { "firmware", "eeprom", "prompts", "image" },
                    new[] { main.Firmware, main.EEProm, main.VoicePrompt, main.Image }.Select(Encoding.ASCII.GetString));
                Assert.Equal("prompts-2.bin", main.VoicePromptInfo.StoragePath);
            }
            finally
            {
                simulated.Unplug();
            }
        }

        /// <summary>
        /// As in the driver-install workflow: the support links come from the MAIN source, then the
        /// driver installer is fetched with progress.
        /// </summary>
        [Fact]
        public void LargeAssetDownloaderFetchesTheDriverWithProgress()
        {
            CommonDevice device = PlugDevice(out SimulatedDevice simulated);
            try
            {
                // The support metadata holds one URI keyed x64, and the large downloader reports
                // it back later, so the two nodes share this data through the context.
                Put("products/" + device.PropertyContainer.ApplicationId + "/Support.json", "{\"SupportUris\":[{\"UriKey\":\"x64\",\"Uri\":\"http://drivers/x64\"}]}");
                var driver = new byte[300000];
                // A fixed seed keeps the 300000-byte payload the same on every run.
                new Random(7).NextBytes(driver);
                // The server-side file name follows the bitness of the running OS.
                var driverPath = Path.Combine(folder, "files/Driver", Environment.Is64BitOperatingSystem ? "WinUsbDriverInstallerx64.msi" : "WinUsbDriverInstallerx86.msi");
                Directory.CreateDirectory(Path.GetDirectoryName(driverPath));
                File.WriteAllBytes(driverPath, driver);
                var assets = new AssetDownloader(device, (short)AssetDownloader.ProductAssetMask.SupportInfo, WorkflowTolerance.None);
                var large = new LargeAssetDownloader(device, LargeAssetDownloader.LargeAssetType.Driver, WorkflowTolerance.None);

                // An uploader node waiting on the shared communicator takes the same driver file.
                var uploader = new LargeAssetUploader(device, LargeAssetUploader.LargeAssetType.Driver, WorkflowTolerance.None);
                var uploaded = new ManualResetEventSlim();
                uploader.NodeChanged += (s, e) => { if (e.EventType == WorkflowEventType.Finished) uploaded.Set(); };
                // The uploader runs on its own context, started before the workflow, and signals
                // completion through its NodeChanged event.
                uploader.Start(new WorkflowContext(device));

                var events = Run(new WorkflowContext(device, assets), assets, large);

                Assert.Equal(WorkflowEventType.Finished, events.Last().EventType);
                Assert.True(uploaded.Wait(5000));
                Assert.Equal(driver, uploader.FileBytes);
                Assert.Equal("http://drivers/x64", large.SupportInfo.SupportUris.Single().Uri);
                Assert.Equal(driver, large.FileBytes);
                var progress = events.Where(e => e.Node == large && e.EventType == WorkflowEventType.Progress).Select(e => e.Progress).ToList();
                // Requires more than two progress events, each no lower than the one before it,
                // checked pairwise by zipping the list with itself shifted by one.
                Assert.True(progress.Count > 2 && progress.Zip(progress.Skip(1), (a, b) => a <= b).All(x => x));
            }
            finally
            {
                simulated.Unplug();
            }
        }

        [Fact]
        public void StorageDownloaderListsTheStorageAndDownloadsAFile()
        {
            Put("files/Data/a.bin", "first");
            Put("files/Data/b.bin", "second");
            // Without a file name the node lists the storage; with one it downloads that file.
            var list = new StorageDownloader(StorageType.Data, WorkflowTolerance.None);
            var file = new StorageDownloader(StorageType.Data, WorkflowTolerance.None, "b.bin");

            // Both nodes run in one workflow, the listing first and then the file.
            Assert.Equal(WorkflowEventType.Finished, Run(list, file).Last().EventType);

            Assert.Equal(new[] { "a.bin", "b.bin" }, list.StorageList);
            Assert.Equal("second", Encoding.ASCII.GetString(file.StorageFile.FileBytes));
            // The downloaded file is also written to the shared data folder under its own name.
            Assert.Equal("second", File.ReadAllText(Path.Combine(FileLocations.SharedDataPath, "b.bin")));
        }

        /// <summary>
        /// The upload logs in first; after a server restart the old token answers 401 and the
        /// delete logs in again.
        /// </summary>
        [Fact]
        public void StorageModifierUploadsAndDeletesAfterLoggingInAgainOn401()
        {
            // The upload source lives outside the served folder under a GUID name, and the server
            // stores it under that same file name.
            var local = Path.Combine(Path.GetTempPath(), "upload-" + Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllText(local, "uploaded");
            var name = Path.GetFileName(local);
            try
            {
                // The communicator installed by the constructor has not logged in yet, so the
                // create below must log in first.
                Assert.False(NetworkCommunicator.DefaultCommunicator.IsAuthenticated());
                Assert.Equal(WorkflowEventType.Finished, Run(new StorageModifier(StorageType.Data, WorkflowTolerance.None, DUDOperation.Create, local)).Last().EventType);
                Assert.Equal("uploaded", Stored("files/Data/" + name));

                // The same folder and port are reused, so the file uploaded above is still there
                // to delete.
                server.Dispose();
                server = new AssetServer(folder, port);
                Assert.Equal(WorkflowEventType.Finished, Run(new StorageModifier(StorageType.Data, WorkflowTolerance.None, DUDOperation.Delete, name)).Last().EventType);
                Assert.False(File.Exists(Path.Combine(folder, "files/Data", name)));
            }
            finally
            {
                File.Delete(local);
            }
        }

        [Fact]
        public void WaveDriverVersionProcessReadsTheServersDriverVersion()
        {
            Put("system/DriverVersion.json", "{\"MajorVersion\":1,\"MinorVersion\":2,\"ReleaseVersion\":3,\"OptionalVersion\":4}");

            WorkFlowEventArgs last = Run(new WaveDriverVersionProcess()).Last();

            Assert.Equal(WorkflowEventType.Finished, last.EventType);
            // The four version fields come back joined with dots by ToString.
            Assert.Equal("1.2.3.4", ((WaveDriverInfoMessage)last.Message).DriverVersion.ToString());

            // With no driver version on the server the node errors instead of finishing.
            File.Delete(Path.Combine(folder, "system/DriverVersion.json"));
            last = Run(new WaveDriverVersionProcess()).Last();
            Assert.Equal(WorkflowEventType.Errored, last.EventType);
        }

        /// <summary>
        /// A wrong password and a file missing on the server each end the node with Errored.
        /// </summary>
        [Fact]
        public void WrongPasswordAndMissingFileEndInErrored()
        {
            CommonDevice device = PlugDevice(out SimulatedDevice simulated);
            try
            {
                // Only the EEPROM asset is placed on the server; the Firmware file is missing,
                // which gives the 404.
                Put("files/EEProm/" + device.PropertyContainer.ApplicationId + ".binary", "eeprom");
                var downloader = new AssetDownloader(device, (short)(AssetDownloader.ProductAssetMask.Firmware | AssetDownloader.ProductAssetMask.EEProm), WorkflowTolerance.None);
                WorkFlowEventArgs missing = Run(new WorkflowContext(device, downloader), downloader).Last();
                Assert.Equal(WorkflowEventType.Errored, missing.EventType);
                // The node's exception is the WebException itself, and its response carries the
                // HTTP status.
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)((WebException)missing.Message.Exception).Response).StatusCode);
            }
            finally
            {
                simulated.Unplug();
            }

            // Installs a new default communicator whose password does not match users.txt.
            Connect("wrong");
            var local = Path.Combine(folder, "local.bin");
            File.WriteAllText(local, "data");
            WorkFlowEventArgs refused = Run(new StorageModifier(StorageType.Data, WorkflowTolerance.None, DUDOperation.Create, local)).Last();
            Assert.Equal(WorkflowEventType.Errored, refused.EventType);
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)((WebException)refused.Message.Exception).Response).StatusCode);
            // The refused upload leaves no files/Data folder on the server.
            Assert.False(Directory.Exists(Path.Combine(folder, "files/Data")));
        }

        /// <summary>
        /// A crash report (BravoLio's App) goes through UploadObjectAsync with no login. A TrackingInfo
        /// takes the same path but cannot be built here: it reads the entry assembly, which a
        /// test host lacks.
        /// </summary>
        [Fact]
        public void CrashReportIsUploadedWithoutLogin()
        {
            var done = new ManualResetEventSlim();
            NetworkCommunicatorEventArgs result = null;
            // The handler captures the completion arguments and releases the wait below.
            NetworkCommunicator.DefaultCommunicator.Completed += (s, e) => { result = e; done.Set(); };

            // UploadObjectAsync returns before the upload ends, hence the wait on done.
            NetworkCommunicator.DefaultCommunicator.UploadObjectAsync(new Crash(new VersionInfo { MajorVersion = 1 }, new InvalidOperationException("boom"), new[] { 1234 }, "N/A"));

            Assert.True(done.Wait(10000));
            Assert.Null(result.Exception);
            // The server stored the report as JSON under reports/Crash, and the exception message
            // appears in it.
            Assert.Contains("boom", Stored("reports/Crash/1.json"));
        }
    }
}
