
/*
 * Holds settings as a workflow message: seven byte values, refresh and update-check flags, a
 * SpdifIsConnected byte and a single-setting flag. The parameterless constructor chains all eleven
 * to zero or false. OnClone rebuilds the message by handing every current value back to the
 * positional constructor.
 */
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
        /// <summary>
        /// This is a byte, not a bool, so it can hold any value from 0 to 255. Its default is 0.
        /// </summary>
        public byte SpdifIsConnected { get; set; }
        public bool isSingleSetting { get; set; }
        public RaptorInfoMessage() : this((byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, false, false, (byte)0, false) { }
        /// <summary>
        /// Arguments map by position in property order, MicMonitor through isSingleSetting; seven
        /// byte parameters in a row mean a misordered call still compiles.
        /// </summary>
        public RaptorInfoMessage(
            byte micMonitor,
            byte toneLevel,
            byte voicePrompt,
            byte gamePreset,
            byte suroundPreset,
            byte chatBoost,
            byte noiseGate,
            bool shouldRefresh,
            bool checkUpdate,
            byte spdifIsConnected,
            bool isSingleSetting
            )
        {
            this.MicMonitor = micMonitor;
            this.ToneLevel = toneLevel;
            this.VoicePrompt = voicePrompt;
            this.GamePreset = gamePreset;
            this.SuroundPreset = suroundPreset;
            this.ChatBoost = chatBoost;
            this.NoiseGate = noiseGate;
            this.ShouldRefresh = shouldRefresh;
            this.CheckUpdate = checkUpdate;
            this.SpdifIsConnected = spdifIsConnected;
            this.isSingleSetting = isSingleSetting;
        }
        protected override WorkflowMessage OnClone()
        {
            // Argument order here must match the constructor exactly. Seven bytes run in a row and
            // another byte sits between the bools, so a swapped pair still compiles and silently
            // moves a value to the wrong property.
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
