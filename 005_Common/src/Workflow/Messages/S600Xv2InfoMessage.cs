
namespace Common.Workflow.Messages
{
    public class S600Xv2InfoMessage : WorkflowMessage
    {
        public byte MicMonitor { get; set; }
        public byte Tones { get; set; }
        public bool ShouldRefresh { get; set; }
        public bool IsPareToConsole { get; set; }
        public DTO.S600Xv2SettingsInfo.Setting Setting { get; set; }

        /// <summary>
        /// The default is GetDeviceSettings with MicMonitor and Tones at zero.
        /// </summary>
        public S600Xv2InfoMessage() : this((byte)0, (byte)0, false, false, DTO.S600Xv2SettingsInfo.Setting.GetDeviceSettings) { }

        /// <summary>
        /// Arguments map in property order, arg1 MicMonitor through arg5 Setting.
        /// </summary>
        public S600Xv2InfoMessage(
            byte arg1,
            byte arg2,
            bool arg3,
            bool arg4,
            DTO.S600Xv2SettingsInfo.Setting arg5
            )
        {
            this.MicMonitor = arg1;
            this.Tones = arg2;
            this.ShouldRefresh = arg3;
            this.IsPareToConsole = arg4;
            this.Setting = arg5;
        }
        /// <summary>
        /// Copies by constructor position; the two leading bytes must stay in MicMonitor, Tones
        /// order.
        /// </summary>
        protected override WorkflowMessage OnClone()
        {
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
