// Stand-in for EliteUSB's DeviceManager (USB discovery and arrival/removal notices) over the simulated bus of EliteUSB.SimulatedDevice.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EliteUSB
{
    /// <summary>Arrival names and removal names are aliases of one value each.</summary>
    public enum DeviceChangedAction
    {
        Attached,
        Added = Attached,
        Add = Attached,
        Connected = Attached,
        Removed,
        Disconnected = Removed,
        FailedInstall
    }

    public class DeviceChangedEventArgs : EventArgs
    {
        public DeviceChangedEventArgs(Device device, DeviceChangedAction action)
        {
            Device = device;
            Action = action;
        }

        public Device Device { get; }
        public DeviceChangedAction Action { get; }
    }

    public delegate void DeviceChangedEventHandler(object sender, DeviceChangedEventArgs args);

    public class DeviceManager
    {
        private readonly List<Device> devices = new List<Device>();
        private Func<int, int, bool, Device> deviceFactory;

        private DeviceManager()
        {
            SimulatedDevice.PlugChanged += OnPlugChanged;
        }

        public static DeviceManager DefaultManager { get; } = new DeviceManager();

        public event DeviceChangedEventHandler DeviceConnectionChanged;

        public int WaitForInstallTimeoutMillis { get; set; } = 10000;

        /// <summary>
        /// Makes the Device object for a plugged (vendor id, product id, bootloader) or returns null for a device
        /// that is not one of the program's. Until it is set nothing is discovered; setting it discovers the
        /// devices already plugged.
        /// </summary>
        public Func<int, int, bool, Device> DeviceFactory
        {
            get { return deviceFactory; }
            set
            {
                deviceFactory = value;
                foreach (SimulatedDevice plugged in SimulatedDevice.Plugged)
                {
                    OnPlugChanged(plugged, true);
                }
            }
        }

        public Device ConnectedDevice()
        {
            lock (devices)
            {
                return devices.FirstOrDefault(d => d.IsConnected);
            }
        }

        public Device GetDeviceByUniqueKey(int vid, int pid)
        {
            lock (devices)
            {
                return devices.FirstOrDefault(d => d.VendorId == vid && d.ProductId == pid);
            }
        }

        private void OnPlugChanged(SimulatedDevice simulated, bool plugged)
        {
            Device device;
            lock (devices)
            {
                device = devices.FirstOrDefault(d => d.Simulated == simulated);
                if (plugged == (device != null) || (plugged && deviceFactory == null))
                {
                    return;
                }
                if (plugged)
                {
                    device = deviceFactory(simulated.VendorId, simulated.ProductId, simulated.IsBootloader);
                    if (device == null)
                    {
                        return;
                    }
                    devices.Add(device);
                }
                else
                {
                    devices.Remove(device);
                }
            }
            DeviceConnectionChanged?.Invoke(this, new DeviceChangedEventArgs(device, plugged ? DeviceChangedAction.Attached : DeviceChangedAction.Removed));
        }
    }
}
