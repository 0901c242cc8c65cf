/*
 * Applies one Raptor headset setting per attempt, or reads all settings, by mapping the DTO
 * setting to a local command code, building the command with DiagexRaptorCommand and reading one
 * reply. Only a GetDeviceSettings reply is unpacked into the RaptorInfoMessage that
 * OnCreateNodeMessage creates. That read also copies the checkUpdate and isSingleSetting flags
 * onto the message, and any other command clears ShouldRefresh. Write or read failures end the
 * attempt through OnTryAgain, an unmapped setting ends it through OnErrored, and success reports
 * progress 1.0 before OnFinished.
 */
using System;
using Common;
using Common.Workflow;
using Common.Workflow.Messages;
using Common.Workflow.Nodes;
using Common.DTO;

namespace Common.Workflow.Nodes
{
    public class RaptorSettingsProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Codes passed to DiagexRaptorCommand. In OnAttemptStarted the DTO names Tones,
        /// VoicePrompt and SurroundPreset map to TonesMonitor, VoicePromptMonitor and
        /// SuroundPreset.
        /// </summary>
        public enum Setting
        {
            MicMonitor = 0x02,
            TonesMonitor = 0x03,
            VoicePromptMonitor = 0x15,
            GamePreset = 0x01,
            SuroundPreset = 0x22,
            ChatBoost = 0x24,
            NoiseGate = 0x2B,
            GetDeviceSettings = 0x20,
        }

        /// <summary>
        /// All fixed at construction and reused on every attempt. The int parameter is narrowed to
        /// a byte, and checkUpdate and isSingleSetting reach only the message, after a settings
        /// read.
        /// </summary>
        Common.DTO.RaptorSettingsInfo.Setting setting;
        byte parameter;
        bool isReadAllSetting;
        bool checkUpdate;
        bool isSingleSetting;

        /// <summary>
        /// Null until OnCreateNodeMessage runs; WriteThenRead fills it only when it is set.
        /// </summary>
        Common.Workflow.Messages.RaptorInfoMessage raptorInfoMessage;

        /// <span class="code-SummaryComment"><summary></span>
        /// RaptorSettingsProcess Node
        /// </summary>
        /// <param name="_device">Device (to execute the workflow on)</param>
        /// <param name="tolerance">Classification of data loss allowance</param>
        public RaptorSettingsProcess(CommonDevice _device, WorkflowTolerance tolerance, Common.DTO.RaptorSettingsInfo.Setting _setting, int _parameter, bool _isReadAllSetting, bool _checkUpdate, bool _isSingleSetting)
            : base(_device, tolerance)
        {
            setting = _setting;
            parameter = (byte)_parameter;
            isReadAllSetting = _isReadAllSetting;
            checkUpdate = _checkUpdate;
            isSingleSetting = _isSingleSetting;
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// OnCreateNodeMessage - override base create message
        /// </summary>
        /// <returns>WorkflowMessage - created Message</returns>
        protected override WorkflowMessage OnCreateNodeMessage()
        {
            raptorInfoMessage = new Common.Workflow.Messages.RaptorInfoMessage();
            return raptorInfoMessage;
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
                case Common.DTO.RaptorSettingsInfo.Setting.MicMonitor:
                    if (!WriteThenRead(Setting.MicMonitor, parameter, isReadAllSetting, checkUpdate, isSingleSetting)) { OnTryAgain(new Exception("Mic Monitor Level Faild")); return; }
                    break;
                case Common.DTO.RaptorSettingsInfo.Setting.Tones:
                    if (!WriteThenRead(Setting.TonesMonitor, parameter, isReadAllSetting, checkUpdate, isSingleSetting)) { OnTryAgain(new Exception("Tone Level Failed")); return; }
                    break;
                case Common.DTO.RaptorSettingsInfo.Setting.VoicePrompt:
                    if (!WriteThenRead(Setting.VoicePromptMonitor, parameter, isReadAllSetting, checkUpdate, isSingleSetting)) { OnTryAgain(new Exception("Voice Prompt Level Failed")); return; }
                    break;
                case Common.DTO.RaptorSettingsInfo.Setting.GamePreset:
                    if (!WriteThenRead(Setting.GamePreset, parameter, isReadAllSetting, checkUpdate, isSingleSetting)) { OnTryAgain(new Exception("Game Preset Level Failed")); return; }
                    break;
                case Common.DTO.RaptorSettingsInfo.Setting.SurroundPreset:
                    if (!WriteThenRead(Setting.SuroundPreset, parameter, isReadAllSetting, checkUpdate, isSingleSetting)) { OnTryAgain(new Exception("Surround Preset Level Failed")); return; }
                    break;
                case Common.DTO.RaptorSettingsInfo.Setting.ChatBoost:
                    if (!WriteThenRead(Setting.ChatBoost, parameter, isReadAllSetting, checkUpdate, isSingleSetting)) { OnTryAgain(new Exception("Chat Boost Level Failed")); return; }
                    break;
                case Common.DTO.RaptorSettingsInfo.Setting.NoiseGate:
                    if (!WriteThenRead(Setting.NoiseGate, parameter, isReadAllSetting, checkUpdate, isSingleSetting)) { OnTryAgain(new Exception("Noise Gate Level Failed")); return; }
                    break;
                case Common.DTO.RaptorSettingsInfo.Setting.GetDeviceSettings:
                    if (!WriteThenRead(Setting.GetDeviceSettings, parameter, isReadAllSetting, checkUpdate, isSingleSetting)) { OnTryAgain(new Exception("Get Device Settings Failed")); return; }
                    break;
                

                // A setting with no case here ends through OnErrored instead of OnTryAgain.
                default:
                    OnErrored(new Exception("Incorrect Raptor Setting"));
                    return;
            }

            OnProgress(1.0f);
            OnFinished();
        }

        /// <summary>
        /// Builds the command with DiagexRaptorCommand and passes isReadAll along to it. It calls
        /// OnTryAgain itself on a write or read failure, so the caller reports a second failure
        /// after it.
        /// </summary>
        private bool WriteThenRead(Setting cmd, byte parameter, bool isReadAll, bool checkUpdate, bool isSingleSetting)
        {
            byte[] write = null, response = null;

            write = DiagHelper.DiagexRaptorCommand(cmd, parameter, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource, isReadAll);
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

            if (raptorInfoMessage != null)
            {
                // The settings reply is read at offsets 5, 6, 7 and 15 for mic monitor, tone, game
                // preset and voice prompt. Offsets 20 to 23 hold chat boost, surround preset,
                // S/PDIF connection and noise gate, so the reply must hold at least 24 bytes.
                // ShouldRefresh is true only after this read.
                if (Setting.GetDeviceSettings == cmd)
                {
                    raptorInfoMessage.MicMonitor = response[5];
                    raptorInfoMessage.ToneLevel = response[6];
                    raptorInfoMessage.GamePreset = response[7];
                    raptorInfoMessage.VoicePrompt = response[15];
                    raptorInfoMessage.ChatBoost = response[20];
                    raptorInfoMessage.SuroundPreset = response[21];
                    raptorInfoMessage.SpdifIsConnected = response[22];
                    raptorInfoMessage.NoiseGate = response[23];
                    raptorInfoMessage.ShouldRefresh = true;
                    raptorInfoMessage.CheckUpdate = checkUpdate;
                    raptorInfoMessage.isSingleSetting = isSingleSetting;
                }
                else
                {
                    raptorInfoMessage.ShouldRefresh = false;
                }
            }
            return true;
        }


        /// <span class="code-SummaryComment"><summary></span>
        /// OnCancel - can be overridden to provide cancelation support
        /// </summary>
        protected override void OnCancel()
        {
            // No need to cancel the raptor setting process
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

    }
}
