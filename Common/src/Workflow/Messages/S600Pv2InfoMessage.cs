
/*
 * Holds a tones byte, refresh and console flags, and an S600Pv2 setting selector as one workflow
 * message. By default Tones is zero, both flags are false and Setting is GetDeviceSettings.
 * OnClone passes the four current values back through the constructor.
 */
namespace Common.Workflow.Messages
{
    public class S600Pv2InfoMessage : WorkflowMessage
    {
        public byte Tones { get; set; }
        public bool ShouldRefresh { get; set; }
        public bool IsPareToConsole { get; set; }
        public DTO.S600Pv2SettingsInfo.Setting Setting { get; set; }

        public S600Pv2InfoMessage() : this((byte)0, false, false, DTO.S600Pv2SettingsInfo.Setting.GetDeviceSettings) { }

        /// <summary>
        /// Each argument sets the property of the same name.
        /// </summary>
        public S600Pv2InfoMessage(byte tones, bool shouldRefresh, bool isPareToConsole, DTO.S600Pv2SettingsInfo.Setting setting)
        {
            this.Tones = tones;
            this.ShouldRefresh = shouldRefresh;
            this.IsPareToConsole = isPareToConsole;
            this.Setting = setting;
        }
        protected override WorkflowMessage OnClone()
        {
            // The two bools sit next to each other, so swapping them here would still compile.
            return new S600Pv2InfoMessage(
                Tones,
                ShouldRefresh,
                IsPareToConsole,
                Setting
                );
        }
    }
}
