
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
        /// Maps arg1 to Tones, arg3 to ShouldRefresh, arg4 to IsPareToConsole and arg5 to Setting.
        /// </summary>
        public S600Pv2InfoMessage(byte arg1, bool arg3, bool arg4, DTO.S600Pv2SettingsInfo.Setting arg5)
        {
            this.Tones = arg1;
            this.ShouldRefresh = arg3;
            this.IsPareToConsole = arg4;
            this.Setting = arg5;
        }
        /// <summary>
        /// The clone keeps the same Setting mode, so the copy targets the same operation.
        /// </summary>
        protected override WorkflowMessage OnClone()
        {
            return new S600Pv2InfoMessage(
                Tones,
                ShouldRefresh,
                IsPareToConsole,
                Setting
                );
        }
    }
}
