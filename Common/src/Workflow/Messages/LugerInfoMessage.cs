/*
 * Carries nine byte-sized settings and two flags through the workflow as a WorkflowMessage.
 */
namespace Common.Workflow.Messages
{
    public class LugerInfoMessage : WorkflowMessage
    {
        public byte SidetoneLevel { get; set; }
        public byte ClipMeterEnable { get; set; }
        public byte StealthModeEnable { get; set; }
        public byte ReverbLevel { get; set; }
        public byte VoiceEqSelect { get; set; }
        public byte CustomMicPattern { get; set; }
        public byte NoiseGateEnable { get; set; }
        public byte HeadsetDetected { get; set; }
        public byte MicLevel { get; set; }
        public bool ShouldRefresh { get; set; }
        public bool isSingleSetting { get; set; }

        /// <summary>
        /// Copies all eleven properties into a new instance. Every one is a value type, so changing
        /// the clone leaves this message unchanged. A property added to the class is dropped from
        /// clones unless it is also copied here.
        /// </summary>
        protected override WorkflowMessage OnClone()
        {
            return new LugerInfoMessage()
            {
                SidetoneLevel = SidetoneLevel,
                ClipMeterEnable = ClipMeterEnable,
                StealthModeEnable = StealthModeEnable,
                ReverbLevel = ReverbLevel,
                VoiceEqSelect = VoiceEqSelect,
                CustomMicPattern = CustomMicPattern,
                NoiseGateEnable = NoiseGateEnable,
                HeadsetDetected = HeadsetDetected,
                MicLevel = MicLevel,
                ShouldRefresh = ShouldRefresh,
                isSingleSetting = isSingleSetting
            };
        }
    }
}
