/*
 * Applies one headset setting per attempt by mapping the requested DTO setting onto a device
 * command code, sending it as a three-byte app-specific command and reading one reply. Some
 * settings chain several commands in a fixed order. Whenever a GetDeviceSettings reply comes back,
 * WriteThenRead unpacks its bytes into the LugerInfoMessage that OnCreateNodeMessage creates. A
 * failed write or read ends the attempt through OnTryAgain, a setting outside the switch ends it
 * through OnErrored, and success reports progress 1.0 and then OnFinished. The sidetone level is
 * the only value rescaled between the slider range and the device range.
 */
using System;
using System.Linq;
using Common;
using Common.Workflow;
using Common.Workflow.Messages;
using Common.Workflow.Nodes;
using Common.DTO;

namespace Common.Workflow.Nodes
{
    public class LugerSettingsProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Command codes sent as the first byte of each command. This private enum is separate from
        /// the DTO Setting that the constructor receives, and OnAttemptStarted maps one onto the
        /// other case by case.
        /// </summary>
        private enum Setting
        {
            SidetoneLevel = 0x02,
            ClipMeterEnable = 0x03,
            StealthModeEnable = 0x04,
            ReverbLevel = 0x06,
            VoiceEqSelect = 0x07,
            CustomMicPattern = 0x08,
            RealTimeModeEnable = 0x09,
            NoiseGateEnable = 0x0A,
            GetDeviceSettings = 0x0C,
            SetMicLevel = 0x0D,
        }

        /// <summary>
        /// Setting, value and flag are fixed at construction and reused on every attempt. The int
        /// parameter is narrowed to a byte before it is stored.
        /// </summary>
        Common.DTO.LugerSettingInfo.Setting setting;
        byte parameter;
        bool isSingleSetting;
        /// <span class="code-SummaryComment"><summary></span>
        /// libGXTM400Settings - default settings for TM400Settings
        /// Wheel (for volume or mute) ranges from 0x80, ..., 0x80+NUM_SIDETONE_LEVELS-1
        /// But TM400Settings will convert into values between 0x00 and NUM_SIDETONE_LEVELS-1
        /// Slider is defaults and can have values between 0 and NUM_SIDETONE_LEVELS-1
        /// Legacy values from antidote... internally takes TM400_SIDETONE_ applys math and stores it into value above 0x80. .. so 0x90
        /// </summary>
        private const byte NUM_SIDETONE_LEVELS = 77;
        /// <summary>
        /// Together with NUM_SIDETONE_LEVELS this sets the offset used by MicMonitorToDevice and
        /// MicMonitorFromDevice, so any non-zero slider value is sent as a device value 39 higher.
        /// </summary>
        private const byte MAX_SLIDER_LEVEL = 31;

        /// <summary>
        /// Stays null until OnCreateNodeMessage runs; WriteThenRead fills it only when it is set.
        /// </summary>
        Common.Workflow.Messages.LugerInfoMessage lugerInfoMessage;

        /// <span class="code-SummaryComment"><summary></span>
        /// LugerSettingsProcess Node
        /// </summary>
        /// <param name="_device">Device (to execute the workflow on)</param>
        /// <param name="tolerance">Classification of data loss allowance</param>
        public LugerSettingsProcess(CommonDevice _device, WorkflowTolerance tolerance, Common.DTO.LugerSettingInfo.Setting _setting, int _parameter, bool _isSingleSetting)
            : base(_device, tolerance)
        {
            setting = _setting;
            parameter = (byte)_parameter;
            isSingleSetting = _isSingleSetting;
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// OnCreateNodeMessage - override base create message
        /// </summary>
        /// <returns>WorkflowMessage - created Message</returns>
        protected override WorkflowMessage OnCreateNodeMessage()
        {
            lugerInfoMessage = new Common.Workflow.Messages.LugerInfoMessage();
            return lugerInfoMessage;
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// OnAttemptStarted - Apply the selected setting
        /// </summary>
        protected override void OnAttemptStarted()
        {
            // Half progress is reported before any command is sent.
            OnProgress(0.5f);
            switch (setting)
            {
                // Real-time mode is switched off first, then the rescaled sidetone value is
                // written, then the settings are read back so the message carries the values the
                // device now holds. A failure at any step skips the steps after it.
                case Common.DTO.LugerSettingInfo.Setting.SidetoneLevel:
                    if (!WriteThenRead(Setting.RealTimeModeEnable, (byte)0, isSingleSetting)) { OnTryAgain(new Exception("Get Device Settings Failed")); return; }
                    if (!WriteThenRead(Setting.SidetoneLevel, MicMonitorToDevice(parameter), isSingleSetting)) { OnTryAgain(new Exception("Side Tone Level Failed")); return; }
                    if (!WriteThenRead(Setting.GetDeviceSettings, parameter, isSingleSetting)) { OnTryAgain(new Exception("Get Device Settings Failed")); return; }
                    break;
                case Common.DTO.LugerSettingInfo.Setting.ClipMeterEnable:
                    if (!WriteThenRead(Setting.ClipMeterEnable, parameter, isSingleSetting)) { OnTryAgain(new Exception("Clip Meter Failed")); return; }
                    break;
                case Common.DTO.LugerSettingInfo.Setting.StealthModeEnable:
                    if (!WriteThenRead(Setting.StealthModeEnable, parameter, isSingleSetting)) { OnTryAgain(new Exception("Clip Meter Failed")); return; }
                    break;
                case Common.DTO.LugerSettingInfo.Setting.ReverbLevel:
                    if (!WriteThenRead(Setting.ReverbLevel, parameter, isSingleSetting)) { OnTryAgain(new Exception("Reverb Level Failed")); return; }
                    break;
                case Common.DTO.LugerSettingInfo.Setting.VoiceEqSelect:
                    if (!WriteThenRead(Setting.VoiceEqSelect, parameter, isSingleSetting)) { OnTryAgain(new Exception("VoiceEq Select Failed")); return; }
                    break;
                case Common.DTO.LugerSettingInfo.Setting.CustomMicPattern:
                    if (!WriteThenRead(Setting.CustomMicPattern, parameter, isSingleSetting)) { OnTryAgain(new Exception("VoiceEq Select Failed")); return; }
                    break;
                case Common.DTO.LugerSettingInfo.Setting.RealTimeModeEnable:
                    // After the real-time mode change, a GetDeviceSettings read refreshes the
                    // message with the device's current values.
                    if (!WriteThenRead(Setting.RealTimeModeEnable, parameter, isSingleSetting)) { OnTryAgain(new Exception("Real Time Mode Setting Failed")); return; }
                    if (!WriteThenRead(Setting.GetDeviceSettings, parameter, isSingleSetting)) { OnTryAgain(new Exception("Get Device Settings Failed")); return; }
                    break;
                case Common.DTO.LugerSettingInfo.Setting.NoiseGateEnable:
                    if (!WriteThenRead(Setting.NoiseGateEnable, parameter, isSingleSetting)) { OnTryAgain(new Exception("Noise Gate Setting Failed")); return; }
                    break;
                // A plain settings read still turns real-time mode off first, the same first step
                // the sidetone case takes.
                case Common.DTO.LugerSettingInfo.Setting.GetDeviceSettings:
                    if (!WriteThenRead(Setting.RealTimeModeEnable, (byte)0, isSingleSetting)) { OnTryAgain(new Exception("Get Device Settings Failed")); return; }
                    if (!WriteThenRead(Setting.GetDeviceSettings, parameter, isSingleSetting)) { OnTryAgain(new Exception("Get Device Settings Failed")); return; }
                    break;

                case Common.DTO.LugerSettingInfo.Setting.SetMicLevel:
                    if (!WriteThenRead(Setting.SetMicLevel, parameter, isSingleSetting)) { OnTryAgain(new Exception("Set Mic Level Setting Failed")); return; }
                    break;

                // A setting with no case here ends through OnErrored instead of OnTryAgain.
                default:
                    OnErrored(new Exception("Incorrect Luger Setting"));
                    return;
            }
            OnProgress(1.0f);
            OnFinished();
        }

        /// <summary>
        /// Sends one command and reads one reply. On failure it has already called OnTryAgain with
        /// its own exception before returning false, so the caller's step-specific OnTryAgain
        /// follows it. isSingleSetting is copied onto the message only when cmd is
        /// GetDeviceSettings.
        /// </summary>
        private bool WriteThenRead(Setting cmd, byte parameter, bool isSingleSetting)
        {
            byte[] write = null, response = null;

            // The command is laid out as the code, then the value, then a fixed 0x01. For
            // GetDeviceSettings, the value byte is the node's parameter as passed in.
            byte[] command = { (byte)cmd, parameter, 0x01 };

            write = DiagHelper.DiagexAppSpecificCommand(command, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource);
            if (!Device.WriteBytes(write))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }

            // A null reply counts as a failure. The GetDeviceSettings branch below reads up to
            // byte 12, so that reply must hold at least 13 bytes.
            response = Device.ReadBytes();
            if (response == null)
            {
                OnTryAgain(new Exception("Command Read Failed"));
                return false;
            }

            if (lugerInfoMessage != null)
            {
                // Only a GetDeviceSettings reply carries the full state. Bytes 4 to 12 hold
                // sidetone (rescaled back to the slider range), clip meter, stealth mode, reverb,
                // voice EQ, mic pattern, noise gate, headset detection and mic level.
                // ShouldRefresh is true only after such a read and false after any other command.
                if (Setting.GetDeviceSettings == cmd)
                {
                    lugerInfoMessage.SidetoneLevel = MicMonitorFromDevice(response[4]);
                    lugerInfoMessage.ClipMeterEnable = response[5];
                    lugerInfoMessage.StealthModeEnable = response[6];
                    lugerInfoMessage.ReverbLevel = response[7];
                    lugerInfoMessage.VoiceEqSelect = response[8];
                    lugerInfoMessage.CustomMicPattern = response[9];
                    lugerInfoMessage.NoiseGateEnable = response[10];
                    lugerInfoMessage.HeadsetDetected = response[11];
                    lugerInfoMessage.MicLevel = response[12];
                    lugerInfoMessage.ShouldRefresh = true;
                    lugerInfoMessage.isSingleSetting = isSingleSetting;
                }
                else
                {
                    lugerInfoMessage.ShouldRefresh = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Zero maps to zero. Any other slider value p becomes 31 + 8 + p, so slider 1 is sent as
        /// 40 and slider 31 as 70.
        /// </summary>
        private byte MicMonitorToDevice(byte _parameter)
        {
            if (_parameter == 0) { return 0; }
            else
            {
                 return (byte)(MAX_SLIDER_LEVEL + 8 + _parameter);
            }
              
        }

        /// <summary>
        /// Reverses MicMonitorToDevice for non-zero values: x - (77 - 1) + (31 + 6) = x - 39, so
        /// device 40 reads back as slider 1 and 70 as 31.
        /// </summary>
        private byte MicMonitorFromDevice(byte _sideToneFromDevice)
        {
            if (_sideToneFromDevice == 0) { return 0; }
            else 
            {
                return (byte) (_sideToneFromDevice - (NUM_SIDETONE_LEVELS - 1) + (MAX_SLIDER_LEVEL+6));
            }
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// OnValidateStart - override Validate start
        /// </summary>
        /// <returns>
        /// any exceptions validating startup or null if everything is okay
        /// </returns>
        protected override Exception OnValidateStart()
        {
            // Settings commands are refused while the device reports bootloader mode.
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot programm eeprom in bootloader mode");
            }
            return null;
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// OnCancel - can be overridden to provide cancelation support
        /// </summary>
        protected override void OnCancel()
        {
            // No need to cancel the settings process
        }

    }
}
