// Stand-in for the USB hardware behind EliteUSB: simulated headsets and transmitters on a simulated bus.
// Which devices are plugged at start comes from the ELITEUSB_DEVICES environment variable or, when it is
// unset, from the file EliteUSB.devices next to the program: hexadecimal "vid:pid[:bootloader]" entries
// separated by commas, semicolons or line breaks, e.g. "10F5:2183, 10F5:216D:bootloader". An application
// entry may add its bootloader's ids, "vid:pid:bootloader vid:bootloader pid" (e.g. "10F5:2137:10F5:2136"),
// so that a reset to the bootloader (the start of a firmware update) re-attaches it under them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EliteUSB
{
    /// <summary>
    /// One simulated device: its identity and the state it answers from. Packets written to it go to
    /// Answer (SimulatedDevice.Answers.cs); the replies wait in its input queue until they are read.
    /// </summary>
    public partial class SimulatedDevice
    {
        private static readonly List<SimulatedDevice> bus = new List<SimulatedDevice>();
        private readonly Queue<byte[]> inputReports = new Queue<byte[]>();

        /// <summary>Raised after a device is plugged (true) or unplugged (false).</summary>
        internal static event Action<SimulatedDevice, bool> PlugChanged;

        public int VendorId;
        public int ProductId;
        public bool IsBootloader;
        public string ProductString;
        public bool IsPlugged { get; private set; }

        /// <summary>EEPROM and MCU flash, erased (0xFF) when the device is made.</summary>
        public byte[] Eeprom = Erased(32768);
        public byte[] Flash = Erased(0x80000);
        /// <summary>MCU firmware version: major, minor, release, optional.</summary>
        public int[] FirmwareVersion = { 1, 0, 0, 0 };
        public string BluetoothVersion = "1.0.0";
        /// <summary>CNX codec: device type (the CX HID library's _CXHID_AUDIO_DEVTYPE value, 3 = Cygnet USB),
        /// firmware and patch version strings, and the image last written to it.</summary>
        public int CnxDeviceType = 3;
        public string CnxFirmwareVersion = "01-00-00";
        public string CnxPatchVersion = "01-00-00";
        public byte[] CnxFlash = new byte[0];
        /// <summary>Airoha chip: firmware version "a.b.c.d", the image received by DFU and not yet applied, sidetone and
        /// voice-prompt levels, the application state it reports and the last app key it was sent.</summary>
        public string GardavexVersion = "1.0.0.0";
        public string GardavexPendingVersion;
        public int SidetoneLevel;
        public int VoicePromptLevel;
        public int AppState;
        public ushort LastAppKey;
        /// <summary>Button input report (one bit per digital button, one byte per analog one).</summary>
        public byte[] Buttons = new byte[64];
        /// <summary>Product id of the paired partner, 0 when not paired.</summary>
        public int PairedProductId;
        public byte Mode;

        static SimulatedDevice()
        {
            string list = Environment.GetEnvironmentVariable("ELITEUSB_DEVICES");
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EliteUSB.devices");
            if (list == null && File.Exists(file))
            {
                list = File.ReadAllText(file);
            }
            foreach (string entry in (list ?? "").Split(new[] { ',', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Trim().Split(':');
                if (parts.Length >= 2)
                {
                    SimulatedDevice device = Plug(Convert.ToInt32(parts[0], 16), Convert.ToInt32(parts[1], 16), parts.Length > 2 && parts[2].Trim() == "bootloader");
                    if (parts.Length == 4)
                    {
                        device.BootloaderVendorId = Convert.ToInt32(parts[2], 16);
                        device.BootloaderProductId = Convert.ToInt32(parts[3], 16);
                    }
                }
            }
        }

        private static byte[] Erased(int length)
        {
            return Enumerable.Repeat((byte)0xFF, length).ToArray();
        }

        /// <summary>Makes a new device and plugs it in.</summary>
        public static SimulatedDevice Plug(int vendorId, int productId, bool isBootloader = false)
        {
            SimulatedDevice device = new SimulatedDevice { VendorId = vendorId, ProductId = productId, IsBootloader = isBootloader, ProductString = string.Format("{0:X4}:{1:X4}", vendorId, productId) };
            device.Plug();
            return device;
        }

        /// <summary>Plugs this device in again (for example after it changed its product id), keeping its state.</summary>
        public void Plug()
        {
            lock (bus)
            {
                bus.Add(this);
                IsPlugged = true;
            }
            PlugChanged?.Invoke(this, true);
        }

        public void Unplug()
        {
            lock (bus)
            {
                bus.Remove(this);
                IsPlugged = false;
                inputReports.Clear();
            }
            PlugChanged?.Invoke(this, false);
        }

        public static IList<SimulatedDevice> Plugged
        {
            get { lock (bus) { return bus.ToList(); } }
        }

        /// <summary>The plugged device with these ids, or null.</summary>
        public static SimulatedDevice Find(int vendorId, int productId)
        {
            return Plugged.FirstOrDefault(d => d.VendorId == vendorId && d.ProductId == productId);
        }

        /// <summary>An output report from the host: the answer, if any, is queued as an input report.</summary>
        internal bool Write(byte[] packet)
        {
            if (!IsPlugged)
            {
                return false;
            }
            byte[] reply = Answer(packet);
            if (reply != null)
            {
                lock (bus)
                {
                    inputReports.Enqueue(reply);
                }
            }
            return true;
        }

        /// <summary>The oldest queued input report, or null when none is waiting (a read timeout).</summary>
        internal byte[] Read()
        {
            lock (bus)
            {
                return inputReports.Count > 0 ? inputReports.Dequeue() : null;
            }
        }

        /// <summary>Answers a RACE request (see EliteUSB.Gardavex.RaceCommand) from the Airoha state.</summary>
        internal byte[] AnswerRace(byte[] request)
        {
            ushort raceId = (ushort)(request[4] | request[5] << 8);
            int value = request.Length > 6 ? (sbyte)request[6] : 0;
            switch (raceId)
            {
                case Gardavex.RaceCommand.SetSidetone: SidetoneLevel = value; break;
                case Gardavex.RaceCommand.GetSidetone: value = SidetoneLevel; break;
                case Gardavex.RaceCommand.SetVoicePrompt: VoicePromptLevel = value; break;
                case Gardavex.RaceCommand.GetVoicePrompt: value = VoicePromptLevel; break;
                case Gardavex.RaceCommand.AppKey: LastAppKey = (ushort)(request[6] | request[7] << 8); break;
                case Gardavex.RaceCommand.AppCommand: value = AppState; break;
            }
            return new byte[] { 0x05, 0x5B, 6, 0, request[4], request[5], 0, 0, 0, (byte)value };
        }
    }
}
