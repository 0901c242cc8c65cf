// Stand-in for EliteUSB's Device (HID/WinUSB access to one USB device), working on a plugged EliteUSB.SimulatedDevice.
using System;
using System.Threading;
using EliteUSB.Gardavex;

namespace EliteUSB
{
    /// <summary>
    /// A USB device opened by vendor and product id. It stays connected while the simulated device it
    /// opened is plugged under those ids.
    /// </summary>
    public class Device
    {
        public enum Type { WinUSB, CustomWinUSB, HIDFeature, HIDSetOutputGetInput }

        internal readonly SimulatedDevice Simulated;

        public Device(int vid, int pid, Guid interfaceId, Device.Type type, string productString, string mi, bool isBootloader)
        {
            VendorId = vid;
            ProductId = pid;
            ProductString = productString;
            Simulated = SimulatedDevice.Find(vid, pid);
        }

        public int ProductId { get; }
        public int VendorId { get; }
        public string ProductString { get; }

        public bool IsConnected
        {
            get { return Simulated != null && Simulated.IsPlugged && Simulated.VendorId == VendorId && Simulated.ProductId == ProductId; }
        }

        public bool WriteBytes(byte[] bytes)
        {
            return IsConnected && Simulated.Write(bytes);
        }

        /// <summary>The next input report, or null when none comes.</summary>
        public byte[] ReadBytes(byte index = 0)
        {
            return IsConnected ? Simulated.Read() : null;
        }

        public bool WriteBytesBg(byte[] bytes)
        {
            return WriteBytes(bytes);
        }

        public byte[] ReadBytesBg()
        {
            return ReadBytes();
        }

        /// <summary>Background reader: runs until the device goes away (the simulated devices send no unsolicited reports).</summary>
        public void BackgroundReadBytes()
        {
            while (IsConnected)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>Opens the RACE channel of the Airoha chip of the device with these ids; null when it is not plugged.</summary>
        public RaceDevice ConnectGardavexDevice(int vid, int pid, string product)
        {
            SimulatedDevice device = SimulatedDevice.Find(vid, pid);
            return device == null ? null : new RaceDevice(device);
        }

        /// <summary>Writes a message and reads the reply; true when the reply echoes the message's command byte.</summary>
        public bool WriteReadVerifyForLightXU(byte[] msg, ref byte[] reply)
        {
            if (!WriteBytes(msg))
            {
                return false;
            }
            reply = ReadBytes();
            return reply != null && reply[0] == msg[0];
        }
    }
}
