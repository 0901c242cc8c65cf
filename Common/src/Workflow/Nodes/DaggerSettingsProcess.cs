/*
 * Runs one settings action against a device as a workflow node and reports progress and a
 * DeviceSettingsInfoMessage. The constructor stores the requested setting and its options, and
 * OnCreateNodeMessage creates the message and keeps it in a field. OnAttemptStarted then switches
 * on the setting: GetDeviceSettings builds a command and marks the message for refresh, MicMonitor
 * and MicBoost finish without device traffic, EnableSHHAndMic flags ClosingApp, and any other
 * setting errors. OnValidateStart refuses to start while the device is in bootloader mode.
 */
using Common.DTO;
using Common.Workflow.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Common.Workflow.Nodes
{
    public class DaggerSettingsProcess : DeviceTolerantMessagingNode
    {
        private const ushort RESET_WAIT_INTERVAL_SECONDS = 1;

        /// <summary>
        /// Holds the int constructor argument widened to double.
        /// </summary>
        private double parameter;
        private Dictionary<string, int> advancedSettings;
        private bool isReadAllSetting;
        private bool isPareToConsole;
        /// <summary>
        /// Only OnCreateNodeMessage sets this field. OnAttemptStarted writes ClosingApp through it
        /// without a null check, so the message must be created before the attempt starts; the
        /// helpers do check for null.
        /// </summary>
        private DeviceSettingsInfoMessage deviceInfoMsg;
        private DeviceSettingsInfo.Setting setting;
        /// <summary>
        /// This is the same device that is passed to the base constructor. Command source and
        /// destination are read from it here, while the transfers go through the base Device.
        /// </summary>
        private CommonDevice cDevice;


        #region | Constructors |
        
        public DaggerSettingsProcess(CommonDevice _device,
                                    WorkflowTolerance tolerance,
                                    DeviceSettingsInfo.Setting _setting,
                                    int _parameter,
                                    bool _isReadAllSetting,
                                    bool _isPareToConsole,
                                    DeviceSettingsInfo.Endpoint _endPoint = DeviceSettingsInfo.Endpoint.Game,
                                    Dictionary<string, int> _advancedSettings = null
                                    )
            : base(_device, tolerance)
        {
            setting = _setting;
            parameter = _parameter;
            advancedSettings = _advancedSettings;
            isReadAllSetting = _isReadAllSetting;
            isPareToConsole = _isPareToConsole;
            this.cDevice = _device;
            endPoint = _endPoint;
        }
        #endregion

        public DeviceSettingsInfo.Endpoint endPoint { get; set; }

        #region Node Implementation
        protected override WorkflowMessage OnCreateNodeMessage()
        {
            deviceInfoMsg = new DeviceSettingsInfoMessage();
            return deviceInfoMsg;
        }


        protected override void OnAttemptStarted()
        {

            byte[] command = null;

            // Progress is 0.5 before the switch and 1 just before OnFinished; each failure path
            // returns in between and leaves progress at 0.5.
            OnProgress(0.5f);
            switch (this.setting)
            {
                case DeviceSettingsInfo.Setting.GetDeviceSettings:
                    System.Console.WriteLine("*** Get device settings ***");
                    Thread.Sleep(50);
                    // Payload byte 0x20 is the GET_DEVICE_SETTINGS request that EnableMicSHH also
                    // sends.
                    command = DiagHelper.DiagexAppSpecificCommand(new byte[] { 0x20 }, cDevice.PropertyContainer.CommandDestination, cDevice.PropertyContainer.CommandSource);
                    if (!WriteThenRead(command))
                    {
                        OnTryAgain(new Exception("Get Device Settings Failed (1)"));
                        return;
                    }
                    break;
                case DeviceSettingsInfo.Setting.MicMonitor:
                    break;
                case DeviceSettingsInfo.Setting.MicBoost:
                    break;
                case DeviceSettingsInfo.Setting.EnableSHHAndMic:
                    deviceInfoMsg.ClosingApp = true;
                    break;
                // A setting without a case ends through OnErrored rather than OnTryAgain.
                default:
                    OnErrored(new Exception("Incorrect Device Setting"));
                    return;
            }
            OnProgress(1);
            OnFinished();
        }

        /// <summary>
        /// When isBgCallback is set, the background write and read pair is used, otherwise the
        /// foreground pair. The read response is discarded, so success only means the write was
        /// accepted. A null command returns false without reporting anything.
        /// </summary>
        private bool WriteCommand(byte[] command, bool isBgCallback = false)
        {
            if (command == null)
                return false;

            if (isBgCallback)
            {
                if (!Device.WriteBytesBg(command))
                {
                    OnTryAgain(new Exception("Command Write Failed"));
                    return false;
                }
                Device.ReadBytesBg();
            }
            else
            {
                if (!Device.WriteBytes(command))
                {
                    OnTryAgain(new Exception("Command Write Failed"));
                    return false;
                }
                Device.ReadBytes();
            }
            return true;
        }

        /// <summary>
        /// Writes without reading a response; a failed write goes to OnTryAgain.
        /// </summary>
        private bool WriteByte(byte[] command)
        {
            if (!Device.WriteBytes(command))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }
            return true;
   
        }

        /// <summary>
        /// Sends up to three commands in order, each only after the previous write succeeded and
        /// returned a non-null response, and returns true on every path.
        /// </summary>
        private bool EnableMicSHH()
        {
            byte[] command = null;
            byte[] response = null;

            // Send SET_AUDIO_OUTPUT command to connected base 
            // to switch audio output to HEADSET_ONLY (0x01)
            command = DiagHelper.DiagexAppEnableSHHMFBCommand(1, DiagHelper.DiagExDst.Base, cDevice.PropertyContainer.CommandSource);
            if (Device.WriteBytesBg(command))
            {
                // Read response from the Device
                response = Device.ReadBytesBg();
                if (response != null)
                {
                    // Send GET_DEVICE_SETTINGS command to connected headset
                    // to read the Paired State value
                    command = DiagHelper.DiagexAppSpecificCommand(new byte[] { 0x20 }, cDevice.PropertyContainer.CommandDestination, cDevice.PropertyContainer.CommandSource);
                    if (Device.WriteBytesBg(command))
                    {
                        // Read response from the Device
                        response = Device.ReadBytesBg();
                        if (response != null)
                        {
                            // positive response and the paired state value is at least 5
                            if (response[11] >= 0x05)
                            {
                                // Send SET_MIC_MONITOR command to headset with parameter set to EnableMicMonitor (0x01) = on
                                command = DiagHelper.DiagexAppEnableMicMonitorCommand(1, DiagHelper.DiagExDst.PairedHeadset, cDevice.PropertyContainer.CommandSource);
                                if (Device.WriteBytesBg(command))
                                {
                                    // Read response from the Device
                                    response = Device.ReadBytesBg();
                                    // headset doesn't respond back to mic monitor command
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a volume command for the given channel and level. Success needs both a background
        /// write and a non-null background read; either failure goes to OnTryAgain and returns
        /// false.
        /// </summary>
        private bool WriteThenReadVolumeCommand(DiagHelper.DiagexVolumeSubCommandChannelId cmd, byte parameter)
        {
            byte[] command = null;
            byte[] response = null;

            command = DiagHelper.DiagexVolumeCommand(cmd,
                                                    parameter,
                                                    Device.PropertyContainer.CommandDestination,
                                                    Device.PropertyContainer.CommandSource);
            //Write
            if (!Device.WriteBytesBg(command))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }

            //Read
            response = Device.ReadBytesBg();
            if (response == null)
            {
                OnTryAgain(new Exception("Command Read Failed"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works like WriteThenReadVolumeCommand but takes a prebuilt command; a null command
        /// returns false without calling OnTryAgain.
        /// </summary>
        private bool WriteThenReadButtonCommand(byte[] command)
        {
            byte[] response = null;

            if (command == null) return false;

            //Write
            if (!Device.WriteBytesBg(command))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }

            //Read
            response = Device.ReadBytesBg();
            if (response == null)
            {
                OnTryAgain(new Exception("Command Read Failed"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets ShouldRefresh on the message when one exists and returns true in every case, so the
        /// GetDeviceSettings case continues to OnFinished.
        /// </summary>
        private bool WriteThenRead(byte[] command)
        {
            if (deviceInfoMsg != null)
                deviceInfoMsg.ShouldRefresh = true;
            return true;
        }

        /// <summary>
        /// Uses the foreground WriteBytes and ReadBytes pair, unlike the other read helpers.
        /// </summary>
        private bool WriteThenReadPairedHeadset(byte[] command)
        {
            byte[] response = null;

            if (command == null) return false;

            //Write
            if (!Device.WriteBytes(command))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }

            //Read
            response = Device.ReadBytes();
            if (response == null)
            {
                OnTryAgain(new Exception("Command Read Failed"));
                return false;
            }

            if (deviceInfoMsg != null)
                if (response[4] == (byte)0x20)
                    deviceInfoMsg.BatteryLevel = response[10];  // get battery level

            return true;
        }

        /// <summary>
        /// OnAttemptStarted runs to completion synchronously, so nothing is in progress to stop
        /// here.
        /// </summary>
        protected override void OnCancel()
        {
        }

        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot programm eeprom in bootloader mode");
            }

            return null;
        }

        /// <summary>
        /// Maps the caller's level to the device scale by subtracting it from 4 and keeps 0 as 0: 1
        /// becomes 3, 2 stays 2, and 3 becomes 1.
        /// </summary>
        private byte MicMonitorToDevice(byte _parameter)
        {        
            if (_parameter == 0)
            {
                return (byte)0x00;
            }
            return (byte)(4 - _parameter);
        }

        /// <summary>
        /// Because 4 - (4 - x) is x, this undoes MicMonitorToDevice: a device value of 3 reads back
        /// as 1.
        /// </summary>
        private byte MicmonitorFromDevice(byte _micValueFromDevice)
        {
            if (_micValueFromDevice == 0)
            {
                return (byte)0x00;
            }
            else
            {
                return (byte)(4 - _micValueFromDevice);
            }
        }

        /// <summary>
        /// Detaches itself on the first Removed event, so this node stops receiving connection
        /// changes once the device is gone; other actions are ignored.
        /// </summary>
        protected void DefaultManager_DeviceConnectionChanged(object sender, EliteUSB.DeviceChangedEventArgs args)
        {
            //if Disconnected
            if (args.Action == EliteUSB.DeviceChangedAction.Removed)
            {
                EliteUSB.DeviceManager.DefaultManager.DeviceConnectionChanged -= this.DefaultManager_DeviceConnectionChanged;
            }
        }
        #endregion
    }
}
