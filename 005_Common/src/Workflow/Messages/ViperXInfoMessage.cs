using Common.DTO;

namespace Common.Workflow.Messages
{
    public class ViperXInfoMessage : WorkflowMessage
    {
        public byte GameChatMix { get; set; }
        public byte MicMonitorVolume { get; set; }
        public byte TonesVolume { get; set; }
        public byte VoicePromptVolume { get; set; }
        public byte GamePreset { get; set; }
        public byte StreamPreset { get; set; }
        public byte SuperHumanHearing { get; set; }
        public byte ChatBoost { get; set; }
        public byte NoiseGate { get; set; }
        public byte StreamOutGame { get; set; }
        public byte StreamOutMic { get; set; }
        public bool ShouldRefresh { get; set; }
        /// <summary>
        /// Mode is an int, unlike the byte settings, and defaults to 0.
        /// </summary>
        public int Mode { get; set; }

        public ViperXInfoMessage() : 
            this( (byte)0, //game-chat mix
                (byte)0,   //mic monitor volume
                (byte)0,   //tones
                (byte)0,   //voice prompt
                (byte)0,   //game preset
                (byte)0,   //stream preset
                (byte)0,   //superhuman hearing
                (byte)0,   //chat boost
                (byte)0,   //noise gate
                (byte)0,   //stream out game
                (byte)0,   //stream out mic
                false, 0) { }

        /// <summary>
        /// Arguments follow property order: arg1 GameChatMix through arg11 StreamOutMic, then arg12
        /// ShouldRefresh and arg13 Mode. Eleven adjacent bytes mean a misplaced argument still
        /// compiles.
        /// </summary>
        public ViperXInfoMessage(
            byte arg1,
            byte arg2,
            byte arg3,
            byte arg4,
            byte arg5,
            byte arg6,
            byte arg7,
            byte arg8,
            byte arg9,
            byte arg10,
            byte arg11,
            bool arg12,
            int arg13)
        {
            this.GameChatMix = arg1;
            this.MicMonitorVolume = arg2;
            this.TonesVolume = arg3;
            this.VoicePromptVolume = arg4;
            this.GamePreset = arg5;
            this.StreamPreset = arg6;
            this.SuperHumanHearing = arg7;
            this.ChatBoost = arg8;
            this.NoiseGate = arg9;
            this.StreamOutGame = arg10;
            this.StreamOutMic = arg11;
            this.ShouldRefresh = arg12;
            this.Mode = arg13;
        }
        /// <summary>
        /// Passes all thirteen values back in constructor order; a new property needs a matching
        /// parameter here, or the copy loses it.
        /// </summary>
        protected override WorkflowMessage OnClone()
        {
            return new ViperXInfoMessage(
                GameChatMix,
                MicMonitorVolume,
                TonesVolume,
                VoicePromptVolume,
                GamePreset,
                StreamPreset,
                SuperHumanHearing,
                ChatBoost,
                NoiseGate,
                StreamOutGame,
                StreamOutMic,
                ShouldRefresh,
                Mode);
        }
    }
}
