
namespace Common.Workflow.Messages
{
    public class Elite800InfoMessage : WorkflowMessage
    {
        public byte MicMonitor { get; set; }
        /// <summary>
        /// Properties hold whatever byte the workflow supplies; nothing here limits the range.
        /// </summary>
        public byte VoicePrompt { get; set; }
        public bool ShouldRefresh { get; set; }

        public Elite800InfoMessage() : this((byte)0, (byte)0, false) { }
        /// <summary>
        /// Arguments map by position: arg1 to MicMonitor, arg2 to VoicePrompt, arg3 to
        /// ShouldRefresh.
        /// </summary>
        public Elite800InfoMessage(
            byte arg1,
            byte arg2,
            bool arg3
            )
        {
            this.MicMonitor = arg1;
            this.VoicePrompt = arg2;
            this.ShouldRefresh = arg3;
        }
        /// <summary>
        /// Builds the copy through the positional constructor, so a reordered parameter list would
        /// silently swap fields.
        /// </summary>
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
