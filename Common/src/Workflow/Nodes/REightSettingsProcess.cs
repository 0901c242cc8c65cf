/*
 * Applies one headset setting per attempt, or reads all settings, by mapping the DTO setting onto
 * a local command code that DiagexREightCommand turns into a device command, then reading one
 * reply. Each setting sends exactly one command. A GetDeviceSettings reply is unpacked into the
 * REightInfoMessage that OnCreateNodeMessage creates, together with the console pairing flag, and
 * any other command clears ShouldRefresh. Write or read failures end the attempt through
 * OnTryAgain, and an unmapped setting ends it through OnErrored.
 */
using System;
using Common;
using Common.Workflow;
using Common.Workflow.Messages;
using Common.Workflow.Nodes;
using Common.DTO;

namespace Common.Workflow.Nodes
{
    public class REightSettingsProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Codes passed to DiagexREightCommand. In OnAttemptStarted the DTO names Tones and
        /// VoicePrompt map onto TonesMonitor and VoicePromptMonitor.
        /// </summary>
        public enum Setting
        {
            MicMonitor = 0x02,
            TonesMonitor = 0x03,
            VoicePromptMonitor = 0x15,
            GamePreset = 0x01,
            ChatBoost = 0x24,
            NoiseGate = 0x2B,
            GetDeviceSettings = 0x20,
        }

        /// <summary>
        /// Fixed at construction and reused on every attempt. The int parameter is narrowed to a
        /// byte, and isReadAllSetting is passed straight to DiagexREightCommand with each command.
        /// </summary>
        Common.DTO.REightSettingsInfo.Setting setting;
        byte parameter;
        bool isReadAllSetting;
        bool isPareToConsole;

        /// <summary>
        /// Null until OnCreateNodeMessage runs; WriteThenRead fills it only when it is set.
        /// </summary>
        Common.Workflow.Messages.REightInfoMessage rEightInfoMessage;

        /// <span class="code-SummaryComment"><summary></span>
        /// REightSettingsProcess Node
        /// </summary>
        /// <param name="_device">Device (to execute the workflow on)</param>
        /// <param name="tolerance">Classification of data loss allowance</param>
        public REightSettingsProcess(CommonDevice _device, WorkflowTolerance tolerance, Common.DTO.REightSettingsInfo.Setting _setting, int _parameter, bool _isReadAllSetting, bool _isPareToConsole)
            : base(_device, tolerance)
        {
            setting = _setting;
            parameter = (byte)_parameter;
            isReadAllSetting = _isReadAllSetting;
            isPareToConsole = _isPareToConsole;
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// OnCreateNodeMessage - override base create message
        /// </summary>
        /// <returns>WorkflowMessage - created Message</returns>
        protected override WorkflowMessage OnCreateNodeMessage()
        {
            rEightInfoMessage = new Common.Workflow.Messages.REightInfoMessage();
            return rEightInfoMessage;
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// OnAttemptStarted - Apply the selected setting
        /// </summary>
        protected override void OnAttemptStarted()
        {
            // Half progress is reported before the single command each case sends.
            OnProgress(0.5f);
            switch (setting)
            {
                case Common.DTO.REightSettingsInfo.Setting.MicMonitor:
                    if (!WriteThenRead(Setting.MicMonitor, parameter, isReadAllSetting, isPareToConsole)) { OnTryAgain(new Exception("Mic Monitor Level Faild")); return; }
                    break;
                case Common.DTO.REightSettingsInfo.Setting.VoicePrompt:
                    if (!WriteThenRead(Setting.VoicePromptMonitor, parameter, isReadAllSetting, isPareToConsole)) { OnTryAgain(new Exception("Voice Prompt Level Failed")); return; }
                    break;
                case Common.DTO.REightSettingsInfo.Setting.Tones:
                    if (!WriteThenRead(Setting.TonesMonitor, parameter, isReadAllSetting, isPareToConsole)) { OnTryAgain(new Exception("Tone Level Failed")); return; }
                    break;
                case Common.DTO.REightSettingsInfo.Setting.GamePreset:
                    if (!WriteThenRead(Setting.GamePreset, parameter, isReadAllSetting, isPareToConsole)) { OnTryAgain(new Exception("Game Preset Level Failed")); return; }
                    break;
                case Common.DTO.REightSettingsInfo.Setting.ChatBoost:
                    if (!WriteThenRead(Setting.ChatBoost, parameter, isReadAllSetting, isPareToConsole)) { OnTryAgain(new Exception("Chat Boost Level Failed")); return; }
                    break;
                case Common.DTO.REightSettingsInfo.Setting.NoiseGate:
                    if (!WriteThenRead(Setting.NoiseGate, parameter, isReadAllSetting, isPareToConsole)) { OnTryAgain(new Exception("Noise Gate Level Failed")); return; }
                    break;
                case Common.DTO.REightSettingsInfo.Setting.GetDeviceSettings:
                    if (!WriteThenRead(Setting.GetDeviceSettings, parameter, isReadAllSetting, isPareToConsole)) { OnTryAgain(new Exception("Get Device Settings Failed")); return; }
                    break;


                // A setting with no case here ends through OnErrored instead of OnTryAgain.
                default:
                    OnErrored(new Exception("Incorrect REight Setting"));
                    return;
            }
            OnProgress(1.0f);
            OnFinished();
        }

        /// <summary>
        /// On a failed write or read this calls OnTryAgain itself before returning false, and the
        /// caller then calls OnTryAgain again with its step-specific message.
        /// </summary>
        private bool WriteThenRead(Setting cmd, byte parameter, bool isReadAll, bool isPareToConsole)
        {
            byte[] write = null, response = null;
            write = DiagHelper.DiagexREightCommand(cmd, parameter, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource, isReadAll);
            if (!Device.WriteBytes(write))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }

            response = Device.ReadBytes();
            if (response == null)
            {
                OnTryAgain(new Exception("Command Read Failed"));
                return false;
            }

            if (rEightInfoMessage != null)
            {
                // Fields are read from fixed offsets 5, 6, 7, 15, 20 and 22, so a settings reply
                // must hold at least 23 bytes. isPareToConsole is copied onto the message only in
                // this branch.
                if (Setting.GetDeviceSettings == cmd)
                {
                    rEightInfoMessage.MicMonitor = response[5];
                    rEightInfoMessage.ToneLevel = response[6];
                    rEightInfoMessage.GamePreset = response[7];
                    rEightInfoMessage.VoicePrompt = response[15];
                    rEightInfoMessage.ChatBoost = response[20];
                    rEightInfoMessage.NoiseGate = response[22];
                    rEightInfoMessage.ShouldRefresh = true;
                    rEightInfoMessage.isPareToConsole = isPareToConsole;
                }
                else
                {
                    rEightInfoMessage.ShouldRefresh = false;
                }
            }
            return true;
        }


        /// <span class="code-SummaryComment"><summary></span>
        /// OnCancel - can be overridden to provide cancelation support
        /// </summary>
        protected override void OnCancel()
        {
            // No need to cancel the setting process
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

        /// <summary>
        /// Zero stays zero. Any other value p becomes 4 - p, so 1 becomes 3 and 3 becomes 1.
        /// </summary>
        private byte MicMonitorToDevice(byte _parameter)
        {
            if (_parameter == 0) { return 0; }
            else
            {
                return (byte)(4 - _parameter);
            }
        }

        /// <summary>
        /// Uses the same formula as MicMonitorToDevice, which reverses itself for 1 to 3: device 3
        /// gives back 1.
        /// </summary>
        private byte MicmonitorFromDevice(byte _micValueFromDevice)
        {
            if (_micValueFromDevice == 0) { return 0; }
            else
            {
                return (byte)(4 - _micValueFromDevice);
            }
        }

    }
}
