
/*
 * Holds mic monitor and tone bytes, refresh and console flags, and a Jetta setting selector as one
 * workflow message. By default both bytes are zero, both flags are false and Setting is
 * GetDeviceSettings. OnClone passes all five current values back through the positional
 * constructor.
 */
namespace Common.Workflow.Messages
{
    public class JettaInfoMessage : WorkflowMessage
    {
        public byte MicMonitor { get; set; }
        public byte Tones { get; set; }
        public bool ShouldRefresh { get; set; }
        public bool IsPareToConsole { get; set; }
        public DTO.JettaSettingsInfo.Setting Setting { get; set; }

        public JettaInfoMessage() : this((byte)0, (byte)0, false, false, DTO.JettaSettingsInfo.Setting.GetDeviceSettings) { }

        /// <summary>
        /// Arguments map in property order, MicMonitor through Setting. The two adjacent bytes, and
        /// likewise the two adjacent bools, can be swapped without a compile error.
        /// </summary>
        public JettaInfoMessage(
            byte micMonitor,
            byte tones,
            bool shouldRefresh,
            bool isPareToConsole,
            DTO.JettaSettingsInfo.Setting setting
            )
        {
            this.MicMonitor = micMonitor;
            this.Tones = tones;
            this.ShouldRefresh = shouldRefresh;
            this.IsPareToConsole = isPareToConsole;
            this.Setting = setting;
        }
        protected override WorkflowMessage OnClone()
        {
            return new JettaInfoMessage(
                MicMonitor,
                Tones,
                ShouldRefresh,
                IsPareToConsole,
                Setting
                );
        }
    }
}
