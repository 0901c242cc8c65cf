/*
 * Each attempt maps the caller's setting to one diagnostic command, sends it and reads one reply.
 * It then records on the JettaInfoMessage which setting ran and the console flag, and the two
 * levels only for a settings read. A failed write or read, or an exception such as a short reply,
 * becomes a retry of the whole attempt.
 */
using System;
using Common.DTO;
using Common.Workflow.Messages;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Workflow node for Jetta settings: mic monitor and tones, or a read of all settings into the
    /// JettaInfoMessage. Same commands and reply layout as REightSettingsProcess.
    /// </summary>
    public class JettaSettingsProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Command codes passed to DiagHelper.DiagexJettaCommand. OnAttemptStarted maps
        /// JettaSettingsInfo.Setting onto them.
        /// </summary>
        public enum Setting
        {
            MicMonitor = 0x02,
            TonesMonitor = 0x03,
            GetDeviceSettings = 0x20,
        }

        JettaSettingsInfo.Setting setting;
        byte parameter;
        /// <summary>
        /// Handed to the command builder as given, whatever command is sent.
        /// </summary>
        bool isReadAllSetting;
        /// <summary>
        /// Only copied onto the message, for whoever handles its events.
        /// </summary>
        bool isPareToConsole;

        JettaInfoMessage jettaInfoMessage;

        public JettaSettingsProcess(CommonDevice _device, WorkflowTolerance tolerance, JettaSettingsInfo.Setting _setting, int _parameter, bool _isReadAllSetting, bool _isPareToConsole)
            : base(_device, tolerance)
        {
            setting = _setting;
            // Only the low 8 bits are kept, so 258 becomes 2.
            parameter = (byte)_parameter;
            isReadAllSetting = _isReadAllSetting;
            isPareToConsole = _isPareToConsole;
        }

        protected override WorkflowMessage OnCreateNodeMessage()
        {
            jettaInfoMessage = new JettaInfoMessage();
            return jettaInfoMessage;
        }

        protected override void OnAttemptStarted()
        {
            OnProgress(0.5f);
            switch (setting)
            {
                case JettaSettingsInfo.Setting.MicMonitor:
                    // WriteThenRead has already requested the retry whenever it returns false, so
                    // this call is ignored because the attempt is already resolved.
                    if (!WriteThenRead(Setting.MicMonitor)) { OnTryAgain(new Exception("Mic Monitor Level Failed")); return; }
                    break;
                case JettaSettingsInfo.Setting.Tones:
                    if (!WriteThenRead(Setting.TonesMonitor)) { OnTryAgain(new Exception("Tone Level Failed")); return; }
                    break;
                case JettaSettingsInfo.Setting.GetDeviceSettings:
                    if (!WriteThenRead(Setting.GetDeviceSettings)) { OnTryAgain(new Exception("Get Device Settings Failed")); return; }
                    break;
                default:
                    // A setting with no mapping errors without a retry.
                    OnErrored(new Exception("Incorrect Jetta Setting"));
                    return;
            }
            OnProgress(1.0f);
            OnFinished();
        }

        private bool WriteThenRead(Setting cmd)
        {
            // The read-all flag comes from the constructor rather than from the command, so a
            // level write can also be sent with it set.
            if (!Device.WriteBytes(DiagHelper.DiagexJettaCommand(cmd, parameter, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource, isReadAllSetting)))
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

            // Set on every successful reply, so the message names the setting even when no levels
            // are read.
            jettaInfoMessage.Setting = setting;
            jettaInfoMessage.IsPareToConsole = isPareToConsole;
            // Only the settings read fills the levels, at the offsets REightSettingsProcess reads.
            jettaInfoMessage.ShouldRefresh = Setting.GetDeviceSettings == cmd;
            if (jettaInfoMessage.ShouldRefresh)
            {
                jettaInfoMessage.MicMonitor = response[5];
                // A reply of 6 bytes or fewer throws here, and RunAttempts counts that as a failed
                // attempt.
                jettaInfoMessage.Tones = response[6];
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
