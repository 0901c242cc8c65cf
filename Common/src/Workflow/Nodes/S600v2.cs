/*
 * Applies one audio or LED setting to an S600-family device and reports what it reads back in an
 * info message that the node creates. Each class maps the requested setting to one or two device
 * commands. LED commands are built as fixed four-byte frames, and the others are built by
 * DiagHelper from the command code and parameter. Each frame is then written and its reply read
 * synchronously. The second class also drives a group of S6X receiver types through a Gardavex
 * RaceCommand connection instead of diagex frames. Read-back values are stored only if
 * OnCreateNodeMessage has run. A failed write or read leads to OnTryAgain, and an unmapped setting
 * leads to OnErrored.
 */
using System;
using System.Linq;
using System.Text;
using Common.ApiDevices.TwoPointFive;
using Common.DTO;
using Common.Workflow.Messages;
using EliteUSB.Gardavex;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Sends the diagex command sequence for the S600Pv2SettingsInfo.Setting chosen at
    /// construction, and fills the S600Pv2InfoMessage from the device reply.
    /// </summary>
    public class S600Pv2SettingsProcess : DeviceTolerantMessagingNode
    {

        /// <summary>
        /// First byte of every LED frame built in WriteThenRead; the three bytes after it are fixed
        /// for each LED command.
        /// </summary>
        private const byte LED_COMMAND = (byte)0x51;

        /// <summary>
        /// Command codes for this node's device traffic. Only TonesMonitor and GetDeviceSettings
        /// reach DiagexS600Pv2Command with their value. WriteThenRead only compares the three LED
        /// members and sends its own frame for them.
        /// </summary>
        public enum Setting
        {
            StopLed = 0x0a,
            FastBlink = 0x28,
            RestartLed = 0x1e,
            TonesMonitor = 0x03,
            GetDeviceSettings = 0x20
        }

        /// <summary>
        /// The requested setting. It selects the command sequence in OnAttemptStarted and is copied
        /// into the message after each successful exchange.
        /// </summary>
        private S600Pv2SettingsInfo.Setting setting;
        /// <summary>
        /// Sent with non-LED commands only; LED frames do not use it.
        /// </summary>
        private byte parameter;
        /// <summary>
        /// Passed to DiagHelper as its isReadAll argument for non-LED commands.
        /// </summary>
        private bool isReadAllSetting;
        /// <summary>
        /// Set by OnCreateNodeMessage; WriteThenRead writes read-back values only when it is
        /// non-null.
        /// </summary>
        private S600Pv2InfoMessage s600pv2InfoMessage;


        public S600Pv2SettingsProcess(CommonDevice _device, WorkflowTolerance tolerance,
            S600Pv2SettingsInfo.Setting _setting, int _parameter, bool _isReadAllSetting)
            : base(_device, tolerance)
        {
            setting = _setting;
            // In the default unchecked context the cast keeps only the low eight bits, so a
            // _parameter of 300 is stored as 44 (300 − 256).
            parameter = (byte)_parameter;
            isReadAllSetting = _isReadAllSetting;
        }

        protected override WorkflowMessage OnCreateNodeMessage()
        {
            // Kept in a field as well as returned, so WriteThenRead fills the same object the
            // workflow receives.
            s600pv2InfoMessage = new S600Pv2InfoMessage();
            return s600pv2InfoMessage;
        }

        protected override void OnAttemptStarted()
        {
            // Half progress is reported before any command is sent; 1.0 follows only if every
            // command in the chosen sequence succeeds.
            OnProgress(0.5f);
            switch (setting)
            {
                case S600Pv2SettingsInfo.Setting.Tones:
                    // Before returning false, WriteThenRead has already called OnTryAgain with the
                    // write or read error. This adds a step-specific exception and ends the
                    // attempt.
                    if (!WriteThenRead(S600Pv2SettingsProcess.Setting.TonesMonitor, parameter, isReadAllSetting))
                    {
                        OnTryAgain(new Exception("Tones Level Failed"));
                        return;
                    }
                    break;
                case S600Pv2SettingsInfo.Setting.GetDeviceSettings:
                    if (!WriteThenRead(S600Pv2SettingsProcess.Setting.GetDeviceSettings, parameter, isReadAllSetting))
                    {
                        OnTryAgain(new Exception("Get Device Settings Failed"));
                        return;
                    }
                    break;
                // Fast blink takes two exchanges: the LED is stopped first, and the blink command
                // is sent only if the stop succeeded. The message ends with ShouldRefresh true,
                // because the FastBlink exchange overwrites the false left by StopLed.
                case S600Pv2SettingsInfo.Setting.FastBlink:
                    if (!WriteThenRead(S600Pv2SettingsProcess.Setting.StopLed, parameter, isReadAllSetting))
                    {
                        OnTryAgain(new Exception("Stop Led Failed"));
                        return;
                    }
                    if (!WriteThenRead(S600Pv2SettingsProcess.Setting.FastBlink, parameter, isReadAllSetting))
                    {
                        OnTryAgain(new Exception("Fast Blink Failed"));
                        return;
                    }
                    break;
                case S600Pv2SettingsInfo.Setting.RestartLed:
                    if (!WriteThenRead(S600Pv2SettingsProcess.Setting.RestartLed, parameter, isReadAllSetting))
                    {
                        OnTryAgain(new Exception("Stop Led Failed"));
                        return;
                    }
                    break;
                // A setting with no mapping here ends the node through OnErrored instead of
                // another attempt.
                default:
                    OnErrored(new Exception("Incorrect S600Pv2 Setting"));
                    return;

            }
            // Reached only when no branch returned early.
            OnProgress(1.0f);
            OnFinished();
        }
  
        /// <summary>
        /// Builds one command frame, writes it, waits 2 seconds, reads one reply and copies values
        /// from it into the info message. If the write fails or the read returns null, it calls
        /// OnTryAgain and returns false.
        /// </summary>
        private bool WriteThenRead(S600Pv2SettingsProcess.Setting cmd, byte parameter, bool isReadAll)
        {
            #region Diagex 

            // Filled only for the three LED commands; the other commands do not use it.
            byte[] diagexCommand = new byte[4];
            byte[] diagex = null;
            byte[] received = null;
            // Each LED frame is LED_COMMAND followed by three fixed bytes that differ between
            // stop, fast blink and restart. The parameter and isReadAll arguments are not used for
            // these frames.
            if (cmd == S600Pv2SettingsProcess.Setting.StopLed)
            {
                diagexCommand[0] = LED_COMMAND;
                diagexCommand[1] = 0x00;
                diagexCommand[2] = 0x03;
                diagexCommand[3] = 0x00;

                // DiagHelper wraps the frame with the command destination and source from the
                // device's property container.
                diagex = DiagHelper.DiagexS600v2CommandForLed(diagexCommand, this.Device.PropertyContainer.CommandDestination, this.Device.PropertyContainer.CommandSource);
            }
            else if (cmd == S600Pv2SettingsProcess.Setting.FastBlink)
            {
                diagexCommand[0] = LED_COMMAND;
                diagexCommand[1] = 0x01;
                diagexCommand[2] = 0x02;
                diagexCommand[3] = 0x04;

                diagex = DiagHelper.DiagexS600v2CommandForLed(diagexCommand, this.Device.PropertyContainer.CommandDestination, this.Device.PropertyContainer.CommandSource);
            }
            else if (cmd == S600Pv2SettingsProcess.Setting.RestartLed)
            {
                diagexCommand[0] = LED_COMMAND;
                diagexCommand[1] = 0x00;
                diagexCommand[2] = 0x04;
                diagexCommand[3] = 0x00;

                diagex = DiagHelper.DiagexS600v2CommandForLed(diagexCommand, this.Device.PropertyContainer.CommandDestination, this.Device.PropertyContainer.CommandSource);
            }
            else
            {
                // Non-LED commands pass the enum code, the parameter and the read-all flag to
                // DiagHelper.
                diagex = DiagHelper.DiagexS600Pv2Command(cmd, parameter, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource, isReadAll);
            }

            //write the command
            if (!this.Device.WriteBytes(diagex))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }
            //allow time for device to process command
            System.Threading.Thread.Sleep(2000);
            //read the response
            received = Device.ReadBytes((byte)0);
            // A null reply counts as a read failure; any non-null reply is accepted without
            // checking its content or length.
            if (received == null)
            {
                OnTryAgain(new Exception("Command Read Failed"));
                return false;
            }


            if (s600pv2InfoMessage != null)
            {
                // Only these two commands copy data: byte 6 of the reply becomes Tones, so the
                // reply must hold at least seven bytes or the index throws. All other commands
                // clear ShouldRefresh.
                if (S600Pv2SettingsProcess.Setting.GetDeviceSettings == cmd || S600Pv2SettingsProcess.Setting.FastBlink == cmd)
                {
                    s600pv2InfoMessage.Tones = received[6];
                    s600pv2InfoMessage.ShouldRefresh = true;
                }
                else
                {
                    s600pv2InfoMessage.ShouldRefresh = false;
                }

                // Records the requested setting rather than cmd, so both exchanges of a fast blink
                // leave the same value.
                s600pv2InfoMessage.Setting = setting;

            }
            return true;
        }

        #endregion

        /// <summary>
        /// OnAttemptStarted runs each exchange to completion, so there is nothing pending to stop
        /// here.
        /// </summary>
        protected override void OnCancel()
        {

        }

        /// <summary>
        /// Refuses to start while the device reports bootloader mode; returning null lets the node
        /// start.
        /// </summary>
        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot programm eeprom in bootloader mode");
            }
            else
                return null;
        }
    }

    /// <summary>
    /// Follows the same scheme as S600Pv2SettingsProcess for S600Xv2 devices. It adds a mic monitor
    /// setting, a console-pairing flag carried into the message, and a Gardavex path for S6X
    /// receiver containers.
    /// </summary>
    public class S600Xv2SettingsProcess : DeviceTolerantMessagingNode
    {

        private const byte LED_COMMAND = (byte)0x51;

        /// <summary>
        /// As in the Pv2 class, only the non-LED members reach DiagexS600Xv2Command with their
        /// value.
        /// </summary>
        public enum Setting
        {
            StopLed = 0x0a,
            FastBlink = 0x28,
            RestartLed = 0x1e,
            MicMonitor = 0x02,
            TonesMonitor = 0x03,
            GetDeviceSettings = 0x20
        }

        private S600Xv2SettingsInfo.Setting setting;
        private byte parameter;
        private bool isReadAllSetting;
        /// <summary>
        /// Copied into the message as IsPareToConsole after a GetDeviceSettings or FastBlink diagex
        /// exchange; the Gardavex path does not set it.
        /// </summary>
        private bool isPareToConsole;
        /// <summary>
        /// Set by OnCreateNodeMessage. WriteThenRead checks it for null but SendCommandGardavex
        /// does not, so the Gardavex GetDeviceSettings path needs it created first.
        /// </summary>
        private S600Xv2InfoMessage s600xv2InfoMessage;


        public S600Xv2SettingsProcess(CommonDevice _device, WorkflowTolerance tolerance,
            S600Xv2SettingsInfo.Setting _setting, int _parameter, bool _isReadAllSetting, bool _isPareToConsole)
            : base(_device, tolerance)
        {
            setting = _setting;
            // Same low-byte truncation as in the Pv2 constructor; SendCommandGardavex later widens
            // this byte back to int.
            parameter = (byte)_parameter;
            isReadAllSetting = _isReadAllSetting;
            isPareToConsole = _isPareToConsole;
        }

        protected override WorkflowMessage OnCreateNodeMessage()
        {
            s600xv2InfoMessage = new S600Xv2InfoMessage();
            return s600xv2InfoMessage;
        }

        protected override void OnAttemptStarted()
        {
            OnProgress(0.5f);
            switch (setting)
            {
                // The transport depends on the container type. S600Xv2 and ReS600Xv2 use diagex
                // frames, and the listed S6X receiver types use Gardavex. Any other type sends
                // nothing and leaves the switch without an error.
                case S600Xv2SettingsInfo.Setting.MicMonitor:
                    if ((Device.PropertyContainer is S600Xv2) || (Device.PropertyContainer is ReS600Xv2))
                    {
                        if (!WriteThenRead(S600Xv2SettingsProcess.Setting.MicMonitor, parameter, isReadAllSetting, isPareToConsole))
                        {
                            OnTryAgain(new Exception("Mic Monitor Level Failed"));
                            return;
                        }
                    }
                    else if( (Device.PropertyContainer is S6XPlusRx) || (Device.PropertyContainer is S6XMinusRx) || (Device.PropertyContainer is S6XMinusRx_White) || (Device.PropertyContainer is S6XPlusRx_Camo) || (Device.PropertyContainer is S6XPlusRx_Red) || (Device.PropertyContainer is S6XPlusRx_Teal) || (Device.PropertyContainer is S6XPlusRx_Peach))
                        {
                        if (!SendCommandGardavex(S600Xv2SettingsInfo.Setting.MicMonitor, parameter))
                        {
                            OnTryAgain(new Exception("Mic Monitor Level Failed"));
                            return;
                        }
                    }
                    break;
                case S600Xv2SettingsInfo.Setting.Tones:
                    if ((Device.PropertyContainer is S600Xv2) || (Device.PropertyContainer is ReS600Xv2))
                    {
                        if (!WriteThenRead(S600Xv2SettingsProcess.Setting.TonesMonitor, parameter, isReadAllSetting, isPareToConsole))
                        {
                            OnTryAgain(new Exception("Tones Level Failed"));
                            return;
                        }
                    }
                    else if ((Device.PropertyContainer is S6XPlusRx) || (Device.PropertyContainer is S6XMinusRx) || (Device.PropertyContainer is S6XMinusRx_White) || (Device.PropertyContainer is S6XPlusRx_Camo) || (Device.PropertyContainer is S6XPlusRx_Red) || (Device.PropertyContainer is S6XPlusRx_Teal) || (Device.PropertyContainer is S6XPlusRx_Peach))
                    {
                        if (!SendCommandGardavex(S600Xv2SettingsInfo.Setting.Tones, parameter))
                        {
                            OnTryAgain(new Exception("Tones Level Failed"));
                            return;
                        }
                    }
                    break;
                case S600Xv2SettingsInfo.Setting.GetDeviceSettings:
                    if ((Device.PropertyContainer is S600Xv2) || (Device.PropertyContainer is ReS600Xv2))
                    {
                        if (!WriteThenRead(S600Xv2SettingsProcess.Setting.GetDeviceSettings, parameter, isReadAllSetting, isPareToConsole))
                        {
                            OnTryAgain(new Exception("Get Device Settings Failed"));
                            return;
                        }
                    }
                    else if ((Device.PropertyContainer is S6XPlusRx) || (Device.PropertyContainer is S6XMinusRx) || (Device.PropertyContainer is S6XMinusRx_White) || (Device.PropertyContainer is S6XPlusRx_Camo) || (Device.PropertyContainer is S6XPlusRx_Red) || (Device.PropertyContainer is S6XPlusRx_Teal) || (Device.PropertyContainer is S6XPlusRx_Peach))
                    {
                        if (!SendCommandGardavex(S600Xv2SettingsInfo.Setting.GetDeviceSettings, parameter))
                        {
                            OnTryAgain(new Exception("Get Device Settings Failed"));
                            return;
                        }
                    } break;
                // LED settings use diagex frames whatever the container type, and fast blink again
                // stops the LED first.
                case S600Xv2SettingsInfo.Setting.FastBlink:
                    if (!WriteThenRead(S600Xv2SettingsProcess.Setting.StopLed, parameter, isReadAllSetting, isPareToConsole))
                    {
                        OnTryAgain(new Exception("Stop Led Failed"));
                        return;
                    }
                    if (!WriteThenRead(S600Xv2SettingsProcess.Setting.FastBlink, parameter, isReadAllSetting, isPareToConsole))
                    {
                        OnTryAgain(new Exception("Fast Blink Failed"));
                        return;
                    }
                    break;
                case S600Xv2SettingsInfo.Setting.RestartLed:
                    if (!WriteThenRead(S600Xv2SettingsProcess.Setting.RestartLed, parameter, isReadAllSetting, isPareToConsole))
                    {
                        OnTryAgain(new Exception("Stop Led Failed"));
                        return;
                    }
                    break;
                default:
                    OnErrored(new Exception("Incorrect S600Xv2 Setting"));
                    return;
            }
            if (!((Device.PropertyContainer is S6XPlusRx) && (Device.PropertyContainer is S6XMinusRx) && (Device.PropertyContainer is S6XMinusTx_GIP) && (Device.PropertyContainer is S6XMinusTx_HID) && (Device.PropertyContainer is S6XPlusTx) && (Device.PropertyContainer is S6XPlusRx_Red) && (Device.PropertyContainer is S6XPlusTx_Red_GIP) && (Device.PropertyContainer is S6XPlusTx_Red_HID) && (Device.PropertyContainer is S6XPlusRx_Camo) && (Device.PropertyContainer is S6XPlusTx_Camo_GIP) && (Device.PropertyContainer is S6XPlusTx_Camo_HID) && (Device.PropertyContainer is S6XMinusRx_White) && (Device.PropertyContainer is S6XMinusTx_White_GIP) && (Device.PropertyContainer is S6XMinusTx_White_HID) && (Device.PropertyContainer is S6XPlusTx_Teal_USB) && (Device.PropertyContainer is S6XPlusRx_Teal) && (Device.PropertyContainer is S6XPlusTx_Teal_GIP) && (Device.PropertyContainer is S6XPlusTx_Peach_USB) && (Device.PropertyContainer is S6XPlusRx_Peach) && (Device.PropertyContainer is S6XPlusTx_Peach_GIP)))
            {
                OnProgress(1.0f);
                OnFinished();
            }
        }
      
        /// <summary>
        /// Same exchange as the Pv2 WriteThenRead, but it does not pause between write and read. It
        /// also copies the mic monitor byte and the console-pairing flag.
        /// </summary>
        private bool WriteThenRead(S600Xv2SettingsProcess.Setting cmd, byte parameter, bool isReadAll, bool isPareToConsole)
        {
            #region Diagex 

            byte[] diagexCommand = new byte[4];
            byte[] diagex = null;
            byte[] received = null;
            if (cmd == S600Xv2SettingsProcess.Setting.StopLed)
            {
                diagexCommand[0] = LED_COMMAND;
                diagexCommand[1] = 0x00;
                diagexCommand[2] = 0x03;
                diagexCommand[3] = 0x00;

                diagex = DiagHelper.DiagexS600v2CommandForLed(diagexCommand, this.Device.PropertyContainer.CommandDestination, this.Device.PropertyContainer.CommandSource);
            }
            else if (cmd == S600Xv2SettingsProcess.Setting.FastBlink)
            {
                diagexCommand[0] = LED_COMMAND;
                diagexCommand[1] = 0x01;
                diagexCommand[2] = 0x02;
                diagexCommand[3] = 0x04;

                diagex = DiagHelper.DiagexS600v2CommandForLed(diagexCommand, this.Device.PropertyContainer.CommandDestination, this.Device.PropertyContainer.CommandSource);
            }
            else if (cmd == S600Xv2SettingsProcess.Setting.RestartLed)
            {
                diagexCommand[0] = LED_COMMAND;
                diagexCommand[1] = 0x00;
                diagexCommand[2] = 0x04;
                diagexCommand[3] = 0x00;

                diagex = DiagHelper.DiagexS600v2CommandForLed(diagexCommand, this.Device.PropertyContainer.CommandDestination, this.Device.PropertyContainer.CommandSource);
            }
            else
            {
                diagex = DiagHelper.DiagexS600Xv2Command(cmd, parameter, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource, isReadAll);
            }

            //write the command
            if (!this.Device.WriteBytes(diagex))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }

            //read the response
            received = Device.ReadBytes((byte)0);
            // A null reply fails the exchange; here the read follows the write directly, without
            // the 2-second wait used by the Pv2 class.
            if (received == null)
            {
                OnTryAgain(new Exception("Command Read Failed"));
                return false;
            }


            if (s600xv2InfoMessage != null)
            {
                // Bytes 5 and 6 of the reply become MicMonitor and Tones, so the reply must be at
                // least seven bytes long.
                if (S600Xv2SettingsProcess.Setting.GetDeviceSettings == cmd || S600Xv2SettingsProcess.Setting.FastBlink == cmd)
                {
                    s600xv2InfoMessage.MicMonitor = received[5];
                    s600xv2InfoMessage.Tones = received[6];
                    s600xv2InfoMessage.ShouldRefresh = true;
                    s600xv2InfoMessage.IsPareToConsole = isPareToConsole;
                }
                else
                {
                    s600xv2InfoMessage.ShouldRefresh = false;
                }

                s600xv2InfoMessage.Setting = setting;

            }
            return true;
        }

        #endregion

        protected override void OnCancel()
        {

        }

        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot programm eeprom in bootloader mode");
            }
            else
                return null;
        }

        /// <summary>
        /// Formats bytes for logging as decimal values, each followed by a comma. For example,
        /// {0x0A, 0xFF} gives " byte[] { 10, 255, }", and null gives " null".
        /// </summary>
        private string PrintByteArray(byte[] bytes)
        {
            if (bytes == null)
            {
                return " null";
            }
            var sb = new StringBuilder(" byte[] { ");
            foreach (var b in bytes)
            {
                sb.Append(b + ", ");
            }
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Talks to S6X receivers through a Gardavex RaceCommand connection, opened on each call
        /// from the device's vendor id, product id and product string. In every case a later Get
        /// call overwrites outData, so the result is true only when that final read returns
        /// non-null.
        /// </summary>
        private bool SendCommandGardavex(S600Xv2SettingsInfo.Setting _setting, int value)
        {
            RaceDevice device = Device.ConnectGardavexDevice(Device.VendorId, Device.ProductId, Device.ProductString);
            bool result = false;
            byte[] outData = null;
            switch (_setting)
            {
                case S600Xv2SettingsInfo.Setting.MicMonitor:
                    // The reply to the set call is discarded; success depends on the read that
                    // follows.
                    outData = ((RaceCommand)device).SetSideToneLevel(value);
                    Logger.LogInfo("Setting.MicMonitor:" + value);
                    outData = ((RaceCommand)device).GetSideToneLevel();
                    Logger.LogInfo("GetSideToneLevel:" + PrintByteArray(outData));
                    break;
                case S600Xv2SettingsInfo.Setting.Tones:
                    outData = ((RaceCommand)device).SetVPLevel(value);
                    Logger.LogInfo("Setting.Tones:" + value);
                    outData = ((RaceCommand)device).GetSideToneLevel();
                    Logger.LogInfo("GetSideToneLevel:" + PrintByteArray(outData));

                    break;
                // Byte 9 of each reply holds the level copied into the message, and a null reply
                // leaves that field unchanged. ShouldRefresh is set even when both reads fail,
                // while the result depends on the GetVPLevel reply alone.
                case S600Xv2SettingsInfo.Setting.GetDeviceSettings:
                    outData = ((RaceCommand)device).GetSideToneLevel();
                    if (outData != null)
                    {
                        s600xv2InfoMessage.MicMonitor = outData[9];
                    }
                    Logger.LogInfo("device.GetSideToneLevel():" + PrintByteArray(outData));
                    outData = ((RaceCommand)device).GetVPLevel();
                    if (outData != null)
                    {
                        s600xv2InfoMessage.Tones = outData[9];
                    }
                    s600xv2InfoMessage.ShouldRefresh =true ;
                    Logger.LogInfo("device.GetVPLevel():" + PrintByteArray(outData));
                    break;
            }
            // A setting with no case above leaves outData null, so the method returns false.
            if (outData != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

    }

    
}
