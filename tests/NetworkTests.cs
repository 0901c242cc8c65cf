using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common.DTO;
using Common.Net;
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
        private readonly string folder = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
        private readonly int port;
        private AssetServer server;

        public NetworkTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Put("users.txt", "tester:secret");
            server = new AssetServer(folder, port);
            Connect("secret");
        }

        public void Dispose()
        {
            NetworkCommunicator.DisposeDefaultCommunicator();
            server.Dispose();
            Directory.Delete(folder, true);
        }

        private void Connect(string password)
        {
            NetworkCommunicator.DisposeDefaultCommunicator();
            NetworkCommunicator.InitializeDefaultCommunicator(new NetworkCommunicationSettings(password)
            {
                BaseUri = "http://127.0.0.1:" + port + "/",
                UserName = "tester"
            });
        }

        private void Put(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, path)));
            File.WriteAllText(Path.Combine(folder, path), text);
        }

        private string Stored(string path)
        {
            return File.ReadAllText(Path.Combine(folder, path));
        }

        /// <summary>
        /// A crash report (008's App) goes through UploadObjectAsync with no login. A TrackingInfo
        /// takes the same path but cannot be built here: it reads the entry assembly, which a
        /// test host lacks.
        /// </summary>
        [Fact]
        public void CrashReportIsUploadedWithoutLogin()
        {
            var done = new ManualResetEventSlim();
            NetworkCommunicatorEventArgs result = null;
            NetworkCommunicator.DefaultCommunicator.Completed += (s, e) => { result = e; done.Set(); };

            NetworkCommunicator.DefaultCommunicator.UploadObjectAsync(new Crash(new VersionInfo { MajorVersion = 1 }, new InvalidOperationException("boom"), new[] { 1234 }, "N/A"));

            Assert.True(done.Wait(10000));
            Assert.Null(result.Exception);
            Assert.Contains("boom", Stored("reports/Crash/1.json"));
        }
    }
}
