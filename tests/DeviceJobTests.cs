/*
 * Runs the device jobs as workflows against simulated USB devices and checks what those devices
 * end up holding or reporting. Most tests plug simulated devices through Plug, which records them
 * so Dispose can unplug whichever are still on the bus after the test, and wraps the same adapter
 * in a CommonDevice. Run hands the nodes to the shared WorkflowManager as one workflow and blocks
 * until it reports Finished or Errored. Finished additionally demands success and the type of the
 * last message. The static constructor starts the device manager and the CNX communicator once for
 * the whole class, so that state is shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BravoLio.Model;
using Common;
using Common.ApiDevices.Cnx;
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
    /// <summary>The device jobs of Common, run as workflows on simulated devices.</summary>
    public class DeviceJobTests : IDisposable
    {
        /// <summary>
        /// Vendor id for devices plugged directly by id rather than through an adapter; also given
        /// to simulated bootloaders as their application vendor.
        /// </summary>
        private const int Vid = 0x10F5;
        /// <summary>
        /// Every simulated device a test plugs, kept so Dispose can take them off the shared bus;
        /// it may also hold devices already unplugged.
        /// </summary>
        private readonly List<SimulatedDevice> plugged = new List<SimulatedDevice>();

        /// <summary>
        /// Runs once before the first test of the class; the managers it starts are static and stay
        /// in place across tests, so each test only adds and removes devices.
        /// </summary>
        static DeviceJobTests()
        {
            // what the program does at start: discovery of plugged devices, and the CNX communicator
            CommonDeviceManager.InitDefaultManager();
            CNXHelper.InitializeDefaultCommunicator();
        }

        /// <summary>
        /// xUnit makes a new instance per test and calls this after it. Only devices still plugged
        /// are unplugged, so calling it twice, as the firmware test does midway, raises no second
        /// PlugChanged for a device already gone.
        /// </summary>
        public void Dispose()
        {
            plugged.Where(d => d.IsPlugged).ToList().ForEach(d => d.Unplug());
        }

        /// <summary>
        /// Builds the adapter for a known product in its bootloader or application form and plugs a
        /// matching simulated device.
        /// </summary>
        private CommonDevice Plug(CommonDeviceAdapterIds id, bool bootloader, out SimulatedDevice simulated)
        {
            return Plug(CommonDeviceAdapterFactory.CreateAdapter(id, bootloader), out simulated);
        }

        /// <summary>
        /// The simulated device takes the adapter's vendor id and either its bootloader id or its
        /// application id, chosen by IsBootloader, so its ids agree with the adapter the returned
        /// CommonDevice wraps.
        /// </summary>
        private CommonDevice Plug(ICommonDeviceAdapter adapter, out SimulatedDevice simulated)
        {
            simulated = SimulatedDevice.Plug(adapter.VendorId, adapter.IsBootloader ? adapter.BootloaderId : adapter.ApplicationId, adapter.IsBootloader);
            plugged.Add(simulated);
            return new CommonDevice(adapter);
        }

        /// <summary>Runs the nodes as one workflow through the workflow manager; returns how it ended.</summary>
        private static WorkFlowEventArgs Run(WorkflowContext context, params WorkflowNode[] nodes)
        {
            Workflow workflow = new Workflow(new LinkedList<WorkflowNode>(nodes), context);
            WorkFlowEventArgs end = null;
            ManualResetEvent ended = new ManualResetEvent(false);
            // Subscribed before StartWorkflow so a workflow that ends quickly cannot finish before
            // the handler is attached; end is written on the workflow's thread and read here only
            // after the event is set.
            workflow.WorkflowChanged += (s, e) =>
            {
                if (e.EventType == WorkflowEventType.Finished || e.EventType == WorkflowEventType.Errored)
                {
                    end = e;
                    ended.Set();
                }
            };
            WorkflowManager.DefaultManager.StartWorkflow(workflow);
            // Fails the test after 60 seconds without a Finished or Errored event, before a null
            // end could be returned.
            Assert.True(ended.WaitOne(60000));
            return end;
        }

        private static T Finished<T>(CommonDevice device, params WorkflowNode[] nodes) where T : WorkflowMessage
        {
            WorkFlowEventArgs end = Run(new WorkflowContext(device), nodes);
            // The failure text is the exception carried by the ending message, if any, so an
            // errored job shows its reason in the test output.
            Assert.True(end.EventType == WorkflowEventType.Finished, end.Message?.Exception?.Message);
            // The last message must be of type T or a subtype; Assert.IsAssignableFrom returns it
            // already cast.
            return Assert.IsAssignableFrom<T>(end.Message);
        }

        /// <summary>
        /// DES with the program's Encrypt.Key and Encrypt.IV and the library defaults, CBC with
        /// PKCS7 padding. The output is the input rounded up to the next multiple of 8 bytes, with
        /// a full extra block when already aligned: 100 bytes become 104.
        /// </summary>
        private static byte[] Encrypted(byte[] plain)
        {
            using (DES des = DES.Create())
            using (ICryptoTransform encryptor = des.CreateEncryptor(Encrypt.Key, Encrypt.IV))
            {
                return encryptor.TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        /// <summary>
        /// One Intel-HEX record: byte count, 16-bit address high byte first, record type, data,
        /// then a checksum that makes all record bytes sum to zero modulo 256. Only the low 16 bits
        /// of address survive the byte casts.
        /// </summary>
        private static string HexLine(int address, int type, params byte[] data)
        {
            byte[] record = new byte[] { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type }.Concat(data).ToArray();
            // For HexLine(0, 1), the end-of-file record, the bytes are 00 00 00 01, their sum is 1
            // and the checksum is (byte)-1 = 0xFF.
            return ":" + record.BytesToHex() + ((byte)-record.Sum(b => b)).ByteToHex() + "\n";
        }

        /// <summary>An encrypted Intel-HEX image with some code and, at the version address, version 2.3.&lt;release&gt;.</summary>
        private static byte[] HexImage(byte release = 4)
        {
            // A 16-byte data record holding 1 to 16 at address 0, the bytes 2, 3, 0, release at
            // the simulated version address, and the end-of-file record. With the default release
            // 4, the jobs are expected to report 2.3.4.0.
            string hex = HexLine(0, 0, Enumerable.Range(1, 16).Select(i => (byte)i).ToArray())
                + HexLine(SimulatedDevice.FirmwareVersionAddress, 0, 2, 3, 0, release) + HexLine(0, 1);
            return Encrypted(Encoding.ASCII.GetBytes(hex));
        }

        [Fact]
        public void DeviceInfoReadsTheVersionAndPresetNamesOfAPic32DeviceAndTheVersionOfAnAvrTransmitter()
        {
            CommonDevice pic32 = Plug(CommonDeviceAdapterIds.Stealth500X_Tx, false, out SimulatedDevice pic32Simulated);
            pic32Simulated.FirmwareVersion = new[] { 1, 4, 2, 0 };
            List<string> names = new List<string>();
            // Writes a NUL-terminated name for each preset of each public preset group at its
            // start address plus the group's meta offset. The expected display names omit the "[A]
            // " prefix that is stored.
            foreach (CommonDeviceAssetGroup group in pic32.PropertyContainer.PublicAssets.Where(g => g.AssetType == DeviceAssetType.Preset))
            {
                foreach (CommonDeviceAssetItem item in group.Presets)
                {
                    int address = item.StartAddress + group.MetaAddressOffset;
                    names.Add("Preset " + address);
                    Encoding.ASCII.GetBytes("[A] " + names.Last() + "\0").CopyTo(pic32Simulated.Eeprom, address);
                }
            }

            // Only this call passes true as the third argument, and only its result is checked for
            // preset names.
            DeviceInfoMessage info = Finished<DeviceInfoMessage>(pic32, new DeviceInfoProcess(pic32, false, true, WorkflowTolerance.None));

            Assert.Equal("1.4.2.0", info.FirmwareVersion.ToString());
            // Assert.Equal compares the sequences in order, so the names must come back in the
            // order the groups and presets were enumerated above.
            Assert.Equal(names, info.Presets.Values.SelectMany(p => p).Select(p => p.DisplayName));

            CommonDevice avr = Plug(CommonDeviceAdapterIds.Gto_Tx, false, out SimulatedDevice avrSimulated);
            avrSimulated.FirmwareVersion = new[] { 1, 2, 3, 0 };
            Assert.Equal("1.2.3.0", Finished<DeviceInfoMessage>(avr, new DeviceInfoProcess(avr, false, false, WorkflowTolerance.None)).FirmwareVersion.ToString());

            // a LightXU headset is powered up first and answers its version in binary
            CommonDevice lightXU = Plug(CommonDeviceAdapterIds.S700Xv2, false, out SimulatedDevice lightXUSimulated);
            lightXUSimulated.FirmwareVersion = new[] { 2, 0, 7, 0 };
            Assert.Equal("2.0.7.0", Finished<DeviceInfoMessage>(lightXU, new DeviceInfoProcess(lightXU, false, false, WorkflowTolerance.None)).FirmwareVersion.ToString());
        }

        [Fact]
        public void FirmwareUpdateFlashesPic32Pic18AndAvrDevicesWhichThenReportTheNewVersion()
        {
            // A zero-filled 300-byte image with the version bytes at the version address. The AVR
            // case is encrypted as raw bytes, without the Intel-HEX text the other two use.
            byte[] avrImage = new byte[300];
            new byte[] { 2, 3, 0, 4 }.CopyTo(avrImage, SimulatedDevice.FirmwareVersionAddress);
            var cases = new[]
            {
                Tuple.Create(CommonDeviceAdapterIds.Stealth500X_Tx, HexImage()),
                Tuple.Create(CommonDeviceAdapterIds.Elite800_Rx, HexImage()),
                Tuple.Create(CommonDeviceAdapterIds.Gto_Tx, Encrypted(avrImage)),
            };
            foreach (var flash in cases)
            {
                CommonDevice bootloader = Plug(flash.Item1, true, out SimulatedDevice simulated);
                // Gives the simulated bootloader this product's application vendor, product id and
                // API level before the three nodes run in one workflow.
                simulated.ApplicationVendorId = Vid;
                simulated.ApplicationProductId = bootloader.PropertyContainer.ApplicationId;
                simulated.ApiLevel = bootloader.PropertyContainer.Api;

                // Flashing, resetting to the application and reading the version run in order; the
                // DeviceInfoMessage of the last node ends the workflow.
                DeviceInfoMessage info = Finished<DeviceInfoMessage>(bootloader,
                    new FirmwareUpdateProcess(bootloader, WorkflowTolerance.None, flash.Item2),
                    new ResetDeviceProcess(bootloader, WorkflowTolerance.None, ResetDeviceProcess.ResetOperation.ResetToApplication),
                    new DeviceInfoProcess(bootloader, false, false, WorkflowTolerance.None));

                Assert.Equal("2.3.4.0", info.FirmwareVersion.ToString());
            }

            // a transmitter and its headset flashed together as the Flash workflow does, each with its own image from the server
            Dispose();
            // Clearing the bus above leaves only the pair below plugged. The folder name is
            // random, so runs do not share assets.
            string folder = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
            // Binding port 0 lets the system pick a free port; the listener is stopped at once so
            // AssetServer can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (new AssetServer(folder, port))
            {
                // Points the shared network communicator at the local asset server, whose files
                // live under folder.
                NetworkCommunicator.InitializeDefaultCommunicator(new NetworkCommunicationSettings("") { BaseUri = "http://127.0.0.1:" + port + "/", MaxConcurrentRequests = 4 });
                Directory.CreateDirectory(Path.Combine(folder, "files/Firmware"));
                Task<WorkFlowEventArgs>[] pair = new[] { CommonDeviceAdapterIds.Stealth500X_Tx, CommonDeviceAdapterIds.Stealth500X_Rx }.Select((id, i) =>
                {
                    CommonDevice device = Plug(id, false, out SimulatedDevice simulated);
                    // Lets the reset at the start of the flash re-attach the device under its
                    // bootloader id.
                    simulated.BootloaderProductId = device.PropertyContainer.BootloaderId;
                    // Each product's image is stored in files/Firmware under its application id
                    // with the .vtbhex extension.
                    File.WriteAllBytes(Path.Combine(folder, "files/Firmware", device.PropertyContainer.ApplicationId + ".vtbhex"), HexImage((byte)(5 + i)));
                    AssetDownloader downloader = new AssetDownloader(device, (short)AssetDownloader.ProductAssetMask.Firmware, WorkflowTolerance.None);
                    // Each workflow runs on its own task, so both devices are flashed at the same
                    // time. FirmwareUpdateProcess is given a null image, and the downloader sits
                    // both in the context and as the first node.
                    return Task.Run(() => Run(new WorkflowContext(device, downloader), downloader,
                        new ResetDeviceProcess(device, WorkflowTolerance.None, ResetDeviceProcess.ResetOperation.PrepareForFlash),
                        new FirmwareUpdateProcess(device, WorkflowTolerance.None, null),
                        new ResetDeviceProcess(device, WorkflowTolerance.None, ResetDeviceProcess.ResetOperation.FinalizeFlash),
                        new DeviceInfoProcess(device, false, false, WorkflowTolerance.None)));
                }).ToArray();
                // Reading Result waits for each task. A failed flash yields its exception message
                // instead of a version, so the assertion output shows why.
                string[] versions = pair.Select(flash => (flash.Result.Message as DeviceInfoMessage)?.FirmwareVersion.ToString() ?? flash.Result.Message.Exception?.Message).ToArray();
                // Disposed before the assertion, so a mismatch does not leave the shared
                // communicator pointed at the server that is about to close.
                NetworkCommunicator.DisposeDefaultCommunicator();
                Assert.Equal(new[] { "2.3.5.0", "2.3.6.0" }, versions);
            }
            Directory.Delete(folder, true);

            // A three-byte image, shorter than one DES block, must end Errored without changing
            // the bootloader's flash.
            CommonDevice corrupt = Plug(CommonDeviceAdapterIds.Stealth420X_Tx, true, out SimulatedDevice untouched);
            // A copy, so the comparison after the job sees the content from before it.
            byte[] code = untouched.Flash.ToArray();
            WorkFlowEventArgs end = Run(new WorkflowContext(corrupt), new FirmwareUpdateProcess(corrupt, WorkflowTolerance.None, new byte[] { 1, 2, 3 }));
            Assert.Equal(WorkflowEventType.Errored, end.EventType);
            Assert.Equal(code, untouched.Flash);
        }

        [Fact]
        public void ResetGoesToTheBootloaderAndBackOnceTheDeviceHasReattached()
        {
            CommonDevice raptor = Plug(CommonDeviceAdapterIds.Raptor, false, out SimulatedDevice simulated);
            // Lets ResetToBootloader re-attach the device under its bootloader id.
            simulated.BootloaderProductId = raptor.PropertyContainer.BootloaderId;
            WorkflowContext context = new WorkflowContext(raptor);

            // Afterwards the context's device is checked, not raptor: once the device has
            // re-attached, context.Device must be a connected bootloader.
            Assert.Equal(WorkflowEventType.Finished, Run(context, new ResetDeviceProcess(raptor, WorkflowTolerance.None, ResetDeviceProcess.ResetOperation.ResetToBootloader)).EventType);
            Assert.True(context.Device.PropertyContainer.IsBootloader && context.Device.IsConnected);

            // The second reset starts from that bootloader device and must bring back the
            // application product id.
            Assert.Equal(WorkflowEventType.Finished, Run(context, new ResetDeviceProcess(context.Device, WorkflowTolerance.None, ResetDeviceProcess.ResetOperation.ResetToApplication)).EventType);
            Assert.False(context.Device.PropertyContainer.IsBootloader);
            Assert.Equal(raptor.PropertyContainer.ApplicationId, context.Device.ProductId);
        }

        [Fact]
        public void EEPromReaderWritesTheEepromToItsOutputFile()
        {
            CommonDevice device = Plug(CommonDeviceAdapterIds.Stealth500X_Tx, false, out SimulatedDevice simulated);
            // The values i * 7 wrap at 256; for example, i = 40 gives 280, stored as 24. All 100
            // values differ because 7 is odd.
            byte[] eeprom = Enumerable.Range(0, 100).Select(i => (byte)(i * 7)).ToArray();
            eeprom.CopyTo(simulated.Eeprom, 0x40);

            // Reads 100 raw bytes from 0x40, where the data was copied, so the output file must
            // equal those bytes exactly.
            EEPromReaderMessage read = Finished<EEPromReaderMessage>(device, new EEPromReaderProcess(device, WorkflowTolerance.None, 0x40, 100, false, EEPromReaderProcess.OutputFormat.Raw));

            Assert.Equal(eeprom, File.ReadAllBytes(read.OutputPath));
        }

        [Fact]
        public void VoicePromptUpdateStreamsThePromptsAndVerifiesTheSchemeId()
        {
            CommonDevice device = Plug(CommonDeviceAdapterIds.Elite800_Rx, false, out SimulatedDevice simulated);
            // 32 + 3 * 29 + 18 = 137 bytes, each the low byte of its index.
            byte[] prompts = Enumerable.Range(0, 32 + 3 * 29 + 18).Select(i => (byte)i).ToArray();

            Finished<WorkflowMessage>(device, new VoicePromptUpdateProcess(device, prompts, WorkflowTolerance.None, 7));

            Assert.Equal(prompts, simulated.VoicePrompts);
            // The scheme id 7 passed to the job is expected at EEPROM byte 39.
            Assert.Equal(7, simulated.Eeprom[39]);
        }

        [Fact]
        public void ExternalFlashUpdateErasesWritesAndVerifiesTheFlash()
        {
            CommonDevice device = Plug(CommonDeviceAdapterIds.Stealth420X_Tx, false, out SimulatedDevice simulated);
            // Zeroing one byte in the range past the image makes the erase visible. A fresh
            // device's flash is already 0xFF, so without this the check on bytes 100 to 299 would
            // pass with no erase.
            simulated.ExternalFlash[200] = 0;
            // Bytes 255 down to 156. The job gets them encrypted, 104 bytes with padding, yet the
            // flash must hold the 100 plain bytes.
            byte[] image = Enumerable.Range(0, 100).Select(i => (byte)(255 - i)).ToArray();

            Finished<WorkflowMessage>(device, new ExternalFlashUpdateProcess(device, Encrypted(image), false, WorkflowTolerance.None));

            Assert.Equal(image, simulated.ExternalFlash.Take(100));
            Assert.All(simulated.ExternalFlash.Skip(100).Take(200), b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void GenericCommandReadsTheReplyAndRefusesEmptyZeroAndResetCommands()
        {
            CommonDevice device = Plug(CommonDeviceAdapterIds.Raptor, false, out SimulatedDevice simulated);
            simulated.FirmwareVersion = new[] { 3, 1, 4, 0 };

            // With firmware version 3.1.4, the reply is expected to carry the digits "314" as
            // ASCII from byte 2.
            GenericCommandMessage reply = Finished<GenericCommandMessage>(device, new GenericCommandProcess(device, WorkflowTolerance.None, DiagHelper.queryVersion(), true, 0, 0));
            Assert.Equal("314", Encoding.ASCII.GetString(reply.Response, 2, 3));

            // An empty command, 64 zero bytes and the switch to the bootloader must each end
            // Errored.
            foreach (byte[] refused in new[] { new byte[0], new byte[64], DiagHelper.changeToBootloader() })
            {
                Assert.Equal(WorkflowEventType.Errored, Run(new WorkflowContext(device), new GenericCommandProcess(device, WorkflowTolerance.None, refused, false, 0, 0)).EventType);
            }
            // The pause gives a reset time to drop the device; still being connected shows the
            // bootloader command was not carried out.
            Thread.Sleep(500);
            Assert.True(device.IsConnected);
        }

        [Fact]
        public void ButtonTestReportsTheButtonsPressedOnTheDevice()
        {
            // Hypersound1000's seventh button is on bit 8.
            foreach (CommonDeviceAdapterIds id in new[] { CommonDeviceAdapterIds.Stealth500X_Tx, CommonDeviceAdapterIds.Hypersound1000_Tx })
            {
                CommonDevice device = Plug(id, false, out SimulatedDevice simulated);
                foreach (CommonDeviceButton button in device.PropertyContainer.Buttons)
                {
                    // Sets each button's bit in its byte of the simulated button report, so every
                    // button reads as pressed.
                    simulated.Buttons[button.UsbPacketIndex] |= (byte)button.BitLocation;
                }

                ButtonProgressMessage buttons = Finished<ButtonProgressMessage>(device, new ButtonTestProcess(device, WorkflowTolerance.None));

                // One handled entry is expected per button the product defines.
                Assert.Equal(device.PropertyContainer.Buttons.Count(), buttons.ButtonsHandled.Count);
            }
        }

        [Fact]
        public void PairDevicesPairsAHeadsetWithATransmitter()
        {
            CommonDevice headset = Plug(CommonDeviceAdapterIds.Gto_Rx, false, out SimulatedDevice headsetSimulated);
            CommonDevice transmitter = Plug(CommonDeviceAdapterIds.Gto_Tx, false, out SimulatedDevice transmitterSimulated);

            // Pairing is started from the headset, and each simulated side is expected to record
            // the other's product id.
            Finished<WorkflowMessage>(headset, new PairDevicesProcess(headset, transmitter, WorkflowTolerance.None));

            Assert.Equal(transmitter.ProductId, headsetSimulated.PairedProductId);
            Assert.Equal(headset.ProductId, transmitterSimulated.PairedProductId);

            // A Raptor headset with an AVR transmitter: the Raptor's link is read through Ozmo.
            CommonDevice raptor = Plug(CommonDeviceAdapterIds.Raptor, false, out SimulatedDevice raptorSimulated);
            // Clearing both ids first means the Raptor check cannot pass on the earlier pairing.
            transmitterSimulated.PairedProductId = headsetSimulated.PairedProductId = 0;
            Finished<WorkflowMessage>(raptor, new PairDevicesProcess(raptor, transmitter, WorkflowTolerance.None));
            Assert.Equal(transmitter.ProductId, raptorSimulated.PairedProductId);
        }

        [Fact]
        public void SettingsNodesWriteASettingAndReadAllSettingsBack()
        {
            CommonDevice raptor = Plug(CommonDeviceAdapterIds.Raptor, false, out _);
            // Each pair of nodes writes one setting and then reads all settings in a single
            // workflow; the info message of the read is the one returned.
            RaptorInfoMessage raptorInfo = Finished<RaptorInfoMessage>(raptor,
                new RaptorSettingsProcess(raptor, WorkflowTolerance.None, RaptorSettingsInfo.Setting.NoiseGate, 3, false, false, false),
                new RaptorSettingsProcess(raptor, WorkflowTolerance.None, RaptorSettingsInfo.Setting.GetDeviceSettings, 0, true, true, false));
            Assert.Equal(3, raptorInfo.NoiseGate);

            CommonDevice reight = Plug(CommonDeviceAdapterIds.Reight, false, out _);
            REightInfoMessage reightInfo = Finished<REightInfoMessage>(reight,
                new REightSettingsProcess(reight, WorkflowTolerance.None, REightSettingsInfo.Setting.NoiseGate, 2, false, false),
                new REightSettingsProcess(reight, WorkflowTolerance.None, REightSettingsInfo.Setting.GetDeviceSettings, 0, true, false));
            Assert.Equal(2, reightInfo.NoiseGate);

            CommonDevice viperX = Plug(CommonDeviceAdapterIds.ViperX, false, out _);
            ViperXInfoMessage viperXInfo = Finished<ViperXInfoMessage>(viperX,
                new ViperXSettingsProcess(viperX, WorkflowTolerance.None, ViperXSettingsInfo.Setting.GameChatMix, 7, false, false),
                new ViperXSettingsProcess(viperX, WorkflowTolerance.None, ViperXSettingsInfo.Setting.GetDeviceSettings, 0, true, false));
            Assert.Equal(7, viperXInfo.GameChatMix);

            CommonDevice s600x = Plug(CommonDeviceAdapterIds.S600Xv2, false, out _);
            S600Xv2InfoMessage s600xInfo = Finished<S600Xv2InfoMessage>(s600x,
                new S600Xv2SettingsProcess(s600x, WorkflowTolerance.None, S600Xv2SettingsInfo.Setting.MicMonitor, 3, false, false),
                new S600Xv2SettingsProcess(s600x, WorkflowTolerance.None, S600Xv2SettingsInfo.Setting.GetDeviceSettings, 0, true, false));
            Assert.Equal(3, s600xInfo.MicMonitor);

            CommonDevice s600p = Plug(CommonDeviceAdapterIds.S600Pv2_Rx, false, out _);
            S600Pv2InfoMessage s600pInfo = Finished<S600Pv2InfoMessage>(s600p,
                new S600Pv2SettingsProcess(s600p, WorkflowTolerance.None, S600Pv2SettingsInfo.Setting.Tones, 4, false),
                new S600Pv2SettingsProcess(s600p, WorkflowTolerance.None, S600Pv2SettingsInfo.Setting.GetDeviceSettings, 0, true));
            Assert.Equal(4, s600pInfo.Tones);

            // Luger's sidetone step writes and then reads all settings itself; Jaguar's prompts level is only written
            CommonDevice luger = Plug(CommonDeviceAdapterIds.LugerX, false, out _);
            Assert.Equal(5, Finished<LugerInfoMessage>(luger, new LugerSettingsProcess(luger, WorkflowTolerance.None, LugerSettingInfo.Setting.SidetoneLevel, 5, true)).SidetoneLevel);

            CommonDevice jaguar = Plug(CommonDeviceAdapterIds.Jaguar_Rx, false, out SimulatedDevice jaguarSimulated);
            Finished<WorkflowMessage>(jaguar, new JaguarSettingsProcess(jaguar, WorkflowTolerance.None, JaguarSettingInfo.Setting.PROMPTS_LEVEL, 6));
            // Jaguar's job returns no settings message, so the level is checked in the simulated
            // device's settings.
            Assert.Equal(6, jaguarSimulated.Settings[SimulatedDevice.PromptsLevelSetting]);
        }

        [Fact]
        public void LongBowSettingsReachTheBaseAndItsPairedHeadsetAndDaggerMarksItsSettingsForRefresh()
        {
            CommonDevice transmitter = Plug(CommonDeviceAdapterIds.LongBowTx, false, out SimulatedDevice transmitterSimulated);
            Plug(CommonDeviceAdapterIds.LongBowRx, false, out SimulatedDevice headsetSimulated);
            // The base and headset are marked as paired on the simulated side, and the headset's
            // battery level is set, before any job runs.
            transmitterSimulated.PairedProductId = headsetSimulated.ProductId;
            headsetSimulated.PairedProductId = transmitterSimulated.ProductId;
            headsetSimulated.Settings[SimulatedDevice.BatteryLevel] = 80;

            DeviceSettingsInfoMessage info = Finished<DeviceSettingsInfoMessage>(transmitter,
                new LongBowSettingsProcess(transmitter, WorkflowTolerance.None, DeviceSettingsInfo.Setting.MicBoost, 1, false, false),
                new LongBowSettingsProcess(transmitter, WorkflowTolerance.None, DeviceSettingsInfo.Setting.GetDeviceSettings, 0, true, false));

            Assert.Equal(1, headsetSimulated.Settings[SimulatedDevice.MicMuteSetting]);
            Assert.Equal(5, info.ConnectionState);
            Assert.Equal(80, info.BatteryLevel);
            // ToggleMicMute with 0 is expected to succeed and leave the base's mic mute setting at
            // 0.
            Assert.True(Callbacks.ToggleMicMute(transmitter, 0));
            Assert.Equal(0, transmitterSimulated.Settings[SimulatedDevice.MicMuteSetting]);

            CommonDevice dagger = Plug(CommonDeviceAdapterIds.Dagger, false, out _);
            // A read of all settings from a Dagger must come back marked for refresh.
            Assert.True(Finished<DeviceSettingsInfoMessage>(dagger, new DaggerSettingsProcess(dagger, WorkflowTolerance.None, DeviceSettingsInfo.Setting.GetDeviceSettings, 0, true, false)).ShouldRefresh);
        }

        /// <summary>A CNX device with a codec to flash (no shipped CNX adapter sets HasCNX).</summary>
        private class CnxCodecDevice : CnxAdapter
        {
            /// <summary>
            /// Assigns the protected fields inherited from CnxAdapter; the rest of the adapter
            /// comes from the base class.
            /// </summary>
            public CnxCodecDevice()
            {
                applicationId = 0x21F0;
                hasCNX = true;
            }
        }

        [Fact]
        public void CnxFirmwareUpdateAndDeviceInfoGoThroughTheDefaultCommunicator()
        {
            CommonDevice codec = Plug(new CnxCodecDevice(), out _);
            // A header line with the version 02-05-01 followed by 3000 filler bytes. The info read
            // after the flash is expected to report it as 2.5.1.0.
            byte[] image = Encoding.ASCII.GetBytes("CXFW 02-05-01\n" + new string('x', 3000));

            DeviceInfoMessage info = Finished<DeviceInfoMessage>(codec,
                new FirmwareUpdateProcess(codec, WorkflowTolerance.None, image),
                new DeviceInfoProcess(codec, false, false, WorkflowTolerance.None));

            Assert.Equal("2.5.1.0", info.FirmwareVersion.ToString());
        }

        [Fact]
        public void CommonDeviceManagerPassesOnPlugAndUnplugAndReadsTheAvrApplicationIdFromHighFlash()
        {
            // Plugged before the start: the start takes up each device the licence allows, not the first only.
            BuildLicenseMap.InitLicense();
            Plug(CommonDeviceAdapterIds.S700Xv2, false, out _);
            Plug(CommonDeviceAdapterIds.S700Pv2_Rx, false, out _);
            // Both products plugged are expected among the connected devices, compared as sorted
            // product ids.
            Assert.Equal(new[] { 0x2189, 0x218E }, BuildLicenseMap.GetConnectedDevices().Select(d => d.ProductId).OrderBy(id => id));

            List<DeviceChangedEventArgs> changes = new List<DeviceChangedEventArgs>();
            // Keeps only events of the bootloader below, product id 0x100. The lock guards the
            // list because the handler and the checks may run on different threads.
            DeviceChangedEventHandler handler = (s, e) => { if (e.Device.ProductId == 0x100) lock (changes) changes.Add(e); };
            CommonDeviceManager.DefaultManager.CommonDeviceConnectionChanged += handler;
            try
            {
                // Made without the static Plug, so its flash can be filled before it goes on the
                // bus.
                SimulatedDevice bootloader = new SimulatedDevice { VendorId = 0x171D, ProductId = 0x100, IsBootloader = true };
                // Taken low byte first, 0x31 and 0x21 form 0x2131, which is the 8497 the assertion
                // expects as the application id read from high flash.
                new byte[] { 0xF5, 0x10, 0x31, 0x21 }.CopyTo(bootloader.Flash, 0x1F000);
                plugged.Add(bootloader);
                bootloader.Plug();
                bootloader.Unplug();
                // GlockATx's product id is listed as not supported: plugged, it makes no device
                plugged.Add(SimulatedDevice.Plug(Vid, 0x300));
                // Looked up immediately after plugging; no device may exist under that key.
                Assert.Null(DeviceManager.DefaultManager.GetDeviceByUniqueKey(Vid, 0x300));

                lock (changes)
                {
                    // Distinct keeps first occurrences in order, so the attach must have been seen
                    // before the removal, with repeated events allowed.
                    Assert.Equal(new[] { DeviceChangedAction.Attached, DeviceChangedAction.Removed }, changes.Select(c => c.Action).Distinct().ToArray());
                    Assert.Equal(8497, ((CommonDevice)changes[0].Device).PropertyContainer.ApplicationIdInHighFlash);
                }
            }
            finally
            {
                // Unsubscribed even when an assertion fails, since the manager is static and
                // outlives this test instance.
                CommonDeviceManager.DefaultManager.CommonDeviceConnectionChanged -= handler;
            }
        }
    }
}
