/*
 * Drives the CNX firmware updater and the adapter factory against SimulatedDevice codecs plugged
 * under vendor id Vid. Update wires the updater's progress, success and failure events, starts the
 * update, and blocks until one of the end events fires. Both end handlers disconnect, so every
 * version check after an update reconnects first. A second update uses a new updater, because
 * handlers added by Update stay attached to the first one.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Common;
using Common.ApiDevices.Cnx;
using Common.ApiDevices.TwoPointFive;
using EliteUSB;
using SolraVel;
using Xunit;

namespace Tests
{
    public class DeviceTests
    {
        private const int Vid = 0x10F5;

        /// <summary>
        /// The image is an ASCII text file. Its first line carries the version the codec reports
        /// after a successful flash.
        /// </summary>
        private static string WriteImage(string content)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content, Encoding.ASCII);
            return path;
        }

        /// <summary>Runs one CNX update through SolraVel's updater; returns the failure text, or null on success.</summary>
        private static string Update(CnxFirmwareUpdater updater, string image, List<float> progress)
        {
            string failure = null;
            // The update ends on another path; whichever of the success and failure handlers fires
            // disconnects and then sets this event.
            ManualResetEvent ended = new ManualResetEvent(false);
            // Progress can arrive on another thread, so the list is locked here and wherever the
            // callers read it.
            updater.OnProgressUpdate += p => { lock (progress) progress.Add(p); };
            updater.OnUpdateSuccess += s => { updater.Disconnect(); ended.Set(); };
            updater.OnUpdateFailure += s => { failure = s; updater.Disconnect(); ended.Set(); };
            updater.DoFirmwareUpdate(image);
            // Ten seconds without an end event fails the test instead of hanging it.
            Assert.True(ended.WaitOne(10000));
            return failure;
        }

        [Fact]
        public void CnxUpdateFlashesTheCodecWhichThenReportsTheImageVersionAndABadImageFails()
        {
            SimulatedDevice codec = SimulatedDevice.Plug(Vid, 0x2183);
            string image = WriteImage("CXFW 02-05-01\n" + new string('x', 5000));
            try
            {
                CnxFirmwareUpdater updater = new CnxFirmwareUpdater();
                List<float> progress = new List<float>();
                Assert.True(updater.ConnectToDevice(0x2183, Vid));
                // A freshly plugged codec reports 01-00-00.
                Assert.Equal("01-00-00", updater.GetCurrentFirmwareVersionString());

                Assert.Null(Update(updater, image, progress));

                // The last progress value may still be on its way after the success event, so the
                // test polls up to 5 s for it to reach 1.
                Assert.True(SpinWait.SpinUntil(() => { lock (progress) return progress.Count > 0 && progress[progress.Count - 1] == 1f; }, 5000));
                lock (progress) Assert.All(progress, p => Assert.InRange(p, 0f, 1f));
                // Reconnects because the success handler disconnected.
                Assert.True(updater.ConnectToDevice(0x2183, Vid));
                Assert.Equal("02-05-01", updater.GetCurrentFirmwareVersionString());

                // a bad image ends in OnUpdateFailure and the codec keeps its version
                File.WriteAllText(image, "not a codec image\n", Encoding.ASCII);
                // A new updater, so the first one's handlers, which would set the old event and
                // capture the old variables, stay out of this run.
                CnxFirmwareUpdater second = new CnxFirmwareUpdater();
                Assert.True(second.ConnectToDevice(0x2183, Vid));
                // A failure text, not null, marks the failed update.
                Assert.NotNull(Update(second, image, new List<float>()));
                Assert.True(second.ConnectToDevice(0x2183, Vid));
                Assert.Equal("02-05-01", second.GetCurrentFirmwareVersionString());
            }
            finally
            {
                codec.Unplug();
                File.Delete(image);
            }
        }

        [Fact]
        public void CnxValidVersionDependsOnTheCodecType()
        {
            SimulatedDevice codec = SimulatedDevice.Plug(Vid, 0x2185);
            codec.CnxFirmwareVersion = "03-01-00";
            codec.CnxPatchVersion = "00-07-02";
            CnxFirmwareUpdater updater = new CnxFirmwareUpdater();
            // Each call sets the codec type before reconnecting, so the updater reads the type
            // again on connect.
            string ValidVersion(int codecType)
            {
                codec.CnxDeviceType = codecType;
                Assert.True(updater.ConnectToDevice(0x2185, Vid));
                return updater.GetCurrentValidVersionString();
            }
            try
            {
                Assert.Equal("00-07-02", ValidVersion(1));  // analog handset: its patch version
                Assert.Equal("03-01-00", ValidVersion(3));  // Cygnet USB device: its firmware version
                Assert.Equal("00-00-02", ValidVersion(2));  // Calbelia base: a fixed string
            }
            finally
            {
                codec.Unplug();
            }
        }

        [Fact]
        public void FactoryCreatesTheAdapterMappedToAnIdAndRefusesExplicitlyUnsupportedProductIds()
        {
            // The second argument is the bootloader flag, which comes back as IsBootloader.
            ICommonDeviceAdapter headset = CommonDeviceAdapterFactory.CreateAdapter(CommonDeviceAdapterIds.S6XMinusRx, true);
            Assert.IsType<S6XMinusRx>(headset);
            Assert.Equal(CommonDeviceAdapterIds.S6XMinusRx, headset.AdapterId);
            Assert.True(headset.IsBootloader);
            Assert.IsType<S6XMinusTx_HID>(CommonDeviceAdapterFactory.CreateAdapter(CommonDeviceAdapterIds.S6XMinusTx_HID, false));
            Assert.IsType<Dagger>(CommonDeviceAdapterFactory.CreateAdapter(CommonDeviceAdapterIds.Dagger, false));

            // Product id 544 is on the explicit refusal list, and Dagger's id is not.
            Assert.True(CommonDeviceAdapterFactory.IsDeviceExplicitlyNotSupported(544));
            Assert.False(CommonDeviceAdapterFactory.IsDeviceExplicitlyNotSupported(new Dagger().ApplicationId));
        }
    }
}
