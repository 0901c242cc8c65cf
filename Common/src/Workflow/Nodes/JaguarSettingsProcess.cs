/*
 * Sends one settings command to a device as a workflow attempt. For the prompts-level setting, the
 * byte parameter is turned into a command by DiagHelper and written to the device. A failed write
 * hands an exception to OnTryAgain and ends the attempt without finishing, while a successful
 * write reports full progress and finishes. Start validation objects while the device is in
 * bootloader mode.
 */
using Common.DTO;
using System;

namespace Common.Workflow.Nodes
{
    public class JaguarSettingsProcess : DeviceTolerantMessagingNode 
    {
        const byte MAX_PROMPTS_SLIDER_LEVEL = 8;
        const byte MIN_PROMPTS_SLIDER_LEVEL = 0;
        JaguarSettingInfo.Setting setting;
        byte parameter;
            
        public JaguarSettingsProcess(CommonDevice _device, WorkflowTolerance tolerance, JaguarSettingInfo.Setting _setting, int _parameter)
            : base(_device, tolerance)
        {
            setting = _setting;
            parameter = (byte)_parameter;
        }

        protected override void OnAttemptStarted()
        {
            switch (setting)
            {
                case JaguarSettingInfo.Setting.PROMPTS_LEVEL:
                        {
                            // A false return means OnTryAgain has already been called, so
                            // returning here skips the progress and finish reports.
                            if(!WritePromptsLevel(parameter))
                            {
                               return;
                            }
                            break;
                        }
                default:
                    {
                        OnErrored(new Exception("Incorrect Jaguar Setting"));
                        break;
                    }
            }

            OnProgress(1f);
            OnFinished();
        }

        private bool WritePromptsLevel(byte parameter)
        {
            byte[] command = null;            
            
            command = DiagHelper.DiagexJaguarCommand(parameter);
            // A write failure is reported through OnTryAgain rather than OnErrored.
            if (!Device.WriteBytes(command))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }

            return true;
        }
        protected override void OnCancel()
        {            
        }

        protected override Exception OnValidateStart() 
        {
            // A non-null return carries the reason for refusing the start, and null means no
            // objection.
            if (Device.PropertyContainer.IsBootloader)
                return new Exception("Cannot programm eeprom in bootloader mode");
            return null;
        }
    }
}
