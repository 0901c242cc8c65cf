
/*
 * Holds mic monitor and voice prompt byte values plus a ShouldRefresh flag as a workflow message.
 * The parameterless constructor sets both bytes to zero and the flag to false. OnClone rebuilds
 * the message by passing the three current values back through the positional constructor.
 */
namespace Common.Workflow.Messages
{
    public class Elite800InfoMessage : WorkflowMessage
    {
        public byte MicMonitor { get; set; }
        public byte VoicePrompt { get; set; }
        public bool ShouldRefresh { get; set; }

        public Elite800InfoMessage() : this((byte)0, (byte)0, false) { }
        /// <summary>
        /// Arguments map by position: MicMonitor, VoicePrompt, then ShouldRefresh.
        /// </summary>
        public Elite800InfoMessage(
            byte micMonitor,
            byte voicePrompt,
            bool shouldRefresh
            )
        {
            this.MicMonitor = micMonitor;
            this.VoicePrompt = voicePrompt;
            this.ShouldRefresh = shouldRefresh;
        }
        protected override WorkflowMessage OnClone()
        {
            return new Elite800InfoMessage(
                MicMonitor,
                VoicePrompt,
                ShouldRefresh
                );
        }
    }
}
