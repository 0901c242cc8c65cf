
namespace Common.Workflow.Messages
{
    public class JettaInfoMessage : WorkflowMessage
    {
        public byte MicMonitor { get; set; }
        public byte Tones { get; set; }
        public bool ShouldRefresh { get; set; }
        public bool IsPareToConsole { get; set; }
        public DTO.JettaSettingsInfo.Setting Setting { get; set; }

        /// <summary>
        /// The default starts in the GetDeviceSettings mode with zeroed levels and both flags
        /// false.
        /// </summary>
        public JettaInfoMessage() : this((byte)0, (byte)0, false, false, DTO.JettaSettingsInfo.Setting.GetDeviceSettings) { }

        public JettaInfoMessage(
            byte arg1,
            byte arg2,
            bool arg3,
            bool arg4,
            DTO.JettaSettingsInfo.Setting arg5
            )
        {
            this.MicMonitor = arg1;
            this.Tones = arg2;
            this.ShouldRefresh = arg3;
            this.IsPareToConsole = arg4;
            this.Setting = arg5;
        }
        /// <summary>
        /// The argument order must match the constructor, because MicMonitor and Tones are both
        /// bytes and a swap would still compile.
        /// </summary>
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
