/*
 * Applies or reads one headset setting, picked by the Setting given to the constructor, by sending
 * diagnostic command bytes through the device's foreground calls (WriteBytes/ReadBytes) or
 * background calls (WriteBytesBg/ReadBytesBg). OnAttemptStarted runs one switch branch. The read
 * helpers fill the DeviceSettingsInfoMessage made in OnCreateNodeMessage, and they skip that step
 * when the message is null. Failures on the base side mostly call OnTryAgain and end the attempt,
 * while failures on the paired headset are mostly only logged. A branch that does not return early
 * reports progress 1 and calls OnFinished.
 */
using Common.DTO;
using Common.Workflow.Messages;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Common.Workflow.Nodes
{
    public class LongBowSettingsProcess : DeviceTolerantMessagingNode
    {
        private const ushort RESET_WAIT_INTERVAL_SECONDS = 1; //accumulated reset interval 
        /// <summary>
        /// The constructor's int argument is cast to a byte with no range check, so 300 is stored
        /// as 44 (300 mod 256).
        /// </summary>
        byte parameter;

        Dictionary<string, int> advancedSettings;

        bool isReadAllSetting;
        bool isPareToConsole;

        // Process message
        DeviceSettingsInfoMessage deviceInfoMsg;

        /// <summary>
        /// Chooses the switch branch in OnAttemptStarted; a value that no case handles makes the
        /// node error and not retry.
        /// </summary>
        Common.DTO.DeviceSettingsInfo.Setting setting;
        /// <summary>
        /// The constructor sets this to Game unless the caller passes another endpoint.
        /// </summary>
        public Common.DTO.DeviceSettingsInfo.Endpoint endPoint { set; get; }
        CommonDevice cDevice;
        ushort accruedResetWaitTime;

        public LongBowSettingsProcess(CommonDevice _device,WorkflowTolerance tolerance, Common.DTO.DeviceSettingsInfo.Setting _setting, int _parameter, bool _isReadAllSetting , bool _isPareToConsole, Common.DTO.DeviceSettingsInfo.Endpoint _endPoint = Common.DTO.DeviceSettingsInfo.Endpoint.Game, Dictionary<string, int> _advancedSettings = null)
            : base(_device, tolerance)
        {
            setting = _setting;
            parameter = (byte)_parameter;
            advancedSettings = _advancedSettings;
            isReadAllSetting = _isReadAllSetting;
            isPareToConsole = _isPareToConsole;
            
            cDevice = _device;
            accruedResetWaitTime = 0;
            endPoint = _endPoint;
        }

        protected override WorkflowMessage OnCreateNodeMessage()
        {
            // Kept in a field so that WriteThenRead and WriteThenReadPairedHeadset can write the
            // parsed reply fields into the same message that the node reports.
            deviceInfoMsg = new DeviceSettingsInfoMessage();
            return deviceInfoMsg;
        }

        protected override void OnAttemptStarted()
        {
            byte[] command = null;

            // Halfway progress is reported before any command is sent; progress 1 is reported only
            // after a branch completes.
            OnProgress(0.5f);

                switch (setting)
                {
               
                 // The same toggle command goes out twice. First it goes to the device's
                 // configured destination, where a failure triggers a retry. Then it goes to the
                 // paired headset, where a failure is only logged and the node still finishes.
                 case Common.DTO.DeviceSettingsInfo.Setting.MicBoost:
                     command = DiagHelper.ToggleMicMute(parameter, cDevice.PropertyContainer.CommandDestination, cDevice.PropertyContainer.CommandSource);

                     if (!WriteThenReadButtonCommand(command))
                     {
                         OnTryAgain(new Exception("Toggle Mic Boost Failed"));
                         return;
                     }

                     command = DiagHelper.ToggleMicMute(parameter, DiagHelper.DiagExDst.PairedHeadset, cDevice.PropertyContainer.CommandSource);
                     if (!WriteThenReadButtonCommand(command))
                     {
                         Logger.LogException(new Exception("Toggle Mic Boost Failed - Step 2"));
                     }
                     break;

                 case Common.DTO.DeviceSettingsInfo.Setting.MicMute:
                     command = DiagHelper.ToggleMicMute(parameter, DiagHelper.DiagExDst.PairedHeadset, cDevice.PropertyContainer.CommandSource);
                     if (!WriteThenReadButtonCommand(command))
                     {
                         Logger.LogException(new Exception("Toggle Mic Mute Failed"));
                     }
                     break;

                 // Passing true makes the headset step use the background calls; a failed base
                 // write has already called OnTryAgain, so the attempt just returns.
                 case Common.DTO.DeviceSettingsInfo.Setting.DisableSHHAndMic:
                     if (!DisableMicSHH(true))
                         return;

                     break;

                 case Common.DTO.DeviceSettingsInfo.Setting.DisableSHH:
                     if (!DisableSHH(true))
                         return;
                     break;

                 // The result of EnableMicSHH is ignored, so this branch always sets ClosingApp
                 // and finishes.
                 case Common.DTO.DeviceSettingsInfo.Setting.EnableSHHAndMic:
                     EnableMicSHH();

                     deviceInfoMsg.ClosingApp = true;

                     break;

                 // Queries the base with the 0x20 command over foreground I/O; WriteThenRead
                 // parses the reply into deviceInfoMsg and sets ShouldRefresh.
                 case Common.DTO.DeviceSettingsInfo.Setting.GetDeviceSettings:
                     Console.WriteLine("*** Get device settings ***");
                     Thread.Sleep(50);
                     command = DiagHelper.DiagexAppSpecificCommand(new byte[] { 0x20 }, cDevice.PropertyContainer.CommandDestination, cDevice.PropertyContainer.CommandSource);
                     if (!WriteThenRead(command, false))
                     {
                         OnTryAgain(new Exception("Get Device Settings Failed (1)"));
                         return;
                     }



                     // ShouldRefresh is true only when byte 4 of the reply echoed 0x20; any other
                     // reply takes the else branch and retries.
                     if (deviceInfoMsg.ShouldRefresh)
                     {
                         // ConnectionState is byte 11 of the base reply. At 5 or above the headset
                         // is also queried; below 5 the branch finishes with only the base values
                         // filled.
                         if (deviceInfoMsg.ConnectionState >= 5)
                         {
                             // The order matters here: listening features and the mic monitor are
                             // turned off before the headset is read. A failed base write starts a
                             // retry and stops here; a failed headset write does not stop the read.
                             if (!DisableMicSHH(false))
                                 return;
                             // Get Mic Mute commands to simulate toggle buttons. 
                             command = DiagHelper.DiagexAppSpecificCommand(new byte[] { 0x20 }, DiagHelper.DiagExDst.PairedHeadset, cDevice.PropertyContainer.CommandSource);
                             if (!WriteThenReadPairedHeadset(command, false))
                             {
                                 Logger.LogException(new Exception("Get Device Settings Failed"));
                             }
                         }
                     }
                     else
                     {
                         // Waits one second before asking for a retry when the base did not echo
                         // the query.
                         Thread.Sleep(1000);
                         OnTryAgain(new Exception("Get Device Settings Failed (2)"));
                         return;
                     }

                     break;

                 default:
                     OnErrored(new Exception("Incorrect Device Setting"));
                     return;
                }

                OnProgress(1f);
                base.OnFinished();
        }
        /// <summary>
        /// The log text concatenates command[0] as a decimal number, so a first byte of 0x1F
        /// appears as "31".
        /// </summary>
        private bool WriteByte(byte[] command)
        {
            if (!Device.WriteBytes(command))
            {
                OnTryAgain(new Exception("Command Write Failed. Hex:" + command[0]));
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// This sends two commands in order: the base write must succeed, and it starts a retry if
        /// it fails. A failure on the headset write is only logged. Only the base failure returns false.
        /// </summary>
        private bool DisableMicSHH(bool isBgCallback = false)
        {
            byte[] command = null;
            // First, disable SHH, MFB, PCA
            command = DiagHelper.DiagexAppEnableSHHMFBCommand(0x00, DiagHelper.DiagExDst.Base, cDevice.PropertyContainer.CommandSource);
            if (!WriteCommand(command, false))
            {
                OnTryAgain(new Exception("Disable SHH Failed"));
                return false;
            }
            //Then immediately disable Mic
            command = DiagHelper.DiagexAppEnableMicMonitorCommand(0x00, DiagHelper.DiagExDst.PairedHeadset, cDevice.PropertyContainer.CommandSource);
            // Only this headset step uses isBgCallback; the base write above always goes through
            // the foreground calls.
            if (!WriteThenReadPairedHeadset(command, isBgCallback))
            {
                Logger.LogException(new Exception("Disable Mic Monitor Failed"));
                return true;
            }

            return true;
        }
        /// <summary>
        /// Runs only the base step of DisableMicSHH; a failed write calls OnTryAgain and returns
        /// false, and isBgCallback has no effect.
        /// </summary>
        private bool DisableSHH(bool isBgCallback = false)
        {
            byte[] command = null;
            // First, disable SHH, MFB, PCA
            command = DiagHelper.DiagexAppEnableSHHMFBCommand(0x00, DiagHelper.DiagExDst.Base, cDevice.PropertyContainer.CommandSource);
            if (!WriteCommand(command, false))
            {
                OnTryAgain(new Exception("Disable SHH Failed"));
                return false;
            }

            return true;
        }
        /// <summary>
        /// Uses only the background calls, and each step runs only if the one before it wrote
        /// successfully and got a non-null reply. The mic monitor step runs only when byte 11 of
        /// the query reply is at least 5, which is the byte WriteThenRead stores as
        /// ConnectionState. The method returns true whatever happens.
        /// </summary>
        private bool EnableMicSHH()
        {
            byte[] command = null;
            byte[] response = null;
            command = DiagHelper.DiagexAppEnableSHHMFBCommand(0x01, DiagHelper.DiagExDst.Base, cDevice.PropertyContainer.CommandSource);
            if (Device.WriteBytesBg(command))
            {
                response = Device.ReadBytesBg();
                if (response != null)
                {
                    command = DiagHelper.DiagexAppSpecificCommand(new byte[] { 0x20 }, cDevice.PropertyContainer.CommandDestination, cDevice.PropertyContainer.CommandSource);

                    if (Device.WriteBytesBg(command))
                    {
                        response = Device.ReadBytesBg();
                        if (response != null && response[11] >= 5)
                        {
                            command = DiagHelper.DiagexAppEnableMicMonitorCommand(0x01, DiagHelper.DiagExDst.PairedHeadset, cDevice.PropertyContainer.CommandSource);
                            if (Device.WriteBytesBg(command))
                            {
                                response = Device.ReadBytesBg();
                            }
                        }
                    }
                }

            }

            return true;
        }
        /// <summary>
        /// Uses background write and read and succeeds when the reply is non-null; it does not
        /// parse the reply or touch deviceInfoMsg.
        /// </summary>
        private bool WriteThenReadButtonCommand(byte[] command)
        {
            byte[] response = null;
            if (command == null)
                return false;
            if (!Device.WriteBytesBg(command))
            {
                // Frame 0 of a new StackTrace is this method, so the log names this method's file
                // and line; without debug symbols those come back empty.
                Logger.LogException(new Exception("Command Write Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                return false;
            }
            response = Device.ReadBytesBg();
            if (response == null)
            {
                Logger.LogException(new Exception("Command Read Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Succeeds once the write succeeds; the reply is read so the exchange completes, then
        /// thrown away, so a failed read does not change the result.
        /// </summary>
        private bool WriteCommand(byte[] command, bool isBgCallback = false)
        {
            if (command == null)
            {
                return false;
            }
            if (isBgCallback)
            {
                if (!Device.WriteBytesBg(command))
                {
                    Logger.LogException(new Exception("Command Write Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                    return false;
                }
                Device.ReadBytesBg();
            }
            else
            {
                if (!Device.WriteBytes(command))
                {
                    Logger.LogException(new Exception("Command Write Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                    return false;
                }
                Device.ReadBytes();

            }
            return true;
        }
        /// <summary>
        /// Sends the command and reads the reply on the path that isBgCallback selects, then parses
        /// a base settings reply into deviceInfoMsg; it returns false on a null command, a failed
        /// write or a null reply.
        /// </summary>
        private bool WriteThenRead(byte[] command, bool isBgCallback = false)
        {
            byte[] response = null;

            if (command == null)
            {
                return false;
            }
            if (isBgCallback)
            {
                if (!Device.WriteBytesBg(command))
                {
                    Logger.LogException(new Exception("Command Write Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                    return false;
                }
                response = Device.ReadBytesBg();
            }
            else
            {
                if (!Device.WriteBytes(command))
                {
                    Logger.LogException(new Exception("Command Write Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                    return false;
                }

                response = Device.ReadBytes();
            }
            if (response == null)
            {
                Logger.LogException(new Exception("Command Read Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                return false;
            }
            if (deviceInfoMsg != null)
            {
                // When byte 4 echoes the 0x20 query, byte 5 becomes MicMonitorVolume, byte 6
                // TonesVolume and byte 11 ConnectionState.
                if (0x20 == response[4])
                {                  
                      deviceInfoMsg.MicMonitorVolume = response[5];
                      deviceInfoMsg.TonesVolume = response[6];
                      deviceInfoMsg.ConnectionState = response[11];
                      deviceInfoMsg.ShouldRefresh = true;                 
                }
                else
                {
                        deviceInfoMsg.ShouldRefresh = false;
                }
                // Set on every non-null reply, whether or not it echoed the query.
                deviceInfoMsg.ShouldStartBgThread = true;
            }
            return true;
        }
        /// <summary>
        /// Same write/read path as WriteThenRead, but a matching reply fills BatteryLevel from byte
        /// 10 and JackAttached from byte 16 and leaves ShouldRefresh as it was.
        /// </summary>
        private bool WriteThenReadPairedHeadset(byte[] command, bool isBgCallback = false)
        {
            byte[] response = null;

            if (command == null)
            {
                return false;
            }
            if (isBgCallback)
            {
                if (!Device.WriteBytesBg(command))
                {
                    Logger.LogException(new Exception("Command Write Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                    return false;
                }
                response = Device.ReadBytesBg();
            }
            else
            {
                if (!Device.WriteBytes(command))
                {
                    Logger.LogException(new Exception("Command Write Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                    return false;
                }

                response = Device.ReadBytes();
            }
            if (response == null)
            {
                Logger.LogException(new Exception("Command Read Failed. Hex:" + command[0] + " in " + new StackTrace(true).GetFrame(0).GetFileName() + " at line " + new StackTrace(true).GetFrame(0).GetFileLineNumber()));
                return false;
            }

            if (deviceInfoMsg != null)
            {
                if (0x20 == response[4])
                {                   
                    deviceInfoMsg.BatteryLevel = response[10];
                    deviceInfoMsg.JackAttached = response[16];                                  
                }              
            }
            return true;
        }
        /// <summary>
        /// Cancelling does nothing here, so a command already being sent runs to its end.
        /// </summary>
        protected override void OnCancel()
        {

        }

        /// <summary>
        /// Stops the node before any command goes out while the device is in bootloader mode; null
        /// lets it start.
        /// </summary>
        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot programm eeprom in bootloader mode");
            }

            return null;
        }
        /// <summary>
        /// Maps 0 to 0 and any other n to 4 - n, so 1 becomes 3 and 3 becomes 1; with byte
        /// wraparound, 5 becomes 255.
        /// </summary>
        private byte MicMonitorToDevice(byte _parameter)
        {
            if (_parameter == 0)
            {
                return 0;
            }
            else            
                return (byte)(4 - _parameter);            
        }
        /// <summary>
        /// The same mapping as MicMonitorToDevice, so for values 1 to 3 applying it twice gives
        /// back the original value.
        /// </summary>
        private byte MicmonitorFromDevice(byte _micValueFromDevice)
        {
            if (_micValueFromDevice == 0)
            {
                return 0;
            }
            else
                return (byte)(4 - _micValueFromDevice);
        }

        /// <summary>
        /// Removes itself on the first Added event; other actions leave it subscribed.
        /// </summary>
        protected void DefaultManager_DeviceConnectionChanged(object sender, EliteUSB.DeviceChangedEventArgs args)
        {
            if (args.Action == EliteUSB.DeviceChangedAction.Added)
            {
                // Restore default behavior
                EliteUSB.DeviceManager.DefaultManager.DeviceConnectionChanged -= new EliteUSB.DeviceChangedEventHandler(DefaultManager_DeviceConnectionChanged);
            }
        }

    }

}
