
/*
 * Holds mic monitor and tones bytes, refresh and console flags, and an S600Xv2 setting selector as
 * a workflow message. The default constructor sets both bytes to zero, clears both flags and picks
 * GetDeviceSettings. OnClone copies by feeding all five current values back to the positional
 * constructor.
 */
namespace Common.Workflow.Messages
{
    public class S600Xv2InfoMessage : WorkflowMessage
    {
        public byte MicMonitor { get; set; }
        public byte Tones { get; set; }
        public bool ShouldRefresh { get; set; }
        public bool IsPareToConsole { get; set; }
        public DTO.S600Xv2SettingsInfo.Setting Setting { get; set; }

        public S600Xv2InfoMessage() : this((byte)0, (byte)0, false, false, DTO.S600Xv2SettingsInfo.Setting.GetDeviceSettings) { }

        /// <summary>
        /// Arguments map in property order, MicMonitor through Setting.
        /// </summary>
        public S600Xv2InfoMessage(
            byte micMonitor,
            byte tones,
            bool shouldRefresh,
            bool isPareToConsole,
            DTO.S600Xv2SettingsInfo.Setting setting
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
            // Order must match the constructor. MicMonitor and Tones are both bytes, so swapping
            // them compiles and quietly exchanges the two values.
            return new S600Xv2InfoMessage(
                MicMonitor,
                Tones,
                ShouldRefresh,
                IsPareToConsole,
                Setting
                );
        }
    }
}
