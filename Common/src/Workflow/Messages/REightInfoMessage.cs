
/*
 * Holds six byte settings and two flags as a workflow message. The parameterless constructor sets
 * all eight to zero or false through the full constructor. OnClone hands every current value back
 * to that constructor, so a new property must be added to the constructor, the default chain and
 * the clone call together, or copies will lose it.
 */
namespace Common.Workflow.Messages
{
    public class REightInfoMessage : WorkflowMessage
    {
        public byte MicMonitor { get; set; }
        public byte ToneLevel { get; set; }
        public byte VoicePrompt { get; set; }
        public byte GamePreset { get; set; }
        public byte ChatBoost { get; set; }
        public byte NoiseGate { get; set; }
        public bool ShouldRefresh { get; set; }
        /// <summary>
        /// This lowercase name differs from the other classes' IsPareToConsole, so code that reads
        /// this class by name must use isPareToConsole.
        /// </summary>
        public bool isPareToConsole { get; set; }
        public REightInfoMessage() : this((byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, false, false) { }
        /// <summary>
        /// Arguments map in property order, MicMonitor through isPareToConsole; six adjacent
        /// byte parameters make misordering easy to miss.
        /// </summary>
        public REightInfoMessage(
            byte micMonitor,
            byte toneLevel,
            byte voicePrompt,
            byte gamePreset,
            byte chatBoost,
            byte noiseGate,
            bool shouldRefresh,
            bool isPareToConsole
            )
        {
            this.MicMonitor = micMonitor;
            this.ToneLevel = toneLevel;
            this.VoicePrompt = voicePrompt;
            this.GamePreset = gamePreset;
            this.ChatBoost = chatBoost;
            this.NoiseGate = noiseGate;
            this.ShouldRefresh = shouldRefresh;
            this.isPareToConsole = isPareToConsole;
        }
        protected override WorkflowMessage OnClone()
        {
            return new REightInfoMessage(
                MicMonitor,
                ToneLevel,
                VoicePrompt,
                GamePreset,
                ChatBoost,
                NoiseGate,
                ShouldRefresh,
                isPareToConsole
                );
        }
    }
}
