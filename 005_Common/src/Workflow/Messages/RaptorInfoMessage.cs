
namespace Common.Workflow.Messages
{
    public class RaptorInfoMessage : WorkflowMessage
    {
        public byte MicMonitor { get; set; }
        public byte ToneLevel { get; set; }
        public byte VoicePrompt { get; set; }
        public byte GamePreset { get; set; }
        public byte SuroundPreset { get; set; }
        public byte ChatBoost { get; set; }
        public byte NoiseGate { get; set; }
        public bool ShouldRefresh { get; set; }
        public bool CheckUpdate { get; set; }
        public byte SpdifIsConnected { get; set; }
        public bool isSingleSetting { get; set; }
        /// <summary>
        /// The default zeroes every byte setting and clears ShouldRefresh, CheckUpdate and
        /// isSingleSetting.
        /// </summary>
        public RaptorInfoMessage() : this((byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, false, false, (byte)0, false) { }
        /// <summary>
        /// Arguments map by position in property order, arg1 MicMonitor through arg11
        /// isSingleSetting; eight byte parameters in a row mean a misordered call still compiles.
        /// </summary>
        public RaptorInfoMessage(
            byte arg1,
            byte arg2,
            byte arg3,
            byte arg4,
            byte arg5,
            byte arg6,
            byte arg7,
            bool arg8,
            bool arg9,
            byte arg10,
            bool arg11
            )
        {
            this.MicMonitor = arg1;
            this.ToneLevel = arg2;
            this.VoicePrompt = arg3;
            this.GamePreset = arg4;
            this.SuroundPreset = arg5;
            this.ChatBoost = arg6;
            this.NoiseGate = arg7;
            this.ShouldRefresh = arg8;
            this.CheckUpdate = arg9;
            this.SpdifIsConnected = arg10;
            this.isSingleSetting = arg11;
        }
        /// <summary>
        /// Rebuilds the copy in constructor order; any new property must be added to both the
        /// constructor and this call, or the clone drops it.
        /// </summary>
        protected override WorkflowMessage OnClone()
        {
            return new RaptorInfoMessage(
                MicMonitor,
                ToneLevel,
                VoicePrompt,
                GamePreset,
                SuroundPreset,
                ChatBoost,
                NoiseGate,
                ShouldRefresh,
                CheckUpdate,
                SpdifIsConnected,
                isSingleSetting
                );
        }
    }
}
