/*
 * Each attempt maps the caller's setting to one diagnostic command, sends it and reads one reply.
 * For the settings read only, it copies two reply bytes into the message that the node reports
 * through. A failed write or read, or an exception, becomes a retry of the whole attempt.
 */
using System;
using Common.DTO;
using Common.Workflow.Messages;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Workflow node for Elite 800 settings: mic monitor and voice prompt level, or a read of all
    /// settings into the Elite800InfoMessage. Same commands and reply layout as
    /// REightSettingsProcess.
    /// </summary>
    public class Elite800SettingsProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Command codes handed to DiagHelper.DiagexElite800Command. They are separate from the
        /// caller's Elite800SettingsInfo.Setting, which OnAttemptStarted maps onto them.
        /// </summary>
        public enum Setting
        {
            MicMonitor = 0x02,
            VoicePromptMonitor = 0x15,
            GetDeviceSettings = 0x20,
        }

        Elite800SettingsInfo.Setting setting;
        byte parameter;

        Elite800InfoMessage elite800InfoMessage;

        public Elite800SettingsProcess(CommonDevice _device, WorkflowTolerance tolerance, Elite800SettingsInfo.Setting _setting, int _parameter)
            : base(_device, tolerance)
        {
            setting = _setting;
            // The cast keeps only the low 8 bits, so 300 becomes 44.
            parameter = (byte)_parameter;
        }

        protected override WorkflowMessage OnCreateNodeMessage()
        {
            // Kept in a field so WriteThenRead can fill it; the base class reports this same
            // object.
            elite800InfoMessage = new Elite800InfoMessage();
            return elite800InfoMessage;
        }

        protected override void OnAttemptStarted()
        {
            OnProgress(0.5f);
            switch (setting)
            {
                case Elite800SettingsInfo.Setting.MicMonitor:
                    // WriteThenRead has already asked for a retry whenever it returns false, so
                    // this second OnTryAgain finds the attempt resolved and is ignored.
                    if (!WriteThenRead(Setting.MicMonitor)) { OnTryAgain(new Exception("Mic Monitor Level Failed")); return; }
                    break;
                case Elite800SettingsInfo.Setting.VoicePrompt:
                    if (!WriteThenRead(Setting.VoicePromptMonitor)) { OnTryAgain(new Exception("Voice Prompt Level Failed")); return; }
                    break;
                case Elite800SettingsInfo.Setting.GetDeviceSettings:
                    if (!WriteThenRead(Setting.GetDeviceSettings)) { OnTryAgain(new Exception("Get Device Settings Failed")); return; }
                    break;
                default:
                    // A setting with no mapping errors at once instead of retrying.
                    OnErrored(new Exception("Incorrect Elite800 Setting"));
                    return;
            }
            OnProgress(1.0f);
            OnFinished();
        }

        private bool WriteThenRead(Setting cmd)
        {
            // The last argument marks the command as a settings read only for GetDeviceSettings.
            if (!Device.WriteBytes(DiagHelper.DiagexElite800Command(cmd, parameter, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource, cmd == Setting.GetDeviceSettings)))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }

            byte[] response = Device.ReadBytes();
            if (response == null)
            {
                OnTryAgain(new Exception("Command Read Failed"));
                return false;
            }

            // ShouldRefresh is set on every successful reply, so a level write clears it.
            elite800InfoMessage.ShouldRefresh = Setting.GetDeviceSettings == cmd;
            if (elite800InfoMessage.ShouldRefresh)
            {
                elite800InfoMessage.MicMonitor = response[5];
                // A reply shorter than 16 bytes throws here, and RunAttempts turns the exception
                // into a retry.
                elite800InfoMessage.VoicePrompt = response[15];
            }
            return true;
        }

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
    }
}
