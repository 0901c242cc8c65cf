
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
        public bool isPareToConsole { get; set; }
        /// <summary>
        /// The default is all settings zero with ShouldRefresh and isPareToConsole false.
        /// </summary>
        public REightInfoMessage() : this((byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, false, false) { }
        /// <summary>
        /// Arguments map in property order, arg1 MicMonitor through arg8 isPareToConsole; six
        /// adjacent byte parameters make misordering easy to miss.
        /// </summary>
        public REightInfoMessage(
            byte arg1,
            byte arg2,
            byte arg3,
            byte arg4,
            byte arg5,
            byte arg6,
            bool arg7,
            bool arg8
            )
        {
            this.MicMonitor = arg1;
            this.ToneLevel = arg2;
            this.VoicePrompt = arg3;
            this.GamePreset = arg4;
            this.ChatBoost = arg5;
            this.NoiseGate = arg6;
            this.ShouldRefresh = arg7;
            this.isPareToConsole = arg8;
        }
        /// <summary>
        /// The argument order has to follow the constructor exactly, since the compiler cannot
        /// catch swapped bytes.
        /// </summary>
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
